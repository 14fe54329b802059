// Part of the stand-in for the FM application server, written for this project.
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// Reads the table Audit over its own connection, closed by Dispose. A filter " where " with
    /// no condition takes all rows.
    /// </summary>
    internal class AuditOperations : IDataOperations
    {
        private readonly Database db;

        public AuditOperations(Database db)
        {
            this.db = db;
        }

        public void GetAuditData(ref DataTable table, string filter, params IDbDataParameter[] filterParams)
        {
            table = (DataTable)db.ExecQuery("select ID, ChangeTime as CHANGETIME, KindOfOperation as KINDOFOPERATION, ObjectName as OBJECTNAME, " +
                "ObjectType as OBJECTTYPE, UserName as USERNAME, SessionID as SESSIONID, RecordID as RECORDID, TaskID as TASKID, " +
                "PumpID as PUMPID from Audit" + (filter.Trim() == "where" ? string.Empty : filter) + " order by ID", QueryResultTypes.DataTable, filterParams);
        }

        public void Dispose()
        {
            db.Dispose();
        }
    }
}
