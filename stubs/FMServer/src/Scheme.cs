// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using System.IO;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The scheme of the stand-in server over one SQLite database file.
    /// </summary>
    public partial class Scheme : IScheme
    {
        private readonly Package rootPackage;
        private readonly DataSourceManager dataSourceManager;
        private readonly UsersManager usersManager;

        /// <param name="databasePath">The database file; a relative path is taken from the
        /// application's base directory. A new or empty file gets its tables at first use.</param>
        public Scheme(string databasePath)
        {
            string path = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, databasePath));
            File = new SchemeFile();
            Warehouse = new SchemeDWH(path, File);
            rootPackage = new Package(this);
            dataSourceManager = new DataSourceManager(this);
            usersManager = new UsersManager(this);
        }

        public ISchemeDWH SchemeDWH
        {
            get { return Warehouse; }
        }

        public IPackage RootPackage
        {
            get { return rootPackage; }
        }

        public IDataSourceManager DataSourceManager
        {
            get { return dataSourceManager; }
        }

        public IUsersManager UsersManager
        {
            get { return usersManager; }
        }

        internal SchemeFile File { get; private set; }

        internal SchemeDWH Warehouse { get; private set; }

        /// <summary>
        /// Copies every non-deleted source of currentYear to currentYear + 1 (unlocked), unless
        /// such a source of the next year exists already.
        /// </summary>
        public void TransferDBToNewYear(int currentYear)
        {
            using (Database db = Warehouse.Open())
            {
                db.BeginTransaction();
                DataTable sources = (DataTable)db.ExecQuery("select " + DataSource.Columns + " from DataSources where Deleted = 0 and Year = ? order by ID",
                    QueryResultTypes.DataTable, db.CreateParameter("Year", currentYear));
                if (sources.Rows.Count == 0)
                    throw new InvalidOperationException(string.Format(
                        "Нет источников данных за {0} год: переводить на {1} год нечего.", currentYear, currentYear + 1));
                foreach (DataRow row in sources.Rows)
                {
                    DataSource copy = new DataSource(this, row);
                    copy.Year = currentYear + 1;
                    if (!copy.HasTwin(db))
                        copy.Insert(db);
                }
                db.Commit();
            }
        }
    }
}
