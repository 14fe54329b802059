// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using System.IO;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A pump program of the registry: its configuration, folder, runs and the sources they made,
    /// and its stages queue (kept while the server runs).
    /// </summary>
    internal class PumpRegistryElement : IPumpRegistryElement, IPumpHistoryCollection
    {
        private readonly Scheme scheme;
        private readonly string dataSourcesPath;

        public PumpRegistryElement(Scheme scheme, int id, string programIdentifier, string name, string dataSourcesPath)
        {
            this.scheme = scheme;
            this.dataSourcesPath = dataSourcesPath;
            ID = id;
            ProgramIdentifier = programIdentifier;
            Name = name;
            Queue = new StagesQueue();
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public string ProgramIdentifier { get; private set; }

        public StagesQueue Queue { get; private set; }

        public string ProgramConfig
        {
            get { return Convert.ToString(Scalar("select ProgramConfig from PumpRegistry where ID = ?", ID)); }
            set
            {
                using (Database db = scheme.Warehouse.Open())
                    db.ExecQuery("update PumpRegistry set ProgramConfig = ? where ID = ?", QueryResultTypes.NonQuery,
                        db.CreateParameter("ProgramConfig", value), db.CreateParameter("ID", ID));
            }
        }

        /// <summary>The folder of the program's files; made when first asked for.</summary>
        public string DataSourcesUNCPath
        {
            get
            {
                Directory.CreateDirectory(dataSourcesPath);
                return dataSourcesPath;
            }
        }

        public DataTable PumpHistory
        {
            get
            {
                return Query("select ID, ProgramIdentifier, ProgramConfig, SystemVersion, ProgramVersion, PumpDate, StartedBy, Comments, " +
                    "RefPumpRegistry, BatchID, UserName, UserHost, SessionID from PumpHistory where RefPumpRegistry = ? order by ID", ID);
            }
        }

        /// <summary>The sources that the runs of the program made, deleted ones too.</summary>
        public DataTable DataSources
        {
            get
            {
                DataTable sources = Query("select " + DataSource.Columns + " from DataSources where ID in (select l.RefDataSources " +
                    "from DataSources2PumpHistory l join PumpHistory h on h.ID = l.RefPumpHistory where h.RefPumpRegistry = ?) order by ID", ID);
                sources.Columns.Add("DataSourceName", typeof(string));
                foreach (DataRow row in sources.Rows)
                    row["DataSourceName"] = new DataSource(scheme, row).ReadableName;
                sources.AcceptChanges();
                return sources;
            }
        }

        public IPumpHistoryCollection PumpHistoryCollection
        {
            get { return this; }
        }

        /// <summary>The number of runs of the program.</summary>
        public int Count
        {
            get { return Convert.ToInt32(Scalar("select count(*) from PumpHistory where RefPumpRegistry = ?", ID)); }
        }

        public IStagesQueue StagesQueue
        {
            get { return Queue; }
        }

        private object Scalar(string query, params object[] values)
        {
            using (Database db = scheme.Warehouse.Open())
                return db.ExecQuery(query, QueryResultTypes.Scalar, Array.ConvertAll(values, v => db.CreateParameter("p", v)));
        }

        private DataTable Query(string query, params object[] values)
        {
            using (Database db = scheme.Warehouse.Open())
                return (DataTable)db.ExecQuery(query, QueryResultTypes.DataTable, Array.ConvertAll(values, v => db.CreateParameter("p", v)));
        }
    }
}
