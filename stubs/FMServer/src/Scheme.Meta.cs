// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The scheme's objects for the scheme designer: the entities and associations of the scheme
    /// data file, and the packages, entities, associations and documents made since (MetaObjects).
    /// </summary>
    public partial class Scheme
    {
        private readonly Dictionary<string, Package> packages = new Dictionary<string, Package>();

        public ICommonObject GetObjectByKey(string key)
        {
            if (key == Package.RootKey)
                return rootPackage;
            TableInfo table = File.Entities.Find(e => e.ObjectKey == key);
            if (table != null)
                return Entity.Of(this, table);
            XmlElement association = File.Associations.Find(a => a.GetAttribute("ObjectKey") == key);
            if (association != null)
                return new EntityAssociation(this, association);
            DataRow row = FindMetaObject(key);
            return row == null ? null : MetaObject(row);
        }

        /// <summary>The package with this key, one instance a key (the diagram compares them).</summary>
        internal Package GetPackage(string key)
        {
            if (string.IsNullOrEmpty(key) || key == Package.RootKey)
                return rootPackage;
            lock (packages)
            {
                Package package;
                if (!packages.TryGetValue(key, out package))
                {
                    DataRow row = FindMetaObject(key);
                    if (row == null || (string)row["Kind"] != "Package")
                        return null;
                    package = new Package(this, row);
                    packages.Add(key, package);
                }
                return package;
            }
        }

        /// <summary>Every entity: those of the data file (in the root package), then the made ones.</summary>
        internal List<IEntity> GetEntities()
        {
            List<IEntity> result = new List<IEntity>();
            foreach (TableInfo table in File.Entities)
                result.Add(Entity.Of(this, table));
            foreach (DataRow row in SelectMetaObjects("Kind = 'Entity'"))
                result.Add(Entity.FromRow(this, row));
            return result;
        }

        /// <summary>The associations of the data file and the made ones that match.</summary>
        internal IEntityAssociationCollection GetAssociations(Predicate<IEntityAssociation> match)
        {
            List<IEntityAssociation> all = File.Associations.ConvertAll(a => (IEntityAssociation)new EntityAssociation(this, a));
            foreach (DataRow row in SelectMetaObjects("Kind = 'Association'"))
                all.Add(new EntityAssociation(this, row));
            EntityAssociationCollection result = new EntityAssociationCollection();
            foreach (IEntityAssociation association in all.FindAll(match))
                result.Add(association.Key, association);
            return result;
        }

        internal DataRow FindMetaObject(string key)
        {
            DataRow[] rows = SelectMetaObjects("ObjectKey = ?", key);
            return rows.Length == 0 ? null : rows[0];
        }

        internal DataRow[] SelectMetaObjects(string condition, params object[] values)
        {
            using (Database db = Warehouse.Open())
            {
                IDbDataParameter[] parameters = Array.ConvertAll(values, v => db.CreateParameter("p", v));
                DataTable table = (DataTable)db.ExecQuery("select * from MetaObjects where " + condition + " order by rowid",
                    QueryResultTypes.DataTable, parameters);
                DataRow[] rows = new DataRow[table.Rows.Count];
                table.Rows.CopyTo(rows, 0);
                return rows;
            }
        }

        /// <summary>Adds a row to MetaObjects under a new key and returns the key.</summary>
        internal string InsertMetaObject(string kind, string name, string caption, int classType, string packageKey,
            string dataKey, string bridgeKey, string description)
        {
            string key = Guid.NewGuid().ToString();
            using (Database db = Warehouse.Open())
            {
                db.ExecQuery("insert into MetaObjects (ObjectKey, Kind, Name, Caption, ClassType, PackageKey, DataKey, BridgeKey, Description) " +
                    "values (?, ?, ?, ?, ?, ?, ?, ?, ?)", QueryResultTypes.NonQuery,
                    db.CreateParameter("ObjectKey", key), db.CreateParameter("Kind", kind), db.CreateParameter("Name", name),
                    db.CreateParameter("Caption", caption), db.CreateParameter("ClassType", classType),
                    db.CreateParameter("PackageKey", packageKey), db.CreateParameter("DataKey", dataKey),
                    db.CreateParameter("BridgeKey", bridgeKey), db.CreateParameter("Description", description));
            }
            return key;
        }

        private ICommonObject MetaObject(DataRow row)
        {
            switch ((string)row["Kind"])
            {
                case "Package":
                    return GetPackage((string)row["ObjectKey"]);
                case "Entity":
                    return Entity.FromRow(this, row);
                case "Association":
                    return new EntityAssociation(this, row);
                default:
                    return new Document(this, row);
            }
        }
    }
}
