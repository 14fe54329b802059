// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using Garvefen.FM.ServerLibrary;
using Mono.Data.Sqlite;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// An open connection to the SQLite database of the scheme.
    /// </summary>
    internal class Database : IDatabase
    {
        private readonly SqliteConnection connection;
        private SqliteTransaction transaction;

        public Database(SqliteConnection connection)
        {
            this.connection = connection;
            ExecQuery("PRAGMA foreign_keys = ON", QueryResultTypes.NonQuery);
        }

        public object ExecQuery(string queryText, QueryResultTypes queryResultType, params IDbDataParameter[] parameters)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = queryText;
                command.Transaction = transaction;
                // Only the values count: they go to the "?" places in order.
                if (parameters != null)
                    foreach (IDbDataParameter parameter in parameters)
                        command.Parameters.Add(new SqliteParameter { Value = parameter.Value ?? DBNull.Value });
                switch (queryResultType)
                {
                    case QueryResultTypes.NonQuery:
                        return command.ExecuteNonQuery();
                    case QueryResultTypes.Scalar:
                        return command.ExecuteScalar();
                    default:
                        DataTable table = new DataTable();
                        using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
                            adapter.Fill(table);
                        if (queryResultType == QueryResultTypes.DataSet)
                        {
                            DataSet dataSet = new DataSet();
                            dataSet.Tables.Add(table);
                            return dataSet;
                        }
                        return table;
                }
            }
        }

        public IDbDataParameter CreateParameter(string name, object value)
        {
            return new SqliteParameter(name, value ?? DBNull.Value);
        }

        public IDbDataParameter CreateParameter(string name, object value, DbType dbType)
        {
            return new SqliteParameter(name, dbType) { Value = value ?? DBNull.Value };
        }

        /// <summary>
        /// A deferred transaction: it locks the file at its first write only, as a server's
        /// transaction holds nothing before it writes, so other connections may write meanwhile.
        /// </summary>
        public void BeginTransaction()
        {
            transaction = connection.BeginTransaction(true);
        }

        public void Commit()
        {
            transaction.Commit();
            transaction = null;
        }

        public void Rollback()
        {
            transaction.Rollback();
            transaction = null;
        }

        public void Dispose()
        {
            if (transaction != null)
                Rollback();
            connection.Dispose();
        }
    }
}
