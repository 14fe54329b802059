// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// Reads the rows of an entity's table that a filter selects, and writes back the added,
    /// changed and deleted rows of the table it filled (by ID).
    /// </summary>
    internal class DataUpdater : IDataUpdater
    {
        private readonly Scheme scheme;
        private readonly string tableName;
        private readonly string selectSql;
        private readonly IDbDataParameter[] parameters;

        public DataUpdater(Scheme scheme, string tableName, string selectFilter, int? maxRecordCount, IDbDataParameter[] parameters)
        {
            this.scheme = scheme;
            this.tableName = tableName;
            this.parameters = parameters ?? new IDbDataParameter[0];
            selectSql = "select * from " + tableName;
            if (!string.IsNullOrEmpty(selectFilter))
                selectSql += " where " + selectFilter;
            if (maxRecordCount.HasValue)
                selectSql += " limit " + maxRecordCount.Value;
        }

        public int Fill(ref DataSet dataSet)
        {
            if (dataSet.Tables.Count == 0)
                dataSet.Tables.Add(new DataTable(tableName));
            DataTable table = dataSet.Tables[0];
            return Fill(ref table);
        }

        public int Fill(ref DataTable dataTable)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                dataTable.Merge((DataTable)db.ExecQuery(selectSql, QueryResultTypes.DataTable, parameters));
                dataTable.AcceptChanges();
                return dataTable.Rows.Count;
            }
        }

        public int Update(ref DataSet dataSet)
        {
            DataTable table = dataSet.Tables[0];
            return Update(ref table);
        }

        public int Update(ref DataTable dataTable)
        {
            int count = 0;
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                foreach (DataRow row in dataTable.Rows)
                {
                    switch (row.RowState)
                    {
                        case DataRowState.Added:
                            Insert(db, row);
                            break;
                        case DataRowState.Modified:
                            Change(db, row);
                            break;
                        case DataRowState.Deleted:
                            db.ExecQuery("delete from " + tableName + " where ID = ?", QueryResultTypes.NonQuery,
                                db.CreateParameter("ID", row["ID", DataRowVersion.Original]));
                            break;
                        default:
                            continue;
                    }
                    count++;
                }
                db.Commit();
            }
            dataTable.AcceptChanges();
            return count;
        }

        /// <summary>Inserts the row's non-null values; a row without ID gets one from the table.</summary>
        private void Insert(Database db, DataRow row)
        {
            List<DataColumn> columns = row.Table.Columns.Cast<DataColumn>().Where(c => !row.IsNull(c)).ToList();
            db.ExecQuery(string.Format("insert into {0} ({1}) values ({2})", tableName,
                string.Join(", ", columns.Select(c => c.ColumnName)), string.Join(", ", columns.Select(c => "?"))),
                QueryResultTypes.NonQuery, columns.Select(c => db.CreateParameter(c.ColumnName, row[c])).ToArray());
            if (row.Table.Columns.Contains("ID") && row.IsNull("ID"))
                row["ID"] = Convert.ToInt32(db.ExecQuery("select last_insert_rowid()", QueryResultTypes.Scalar));
        }

        private Dictionary<string, string> defaults;

        /// <summary>Writes the row's values; a null of a NOT NULL column with a default takes the default, as on insert.</summary>
        private void Change(Database db, DataRow row)
        {
            // The table's NOT NULL defaults, read once for the updater's life.
            if (defaults == null)
                defaults = ((DataTable)db.ExecQuery("PRAGMA table_info(" + tableName + ")", QueryResultTypes.DataTable)).Rows.Cast<DataRow>()
                    .Where(c => Convert.ToInt32(c["notnull"]) == 1 && !c.IsNull("dflt_value")).ToDictionary(c => (string)c["name"], c => (string)c["dflt_value"], StringComparer.OrdinalIgnoreCase);
            List<DataColumn> columns = row.Table.Columns.Cast<DataColumn>().Where(c => c.ColumnName != "ID").ToList();
            List<IDbDataParameter> values = columns.Select(c => db.CreateParameter(c.ColumnName, row[c])).ToList();
            values.Add(db.CreateParameter("ID", row["ID", DataRowVersion.Original]));
            db.ExecQuery(string.Format("update {0} set {1} where ID = ?", tableName, string.Join(", ", columns.Select(c =>
                c.ColumnName + (defaults.ContainsKey(c.ColumnName) ? " = coalesce(?, " + defaults[c.ColumnName] + ")" : " = ?")))),
                QueryResultTypes.NonQuery, values.ToArray());
        }

        public void Dispose()
        {
        }
    }
}
