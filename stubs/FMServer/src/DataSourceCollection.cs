// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The data sources by ID; each read loads the row afresh.
    /// </summary>
    internal class DataSourceCollection : IDataSourceCollection
    {
        private readonly Scheme scheme;

        public DataSourceCollection(Scheme scheme)
        {
            this.scheme = scheme;
        }

        public IDataSource this[int sourceID]
        {
            get { return Load(sourceID); }
        }

        public IDataSource CreateElement()
        {
            return new DataSource(scheme);
        }

        public DataSource Load(int sourceID)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                DataTable table = (DataTable)db.ExecQuery("select " + DataSource.Columns + " from DataSources where ID = ?",
                    QueryResultTypes.DataTable, db.CreateParameter("ID", sourceID));
                if (table.Rows.Count == 0)
                    throw new ArgumentException(string.Format("Источник данных с ID = {0} не найден.", sourceID), "sourceID");
                return new DataSource(scheme, table.Rows[0]);
            }
        }
    }
}
