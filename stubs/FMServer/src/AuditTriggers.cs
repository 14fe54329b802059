// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using Garvefen.FM.ServerLibrary;
using Mono.Data.Sqlite;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// Triggers on the tables of the scheme entities write every insert, update and delete to
    /// the table Audit (KindOfOperation 0, 1, 2), with the user the stand-in serves.
    /// </summary>
    internal static class AuditTriggers
    {
        static AuditTriggers()
        {
            SqliteFunction.RegisterFunction(typeof(UserNameFunction));
        }

        /// <summary>Creates the audit triggers of the entity tables.</summary>
        public static void Create(Database db, IEnumerable<TableInfo> entities)
        {
            string[] operations = { "insert", "update", "delete" };
            foreach (TableInfo entity in entities)
            {
                for (int kind = 0; kind < operations.Length; kind++)
                    db.ExecQuery(string.Format(
                        "CREATE TRIGGER IF NOT EXISTS {0}_Audit_{1} AFTER {1} ON {0} BEGIN insert into Audit (ChangeTime, KindOfOperation, ObjectName, ObjectType, UserName, RecordID) "
                        + "values (strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), {2}, '{0}', {3}, USER_NAME(), {4}.ID); END",
                        entity.Name, operations[kind], kind, ObjectType(entity.Name), kind == 2 ? "OLD" : "NEW"), QueryResultTypes.NonQuery);
            }
        }

        /// <summary>ObjectType by the prefix of the table name: 0 bridge, 1 data classifier, 2 fixed classifier, 3 fact table.</summary>
        private static int ObjectType(string tableName)
        {
            string prefix = tableName.Substring(0, tableName.IndexOf('_') + 1).ToLowerInvariant();
            return Array.IndexOf(new[] { "b_", "d_", "fx_", "f_" }, prefix);
        }

        /// <summary>USER_NAME(): the user the stand-in serves, for the audit triggers.</summary>
        [SqliteFunction(Name = "USER_NAME", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class UserNameFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Environment.UserName;
            }
        }
    }
}
