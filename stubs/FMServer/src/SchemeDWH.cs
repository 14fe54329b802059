// Part of the stand-in for the FM application server, written for this project.
using System.IO;
using Garvefen.FM.ServerLibrary;
using Mono.Data.Sqlite;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The data warehouse: the SQLite database file; its tables are created at first use.
    /// </summary>
    internal class SchemeDWH : ISchemeDWH
    {
        private readonly string databasePath;
        private readonly SchemeFile file;
        private readonly object sync = new object();
        private bool created;

        public SchemeDWH(string databasePath, SchemeFile file)
        {
            this.databasePath = databasePath;
            this.file = file;
        }

        public string DatabasePath
        {
            get { return databasePath; }
        }

        public IDatabase DB
        {
            get { return Open(); }
        }

        public string FactoryName
        {
            get { return "Mono.Data.Sqlite"; }
        }

        /// <summary>A new open connection; the caller disposes it.</summary>
        public Database Open()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(databasePath));
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = databasePath;
            builder.DefaultTimeout = 30;
            SqliteConnection connection = new SqliteConnection(builder.ConnectionString);
            connection.Open();
            Database db = null;
            try
            {
                db = new Database(connection);
                lock (sync)
                {
                    if (!created)
                    {
                        file.CreateTables(db);
                        created = true;
                    }
                }
                return db;
            }
            catch
            {
                if (db != null)
                    db.Dispose();
                else
                    connection.Dispose();
                throw;
            }
        }
    }
}
