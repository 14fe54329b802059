/*
 * Sets up a debt-book server for one scheme. The constructor makes the scheme's database create
 * its tables, installs this object as the global service locator, and points NHibernate at the
 * SQLite file through SqliteDriver. The locator knows one service, the scheme, and hands it out
 * for any requested type that the scheme is an instance of.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonServiceLocator;
using Garvefen.FM.Domain.Reporitory.NHibernate;
using Garvefen.FM.ServerLibrary;
using Mono.Data.Sqlite;
using NHibernate.Cfg;
using NHibernate.Dialect;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook.Example
{
    /// <summary>
    /// Часть сервера приложений: схема в локаторе служб и сессия NHibernate на той же базе.
    /// </summary>
    public class DebtBookHost : ServiceLocatorImplBase
    {
        private readonly IScheme scheme;

        /// <param name="databasePath">Файл базы схемы (относительный путь - от папки программы).</param>
        public DebtBookHost(IScheme scheme, string databasePath)
        {
            this.scheme = scheme;
            // Таблицы создаются при первом соединении схемы.
            scheme.SchemeDWH.DB.Dispose();
            // ServiceLocator.Current then returns this host; a host constructed later replaces it.
            ServiceLocator.SetLocatorProvider(() => this);

            SqliteConnectionStringBuilder connection = new SqliteConnectionStringBuilder();
            // A relative path is taken from the program folder and normalized, so
            // "../data/debt.db" with base "/opt/app/bin/" gives "/opt/app/data/debt.db"; an
            // absolute path passes through unchanged.
            connection.DataSource = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, databasePath));
            connection.DefaultTimeout = 30;
            Configuration configuration = new Configuration();
            configuration.DataBaseIntegration(db =>
            {
                db.Dialect<SQLiteDialect>();
                db.Driver<SqliteDriver>();
                db.ConnectionString = connection.ConnectionString;
            });
            NHibernateSession.Init(configuration);
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            if (serviceType.IsInstanceOfType(scheme))
                return scheme;
            throw new ActivationException("Нет службы " + serviceType);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            if (serviceType.IsInstanceOfType(scheme))
                yield return scheme;
        }
    }
}
