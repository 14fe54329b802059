// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A classifier of variants (Kind="Variant" in Scheme.xml): the data of a variant are the rows
    /// of the entities whose association references it. VariantCompleted locks a variant.
    /// </summary>
    internal class VariantClassifier : Entity, IVariantDataClassifier
    {
        public VariantClassifier(Scheme scheme, TableInfo table)
            : base(scheme, table)
        {
        }

        /// <summary>Entities with a column that references the variant, with that column.</summary>
        private IEnumerable<KeyValuePair<TableInfo, string>> DataOfVariants()
        {
            foreach (TableInfo table in Scheme.File.Entities)
                foreach (KeyValuePair<string, string> reference in table.References)
                    if (string.Equals(reference.Value, FullDBName, StringComparison.OrdinalIgnoreCase))
                        yield return new KeyValuePair<TableInfo, string>(table, reference.Key);
        }

        public void DeleteVariant(int variantID, VariantListenerDelegate listener)
        {
            using (Database db = Scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                foreach (KeyValuePair<TableInfo, string> data in DataOfVariants())
                {
                    int count = (int)db.ExecQuery(string.Format("delete from {0} where {1} = ?", data.Key.Name, data.Value),
                        QueryResultTypes.NonQuery, db.CreateParameter("ID", variantID));
                    Tell(listener, string.Format("{0}: удалено записей - {1}", data.Key.Caption, count));
                }
                db.ExecQuery(string.Format("delete from {0} where ID = ?", FullDBName), QueryResultTypes.NonQuery, db.CreateParameter("ID", variantID));
                db.Commit();
                Tell(listener, "Вариант удален");
            }
        }

        public int CopyVariant(int variantID, VariantListenerDelegate listener)
        {
            using (Database db = Scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                int newID = NextID(db);
                DataTable variant = (DataTable)db.ExecQuery(string.Format("select * from {0} where ID = ?", FullDBName),
                    QueryResultTypes.DataTable, db.CreateParameter("ID", variantID));
                if (variant.Rows.Count == 0)
                    throw new ArgumentException("Нет варианта с ID " + variantID);
                DataRow copy = variant.Rows[0];
                copy["ID"] = newID;
                if (variant.Columns.Contains("Name"))
                    copy["Name"] = "Копия " + copy["Name"];
                if (variant.Columns.Contains("CurrentVariant"))
                    copy["CurrentVariant"] = false;
                if (variant.Columns.Contains("VariantCompleted"))
                    copy["VariantCompleted"] = false;
                Insert(db, FullDBName, copy);
                foreach (KeyValuePair<TableInfo, string> data in DataOfVariants())
                {
                    DataTable rows = (DataTable)db.ExecQuery(string.Format("select * from {0} where {1} = ?", data.Key.Name, data.Value),
                        QueryResultTypes.DataTable, db.CreateParameter("ID", variantID));
                    Generator generator = Scheme.File.GeneratorFor(data.Key.Name);
                    if (generator == null)
                        throw new InvalidOperationException("Scheme.xml: no generator for " + data.Key.Name);
                    foreach (DataRow row in rows.Rows)
                    {
                        row["ID"] = generator.Next(db);
                        row[data.Value] = newID;
                        Insert(db, data.Key.Name, row);
                    }
                    Tell(listener, string.Format("{0}: скопировано записей - {1}", data.Key.Caption, rows.Rows.Count));
                }
                db.Commit();
                Tell(listener, "Создан вариант с ID " + newID);
                return newID;
            }
        }

        public void LockVariant(int variantID)
        {
            SetCompleted(variantID, true);
        }

        public void UnlockVariant(int variantID)
        {
            SetCompleted(variantID, false);
        }

        private void SetCompleted(int variantID, bool completed)
        {
            using (Database db = Scheme.Warehouse.Open())
                db.ExecQuery(string.Format("update {0} set VariantCompleted = ? where ID = ?", FullDBName), QueryResultTypes.NonQuery,
                    db.CreateParameter("VariantCompleted", completed), db.CreateParameter("ID", variantID));
        }

        private static void Insert(Database db, string table, DataRow row)
        {
            List<string> columns = row.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            db.ExecQuery(string.Format("insert into {0} ({1}) values ({2})", table, string.Join(", ", columns), string.Join(", ", columns.Select(c => "?"))),
                QueryResultTypes.NonQuery, columns.Select(c => db.CreateParameter(c, row[c])).ToArray());
        }

        private static void Tell(VariantListenerDelegate listener, string message)
        {
            if (listener != null)
                listener(message);
        }
    }
}
