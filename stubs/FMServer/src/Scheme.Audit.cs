// Part of the stand-in for the FM application server, written for this project.
using System;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>Kind of a change in the audit (column KindOfOperation).</summary>
    internal enum AuditOperation
    {
        Insert = 0,
        Update = 1,
        Delete = 2
    }

    public partial class Scheme
    {
        /// <summary>Object type of a system table in the audit (column ObjectType).</summary>
        private const int SystemTableObjectType = 5;

        public IDataOperations GetAudit()
        {
            return new AuditOperations(Warehouse.Open());
        }

        /// <summary>Writes an audit row for a change of the record recordID of a system table, by the current user.</summary>
        internal void WriteAudit(Database db, AuditOperation operation, string objectName, int recordID)
        {
            db.ExecQuery("insert into Audit (ID, ChangeTime, KindOfOperation, ObjectName, ObjectType, UserName, RecordID) values (?, ?, ?, ?, ?, ?, ?)",
                QueryResultTypes.NonQuery, db.CreateParameter("ID", File.GeneratorFor("Audit").Next(db)),
                db.CreateParameter("ChangeTime", DateTime.Now), db.CreateParameter("KindOfOperation", (int)operation),
                db.CreateParameter("ObjectName", objectName), db.CreateParameter("ObjectType", SystemTableObjectType),
                db.CreateParameter("UserName", UsersManager.GetCurrentUserName()), db.CreateParameter("RecordID", recordID));
        }
    }
}
