// Part of the stand-in for the FM application server, written for this project.
using System;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// Users and rights. The current user is the user of the operating system; user 1 is the
    /// administrator, other users have the rights listed in Permissions.
    /// </summary>
    internal class UsersManager : IUsersManager
    {
        private readonly Scheme scheme;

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
                db.Commit();
                return Convert.ToInt32(id);
            }
        }

        public string GetCurrentUserName()
        {
            return Environment.UserName;
        }

        public bool CheckPermissionForDataSources(int operation)
        {
            int userID = GetCurrentUserID();
            if (userID == 1)
                return true;
            using (Database db = scheme.Warehouse.Open())
                return Convert.ToInt32(db.ExecQuery("select count(*) from Permissions where UserID = ? and Operation = ?",
                    QueryResultTypes.Scalar, db.CreateParameter("UserID", userID), db.CreateParameter("Operation", operation))) > 0;
        }
    }
}
