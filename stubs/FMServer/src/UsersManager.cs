// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using System.Linq;
using System.Xml;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// Users, groups and rights. The current user is the user of the operating system; user 1 is
    /// the administrator, other users have the rights given to them or to their groups in
    /// Permissions. Each stand-in (one client connection) records one row in Sessions.
    /// </summary>
    internal class UsersManager : IUsersManager
    {
        /// <summary>Tables of the administration lists, with the kinds the client may change.</summary>
        private static readonly NavigationNodeKind[] kinds =
        {
            NavigationNodeKind.AdminUsers, NavigationNodeKind.AdminGroups, NavigationNodeKind.AdminObjects, NavigationNodeKind.AdminSessions,
            NavigationNodeKind.AdminOrgs, NavigationNodeKind.AdminDepatrments, NavigationNodeKind.AdminTaskKinds
        };
        private static readonly string[] tables = { "Users", "Groups", "Objects", "Sessions", "Organizations", "Departments", "TasksTypes" };

        private readonly Scheme scheme;
        private bool sessionRecorded;

        public UsersManager(Scheme scheme)
        {
            this.scheme = scheme;
        }

        /// <summary>ID of the current user; the user is added to Users if missing.</summary>
        public int GetCurrentUserID()
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                object id = db.ExecQuery("select ID from Users where Name = ?",
                    QueryResultTypes.Scalar, db.CreateParameter("Name", Environment.UserName));
                if (id == null)
                {
                    id = scheme.File.GeneratorFor("Users").Next(db);
                    db.ExecQuery("insert into Users (ID, Name) values (?, ?)", QueryResultTypes.NonQuery,
                        db.CreateParameter("ID", id), db.CreateParameter("Name", Environment.UserName));
                }
                if (!sessionRecorded)
                {
                    db.ExecQuery("insert into Sessions (ID, UserID, Host, Application, Started) values (?, ?, ?, ?, ?)", QueryResultTypes.NonQuery,
                        db.CreateParameter("ID", scheme.File.GeneratorFor("Sessions").Next(db)), db.CreateParameter("UserID", id),
                        db.CreateParameter("Host", Environment.MachineName), db.CreateParameter("Application", AppDomain.CurrentDomain.FriendlyName),
                        db.CreateParameter("Started", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                db.Commit();
                sessionRecorded = true;
                return Convert.ToInt32(id);
            }
        }

        public string GetCurrentUserName()
        {
            return Environment.UserName;
        }

        public bool CheckPermissionForDataSources(int operation)
        {
            return CheckPermissionForSystemObject("DataSources", operation, false);
        }

        /// <summary>Whether the current user, or one of his groups, has any right on the object of this name.</summary>
        public bool HasAnyPermission(string objectName)
        {
            int userID = GetCurrentUserID();
            if (userID == 1)
                return true;
            using (Database db = scheme.Warehouse.Open())
                return Convert.ToInt32(db.ExecQuery("select count(*) from Permissions p join Objects o on o.ID = p.ObjectID " +
                    "where o.Name = ? and (p.UserID = ? or p.GroupID in (select GroupID from Memberships where UserID = ?))",
                    QueryResultTypes.Scalar, db.CreateParameter("Name", objectName),
                    db.CreateParameter("UserID", userID), db.CreateParameter("MemberID", userID))) > 0;
        }

        public bool CheckPermissionForSystemObject(string objectName, int operation, bool raiseException)
        {
            int userID = GetCurrentUserID();
            bool allowed = userID == 1;
            if (!allowed)
                using (Database db = scheme.Warehouse.Open())
                    allowed = Convert.ToInt32(db.ExecQuery("select count(*) from Permissions p join Objects o on o.ID = p.ObjectID " +
                        "where o.Name = ? and p.Operation = ? and (p.UserID = ? or p.GroupID in (select GroupID from Memberships where UserID = ?))",
                        QueryResultTypes.Scalar, db.CreateParameter("Name", objectName), db.CreateParameter("Operation", operation),
                        db.CreateParameter("UserID", userID), db.CreateParameter("MemberID", userID))) > 0;
            if (!allowed && raiseException)
                throw new UnauthorizedAccessException(string.Format("Нет прав на операцию {0} объекта \"{1}\".", operation, objectName));
            return allowed;
        }

        public DataTable GetGroupsForUser(int userID)
        {
            // User 1, the administrator, is in group 1, the administrators.
            return Query("select g.ID, g.Name, g.Description, (g.ID = 1 and ? = 1) or exists(select 1 from Memberships m " +
                "where m.GroupID = g.ID and m.UserID = ?) as IsMember from Groups g order by g.ID", userID, userID);
        }

        public DataTable GetAdministrationList(NavigationNodeKind kind)
        {
            string table = TableOf(kind);
            DataTable list = kind == NavigationNodeKind.AdminSessions
                ? Query("select s.ID, u.Name as UserName, s.Host, s.Application, s.Started from Sessions s left join Users u on u.ID = s.UserID order by s.ID")
                : Query("select * from " + table + " order by ID");
            list.TableName = table;
            return list;
        }

        public void ApplyAdministrationChanges(NavigationNodeKind kind, DataTable changes)
        {
            string table = TableOf(kind);
            if (kind == NavigationNodeKind.AdminObjects || kind == NavigationNodeKind.AdminSessions)
                throw new InvalidOperationException("Список только для чтения.");
            TableInfo info = scheme.File.SystemTables.Find(t => t.Name == table);
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                try
                {
                    foreach (DataRow row in changes.Rows)
                    {
                        if (row.RowState == DataRowState.Deleted)
                        {
                            DeleteRow(db, table, row["ID", DataRowVersion.Original]);
                            continue;
                        }
                        CheckRequired(info, row);
                        if (row.RowState == DataRowState.Added)
                            row["ID"] = scheme.File.GeneratorFor(table).Next(db);
                        WriteRow(db, info, row, row.RowState == DataRowState.Added ? "insert" : "update");
                    }
                    db.Commit();
                }
                catch
                {
                    db.Rollback();
                    throw;
                }
            }
        }

        public DataTable GetMembership(NavigationNodeKind kind, int id)
        {
            if (kind == NavigationNodeKind.AdminUsers)
                return Booleans(Query("select g.ID, g.Name, (g.ID = 1 and ? = 1) or exists(select 1 from Memberships m where m.GroupID = g.ID and m.UserID = ?) as IsMember from Groups g order by g.Name", id, id), "IsMember");
            if (kind == NavigationNodeKind.AdminGroups)
                return Booleans(Query("select u.ID, u.Name, (u.ID = 1 and ? = 1) or exists(select 1 from Memberships m where m.UserID = u.ID and m.GroupID = ?) as IsMember from Users u order by u.Name", id, id), "IsMember");
            throw new ArgumentException("Членство есть только у пользователей и групп.", "kind");
        }

        public void SetMembership(int userID, int groupID, bool isMember)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                db.ExecQuery("delete from Memberships where UserID = ? and GroupID = ?", QueryResultTypes.NonQuery,
                    db.CreateParameter("UserID", userID), db.CreateParameter("GroupID", groupID));
                if (isMember)
                    db.ExecQuery("insert into Memberships (UserID, GroupID) values (?, ?)", QueryResultTypes.NonQuery,
                        db.CreateParameter("UserID", userID), db.CreateParameter("GroupID", groupID));
                db.Commit();
            }
        }

        public DataTable GetPermissions(NavigationNodeKind kind, int holderID, int objectID)
        {
            string column = HolderColumn(kind);
            return Booleans(Query(string.Format(
                "select o.ID as ObjectID, o.Caption as ObjectCaption, op.Code as Operation, op.Caption as OperationCaption, h.ID as HolderID, h.Name as HolderName, " +
                "exists(select 1 from Permissions p where p.ObjectID = o.ID and p.Operation = op.Code and p.{0} = h.ID) as Allowed " +
                "from Objects o join Operations op on op.ObjectID = o.ID cross join {1} h " +
                "where (? = -1 or h.ID = ?) and (? = -1 or o.ID = ?) order by o.Caption, op.Code, h.Name", column, TableOf(kind)),
                holderID, holderID, objectID, objectID), "Allowed");
        }

        public void SetPermission(NavigationNodeKind kind, int holderID, int objectID, int operation, bool allowed)
        {
            string column = HolderColumn(kind);
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                db.ExecQuery("delete from Permissions where ObjectID = ? and Operation = ? and " + column + " = ?", QueryResultTypes.NonQuery,
                    db.CreateParameter("ObjectID", objectID), db.CreateParameter("Operation", operation), db.CreateParameter("HolderID", holderID));
                if (allowed)
                    db.ExecQuery("insert into Permissions (ObjectID, Operation, " + column + ") values (?, ?, ?)", QueryResultTypes.NonQuery,
                        db.CreateParameter("ObjectID", objectID), db.CreateParameter("Operation", operation), db.CreateParameter("HolderID", holderID));
                db.Commit();
            }
        }

        public DataSet ExportAdministrationData()
        {
            DataSet data = new DataSet("Administration");
            foreach (string table in new[] { "Users", "Groups", "Memberships", "Organizations", "Departments", "TasksTypes" })
            {
                DataTable rows = Query("select * from " + table);
                rows.TableName = table;
                data.Tables.Add(rows);
            }
            DataTable permissions = Query("select o.Name as ObjectName, p.UserID, p.GroupID, p.Operation from Permissions p join Objects o on o.ID = p.ObjectID");
            permissions.TableName = "Permissions";
            data.Tables.Add(permissions);
            return data;
        }

        public void ImportAdministrationData(DataSet data)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                try
                {
                    foreach (string table in new[] { "Users", "Groups", "Organizations", "Departments", "TasksTypes" })
                    {
                        if (!data.Tables.Contains(table))
                            continue;
                        TableInfo info = scheme.File.SystemTables.Find(t => t.Name == table);
                        foreach (DataRow row in data.Tables[table].Rows)
                        {
                            CheckRequired(info, row);
                            WriteRow(db, info, row, "insert or replace");
                        }
                    }
                    if (data.Tables.Contains("Memberships"))
                        foreach (DataRow row in data.Tables["Memberships"].Rows)
                            db.ExecQuery("insert into Memberships (UserID, GroupID) select ?, ? where not exists (select 1 from Memberships where UserID = ? and GroupID = ?)",
                                QueryResultTypes.NonQuery, db.CreateParameter("UserID", row["UserID"]), db.CreateParameter("GroupID", row["GroupID"]),
                                db.CreateParameter("UserID2", row["UserID"]), db.CreateParameter("GroupID2", row["GroupID"]));
                    if (data.Tables.Contains("Permissions"))
                        foreach (DataRow row in data.Tables["Permissions"].Rows)
                        {
                            object userID = Value(row, "UserID"), groupID = Value(row, "GroupID");
                            db.ExecQuery("insert into Permissions (ObjectID, UserID, GroupID, Operation) select o.ID, ?, ?, ? from Objects o where o.Name = ? " +
                                "and not exists (select 1 from Permissions p where p.ObjectID = o.ID and p.Operation = ? and p.UserID is ? and p.GroupID is ?)",
                                QueryResultTypes.NonQuery, db.CreateParameter("UserID", userID), db.CreateParameter("GroupID", groupID),
                                db.CreateParameter("Operation", row["Operation"]), db.CreateParameter("Name", row["ObjectName"]),
                                db.CreateParameter("Operation2", row["Operation"]), db.CreateParameter("UserID2", userID), db.CreateParameter("GroupID2", groupID));
                        }
                    db.Commit();
                }
                catch
                {
                    db.Rollback();
                    throw;
                }
            }
        }

        /// <summary>Adds a SystemObject element of the scheme file and its operations, unless an object of that name exists.</summary>
        internal static void AddSystemObject(Database db, SchemeFile file, XmlElement element)
        {
            string name = element.GetAttribute("Name");
            if (db.ExecQuery("select ID from Objects where Name = ?", QueryResultTypes.Scalar, db.CreateParameter("Name", name)) != null)
                return;
            int id = file.GeneratorFor("Objects").Next(db);
            db.ExecQuery("insert into Objects (ID, Name, Caption) values (?, ?, ?)", QueryResultTypes.NonQuery,
                db.CreateParameter("ID", id), db.CreateParameter("Name", name), db.CreateParameter("Caption", element.GetAttribute("Caption")));
            foreach (XmlElement operation in element.SelectNodes("Operation"))
                db.ExecQuery("insert into Operations (ObjectID, Code, Caption) values (?, ?, ?)", QueryResultTypes.NonQuery,
                    db.CreateParameter("ObjectID", id), db.CreateParameter("Code", Convert.ToInt32(operation.GetAttribute("Code"))),
                    db.CreateParameter("Caption", operation.GetAttribute("Caption")));
        }

        private static string TableOf(NavigationNodeKind kind)
        {
            int index = Array.IndexOf(kinds, kind);
            if (index < 0)
                throw new ArgumentException("Нет списка администрирования " + kind + ".", "kind");
            return tables[index];
        }

        private static string HolderColumn(NavigationNodeKind kind)
        {
            if (kind == NavigationNodeKind.AdminUsers)
                return "UserID";
            if (kind == NavigationNodeKind.AdminGroups)
                return "GroupID";
            throw new ArgumentException("Права есть только у пользователей и групп.", "kind");
        }

        /// <summary>Refuses a row whose NOT NULL column (other than ID) is empty.</summary>
        private static void CheckRequired(TableInfo info, DataRow row)
        {
            for (int i = 0; i < info.Columns.Count; i++)
            {
                string column = info.Columns[i];
                if (column != "ID" && info.ColumnDefinition(i).Contains("NOT NULL") &&
                    (!row.Table.Columns.Contains(column) || string.IsNullOrWhiteSpace(Convert.ToString(row[column]))))
                    throw new InvalidOperationException(string.Format("Не заполнено обязательное поле {0} таблицы {1}.", column, info.Name));
            }
        }

        /// <summary>Inserts ("insert", "insert or replace") or updates ("update") the row's columns that the table has.</summary>
        private static void WriteRow(Database db, TableInfo info, DataRow row, string verb)
        {
            string[] columns = info.Columns.Where(c => c != "ID" && row.Table.Columns.Contains(c)).ToArray();
            IDbDataParameter[] values = columns.Select(c => db.CreateParameter(c, Value(row, c)))
                .Concat(new[] { db.CreateParameter("ID", row["ID"]) }).ToArray();
            string sql = verb == "update"
                ? string.Format("update {0} set {1} where ID = ?", info.Name, string.Join(", ", columns.Select(c => c + " = ?")))
                : string.Format("{0} into {1} ({2}, ID) values ({3}?)", verb, info.Name, string.Join(", ", columns), string.Concat(columns.Select(c => "?, ")));
            db.ExecQuery(sql, QueryResultTypes.NonQuery, values);
        }

        /// <summary>Deletes a user or group with its membership and rights, or a row of a reference book.</summary>
        private static void DeleteRow(Database db, string table, object id)
        {
            string column = table == "Users" ? "UserID" : table == "Groups" ? "GroupID" : null;
            if (column != null)
            {
                db.ExecQuery("delete from Memberships where " + column + " = ?", QueryResultTypes.NonQuery, db.CreateParameter("ID", id));
                db.ExecQuery("delete from Permissions where " + column + " = ?", QueryResultTypes.NonQuery, db.CreateParameter("ID", id));
            }
            db.ExecQuery("delete from " + table + " where ID = ?", QueryResultTypes.NonQuery, db.CreateParameter("ID", id));
        }

        private static object Value(DataRow row, string column)
        {
            object value = row[column];
            return value is string && ((string)value).Length == 0 ? DBNull.Value : value;
        }

        private DataTable Query(string sql, params object[] values)
        {
            using (Database db = scheme.Warehouse.Open())
                return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, values.Select(v => db.CreateParameter("p", v)).ToArray());
        }

        /// <summary>SQLite answers 0 and 1: the column becomes a boolean one, for a check box in the grid.</summary>
        private static DataTable Booleans(DataTable table, string column)
        {
            DataColumn flags = table.Columns.Add(column + "_", typeof(bool));
            foreach (DataRow row in table.Rows)
                row[flags] = Convert.ToInt64(row[column]) != 0;
            table.Columns.Remove(column);
            flags.ColumnName = column;
            table.AcceptChanges();
            return table;
        }
    }
}
