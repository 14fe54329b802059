using System;
using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Чтение данных аудита (истории изменения записей).
    /// </summary>
    public interface IDataOperations : IDisposable
    {
        /// <summary>
        /// Записи аудита (ID, CHANGETIME, KINDOFOPERATION, OBJECTNAME, OBJECTTYPE, USERNAME,
        /// SESSIONID, RECORDID, TASKID, PUMPID); filter - условие " where ..." с параметрами "?".
        /// </summary>
        void GetAuditData(ref DataTable table, string filter, params IDbDataParameter[] filterParams);
    }
}
