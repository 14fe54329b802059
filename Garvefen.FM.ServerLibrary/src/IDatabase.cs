using System;
using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Подключение к базе данных схемы.
    /// </summary>
    public interface IDatabase : IDisposable
    {
        /// <summary>
        /// Выполняет запрос; параметры подставляются на места "?" по порядку.
        /// </summary>
        object ExecQuery(string queryText, QueryResultTypes queryResultType, params IDbDataParameter[] parameters);

        /// <summary>
        /// Создает параметр запроса.
        /// </summary>
        IDbDataParameter CreateParameter(string name, object value);

        /// <summary>
        /// Создает параметр запроса с типом dbType.
        /// </summary>
        IDbDataParameter CreateParameter(string name, object value, DbType dbType);

        /// <summary>Начинает транзакцию: запросы подключения до Commit или Rollback идут в ней.</summary>
        void BeginTransaction();

        void Commit();

        void Rollback();
    }
}
