// Part of the stand-in for the FM application server, written for this project.
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The data sources: rows of the table DataSources.
    /// </summary>
    internal class DataSourceManager : IDataSourceManager
    {
        private readonly Scheme scheme;
        private readonly DataSourceCollection dataSources;

        public DataSourceManager(Scheme scheme)
        {
            this.scheme = scheme;
            dataSources = new DataSourceCollection(scheme);
        }

        public DataTable GetDataSourcesInfo()
        {
            using (Database db = scheme.Warehouse.Open())
                return (DataTable)db.ExecQuery("select " + DataSource.Columns + " from DataSources order by ID",
                    QueryResultTypes.DataTable);
        }

        public string GetDataSourceName(int sourceID)
        {
            return dataSources.Load(sourceID).ReadableName;
        }

        public IDataSourceCollection DataSources
        {
            get { return dataSources; }
        }

        public IDataKind[] DataKinds
        {
            get { return scheme.File.DataKinds; }
        }
    }
}
