// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.ServerLibrary;
using Mono.Data.Sqlite;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A data source: a row of DataSources, or a new one not saved yet (ID 0). Int parameters
    /// 0 and empty strings mean "not set" and are stored as NULL.
    /// </summary>
    internal class DataSource : IDataSource
    {
        public const string Columns = "ID, SupplierCode, DataCode, DataName, KindsOfParams, Name, Year, Month, Variant, Quarter, Territory, Locked, Deleted";

        private readonly Scheme scheme;

        public DataSource(Scheme scheme)
        {
            this.scheme = scheme;
        }

        public DataSource(Scheme scheme, DataRow row)
        {
            this.scheme = scheme;
            ID = ToInt(row["ID"]);
            SupplierCode = ToText(row["SupplierCode"]);
            DataCode = ToText(row["DataCode"]);
            DataName = ToText(row["DataName"]);
            ParametersType = (ParamKindTypes)ToInt(row["KindsOfParams"]);
            BudgetName = ToText(row["Name"]);
            Year = ToInt(row["Year"]);
            Month = ToInt(row["Month"]);
            Variant = ToText(row["Variant"]);
            Quarter = ToInt(row["Quarter"]);
            Territory = ToText(row["Territory"]);
        }

        public int ID { get; private set; }
        public string SupplierCode { get; set; }
        public string DataCode { get; set; }
        public string DataName { get; set; }
        public ParamKindTypes ParametersType { get; set; }
        public string BudgetName { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public string Variant { get; set; }
        public int Quarter { get; set; }
        public string Territory { get; set; }

        /// <summary>Supplier, data code, data name and the parameters that are set.</summary>
        public string ReadableName
        {
            get
            {
                List<string> parameters = new List<string>();
                if (!string.IsNullOrEmpty(BudgetName)) parameters.Add(BudgetName);
                if (Year != 0) parameters.Add(Year + " год");
                if (Month != 0) parameters.Add("месяц " + Month);
                if (!string.IsNullOrEmpty(Variant)) parameters.Add("вариант " + Variant);
                if (Quarter != 0) parameters.Add("квартал " + Quarter);
                if (!string.IsNullOrEmpty(Territory)) parameters.Add("территория " + Territory);
                string name = string.Format("{0}\\{1} {2}", SupplierCode, DataCode, DataName);
                return parameters.Count == 0 ? name : name + " (" + string.Join(", ", parameters) + ")";
            }
        }

        /// <summary>Inserts a new source, or updates the row of a loaded one.</summary>
        public int Save()
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                if (ID == 0)
                    Insert(db);
                else if (Convert.ToInt32(db.ExecQuery("update DataSources set SupplierCode = ?, DataCode = ?, DataName = ?, KindsOfParams = ?, Name = ?, Year = ?, Month = ?, Variant = ?, Quarter = ?, Territory = ? where ID = ?",
                    QueryResultTypes.NonQuery, Append(Values(db), db.CreateParameter("ID", ID)))) == 0)
                    throw NotFound();
                db.Commit();
            }
            return ID;
        }

        /// <summary>Inserts this source as a new unlocked row with an ID from the generator.</summary>
        public void Insert(Database db)
        {
            if (string.IsNullOrEmpty(SupplierCode) || string.IsNullOrEmpty(DataCode))
                throw new InvalidOperationException("У источника данных не заданы код поставщика и код данных.");
            ID = scheme.File.GeneratorFor("DataSources").Next(db);
            db.ExecQuery("insert into DataSources (SupplierCode, DataCode, DataName, KindsOfParams, Name, Year, Month, Variant, Quarter, Territory, ID, Locked, Deleted) values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, 0, 0)",
                QueryResultTypes.NonQuery, Append(Values(db), db.CreateParameter("ID", ID)));
        }

        /// <summary>
        /// Whether a non-deleted source with the same supplier, data code, kind and parameters exists.
        /// </summary>
        public bool HasTwin(Database db)
        {
            List<IDbDataParameter> values = new List<IDbDataParameter>(Values(db));
            values.RemoveAt(2);
            return Convert.ToInt32(db.ExecQuery("select count(*) from DataSources where Deleted = 0 and SupplierCode is ? and DataCode is ? and KindsOfParams is ? and Name is ? and Year is ? and Month is ? and Variant is ? and Quarter is ? and Territory is ?",
                QueryResultTypes.Scalar, values.ToArray())) > 0;
        }

        public void LockDataSource()
        {
            SetLocked(true);
        }

        public void UnlockDataSource()
        {
            SetLocked(false);
        }

        /// <summary>
        /// In one transaction deletes the rows of this source from the tables of dependedData
        /// (column FullDBName), then marks the source deleted. Foreign keys are checked at the
        /// end, so the order of the tables does not matter. On any error nothing is changed.
        /// </summary>
        public DataTable RemoveWithData(DataTable dependedData)
        {
            DataTable errors = new DataTable("Errors");
            errors.Columns.Add("ObjectKey", typeof(string));
            errors.Columns.Add("Caption", typeof(string));
            errors.Columns.Add("Error", typeof(string));
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                db.ExecQuery("PRAGMA defer_foreign_keys = ON", QueryResultTypes.NonQuery);
                object locked = db.ExecQuery("select Locked from DataSources where ID = ?",
                    QueryResultTypes.Scalar, db.CreateParameter("ID", ID));
                if (locked == null)
                    throw NotFound();
                if (Convert.ToBoolean(locked))
                {
                    errors.Rows.Add("DataSources", ReadableName, "Источник закрыт от изменений.");
                    return errors;
                }
                List<TableInfo> deleted = new List<TableInfo>();
                foreach (DataRow row in dependedData == null ? new DataRow[0] : dependedData.Select())
                {
                    string tableName = Convert.ToString(row["FullDBName"]);
                    TableInfo entity = scheme.File.FindEntity(tableName);
                    if (entity == null || !entity.HasSourceID)
                    {
                        errors.Rows.Add(tableName, tableName, "Нет такого объекта схемы с данными источников.");
                        continue;
                    }
                    try
                    {
                        db.ExecQuery("delete from " + entity.Name + " where SourceID = ?",
                            QueryResultTypes.NonQuery, db.CreateParameter("SourceID", ID));
                        deleted.Add(entity);
                    }
                    catch (SqliteException e)
                    {
                        errors.Rows.Add(entity.ObjectKey, entity.Caption, e.Message);
                    }
                }
                DataTable violations = (DataTable)db.ExecQuery("PRAGMA foreign_key_check", QueryResultTypes.DataTable);
                foreach (DataRow violation in violations.Rows)
                {
                    TableInfo parent = deleted.Find(e => e.Name.Equals(Convert.ToString(violation["parent"]), StringComparison.OrdinalIgnoreCase));
                    if (parent == null || errors.Select("ObjectKey = '" + parent.ObjectKey.Replace("'", "''") + "'").Length > 0)
                        continue;
                    TableInfo child = scheme.File.FindEntity(Convert.ToString(violation["table"]));
                    errors.Rows.Add(parent.ObjectKey, parent.Caption, string.Format(
                        "На удаляемые записи ссылаются записи объекта \"{0}\" ({1}) других источников.",
                        child == null ? violation["table"] : child.Caption, violation["table"]));
                }
                if (errors.Rows.Count > 0)
                    return errors;
                db.ExecQuery("update DataSources set Deleted = 1 where ID = ?",
                    QueryResultTypes.NonQuery, db.CreateParameter("ID", ID));
                WriteEvent(db, ClassifierLoaderKindEvents.fcSourceDelete, "Источник данных \"{0}\" удален вместе с данными.");
                db.Commit();
                return null;
            }
        }

        /// <summary>Locks or unlocks the source and writes the event to the protocol of data sources.</summary>
        private void SetLocked(bool locked)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                if (Convert.ToInt32(db.ExecQuery("update DataSources set Locked = ? where ID = ?", QueryResultTypes.NonQuery,
                    db.CreateParameter("Locked", locked), db.CreateParameter("ID", ID))) == 0)
                    throw NotFound();
                WriteEvent(db, locked ? ClassifierLoaderKindEvents.fcSourceUnchanged : ClassifierLoaderKindEvents.fcSourceChanged,
                    locked ? "Источник данных \"{0}\" закрыт от изменений." : "Источник данных \"{0}\" открыт для изменений.");
                db.Commit();
            }
        }

        private void WriteEvent(Database db, ClassifierLoaderKindEvents kind, string message)
        {
            Protocol.Write(scheme, db, ModulesTypes.DataSource, (int)kind, string.Format(message, ReadableName),
                typeof(DataSource).Assembly.ManifestModule.Name, "DataSourceID", ID);
        }

        /// <summary>SupplierCode, DataCode, DataName, KindsOfParams, Name, Year, Month, Variant, Quarter, Territory.</summary>
        private IDbDataParameter[] Values(Database db)
        {
            return new[]
            {
                db.CreateParameter("SupplierCode", Null(SupplierCode)), db.CreateParameter("DataCode", Null(DataCode)),
                db.CreateParameter("DataName", Null(DataName)), db.CreateParameter("KindsOfParams", (int)ParametersType),
                db.CreateParameter("Name", Null(BudgetName)), db.CreateParameter("Year", Null(Year)),
                db.CreateParameter("Month", Null(Month)), db.CreateParameter("Variant", Null(Variant)),
                db.CreateParameter("Quarter", Null(Quarter)), db.CreateParameter("Territory", Null(Territory))
            };
        }

        private Exception NotFound()
        {
            return new InvalidOperationException(ID == 0
                ? "Источник данных еще не сохранен."
                : string.Format("Источник данных с ID = {0} не найден.", ID));
        }

        private static IDbDataParameter[] Append(IDbDataParameter[] parameters, IDbDataParameter last)
        {
            List<IDbDataParameter> list = new List<IDbDataParameter>(parameters);
            list.Add(last);
            return list.ToArray();
        }

        private static object Null(string value)
        {
            return string.IsNullOrEmpty(value) ? (object)DBNull.Value : value;
        }

        private static object Null(int value)
        {
            return value == 0 ? (object)DBNull.Value : value;
        }

        private static int ToInt(object value)
        {
            return value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }

        private static string ToText(object value)
        {
            return value == DBNull.Value ? null : Convert.ToString(value);
        }
    }
}
