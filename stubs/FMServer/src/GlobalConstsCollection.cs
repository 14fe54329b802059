// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The global constants, read from GlobalConsts. Additions, changes and removals are kept
    /// until ApplyChanges writes them (with their audit) in one transaction.
    /// </summary>
    internal class GlobalConstsCollection : IGlobalConstsCollection
    {
        private const string Columns = "ID, Name as NAME, Caption as CAPTION, Description as DESCRIPTION, Value as VALUE, " +
            "ConstValueType as CONSTVALUETYPE, ConstCategory as CONSTCATEGORY, ConstType as CONSTTYPE";

        private readonly Scheme scheme;
        private List<GlobalConst> consts;
        private readonly List<GlobalConst> removed = new List<GlobalConst>();

        public GlobalConstsCollection(Scheme scheme)
        {
            this.scheme = scheme;
        }

        private List<GlobalConst> Consts
        {
            get
            {
                if (consts == null)
                {
                    consts = new List<GlobalConst>();
                    foreach (DataRow row in Select("", new object[0]).Rows)
                        consts.Add(new GlobalConst(row));
                }
                return consts;
            }
        }

        private DataTable Select(string where, object[] values)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                List<IDbDataParameter> parameters = new List<IDbDataParameter>();
                foreach (object value in values)
                    parameters.Add(db.CreateParameter("p", value));
                return (DataTable)db.ExecQuery("select " + Columns + " from GlobalConsts " + where + " order by ID",
                    QueryResultTypes.DataTable, parameters.ToArray());
            }
        }

        public void GetData(GlobalConstsTypes constsType, ref DataTable table)
        {
            table = Select("where ConstType = ?", new object[] { (int)constsType });
        }

        public bool ContainsKey(string name)
        {
            return Consts.Exists(c => c.Name == name);
        }

        public IGlobalConst this[string name]
        {
            get
            {
                GlobalConst found = Consts.Find(c => c.Name == name);
                if (found == null)
                    throw new KeyNotFoundException(string.Format("Глобальная константа \"{0}\" не найдена", name));
                return found;
            }
        }

        public bool ContainCaption(string caption, ref int id)
        {
            GlobalConst found = Consts.Find(c => c.Caption == caption);
            if (found != null)
                id = found.ID;
            return found != null;
        }

        public int GetGeneratorValue()
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                int value = scheme.File.GeneratorFor("GlobalConsts").Next(db);
                db.Commit();
                return value;
            }
        }

        public IGlobalConst AddNew(int id, string name)
        {
            GlobalConst added = new GlobalConst(id, name);
            Consts.Add(added);
            return added;
        }

        public void Remove(string name)
        {
            GlobalConst found = (GlobalConst)this[name];
            Consts.Remove(found);
            if (!found.IsNew)
                removed.Add(found);
        }

        public void ApplyChanges()
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                foreach (GlobalConst item in removed)
                {
                    db.ExecQuery("delete from GlobalConsts where ID = ?", QueryResultTypes.NonQuery, db.CreateParameter("ID", item.ID));
                    scheme.WriteAudit(db, AuditOperation.Delete, "GlobalConsts", item.ID);
                }
                foreach (GlobalConst item in Consts)
                {
                    if (item.IsNew)
                    {
                        db.ExecQuery("insert into GlobalConsts (Name, Caption, Description, Value, ConstValueType, ConstCategory, ConstType, ID) " +
                            "values (?, ?, ?, ?, ?, ?, ?, ?)", QueryResultTypes.NonQuery, item.Parameters(db));
                        scheme.WriteAudit(db, AuditOperation.Insert, "GlobalConsts", item.ID);
                    }
                    else if (item.IsChanged)
                    {
                        db.ExecQuery("update GlobalConsts set Name = ?, Caption = ?, Description = ?, Value = ?, ConstValueType = ?, " +
                            "ConstCategory = ?, ConstType = ? where ID = ?", QueryResultTypes.NonQuery, item.Parameters(db));
                        scheme.WriteAudit(db, AuditOperation.Update, "GlobalConsts", item.ID);
                    }
                }
                db.Commit();
            }
            CancelChanges();
        }

        public void CancelChanges()
        {
            consts = null;
            removed.Clear();
        }
    }
}
