// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// An entity as a classifier: its generator, and the variant classifiers among the entities.
    /// </summary>
    internal partial class Entity : IClassifier
    {
        private readonly TableInfo table;

        /// <summary>The entity of a table of the data file: a VariantClassifier for Kind="Variant".</summary>
        public static Entity Of(Scheme scheme, TableInfo table)
        {
            return table.Kind == "Variant" ? new VariantClassifier(scheme, table) : new Entity(scheme, table);
        }

        internal Scheme Scheme
        {
            get { return scheme; }
        }

        /// <summary>The table of the data file, or null for an entity made in MetaObjects.</summary>
        internal TableInfo Table
        {
            get { return table; }
        }

        public string OlapName
        {
            get { return FullCaption; }
        }

        public int DeleteData(string whereClause, bool inTransaction, params object[] values)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                if (inTransaction)
                    db.BeginTransaction();
                IDbDataParameter[] parameters = Array.ConvertAll(values ?? new object[0], v => db.CreateParameter("p", v));
                int count = Convert.ToInt32(db.ExecQuery(string.Format("delete from {0} {1}", FullDBName, whereClause), QueryResultTypes.NonQuery, parameters));
                if (inTransaction)
                    db.Commit();
                return count;
            }
        }

        public int GetGeneratorNextValue
        {
            get
            {
                using (Database db = scheme.Warehouse.Open())
                {
                    db.BeginTransaction();
                    int id = NextID(db);
                    db.Commit();
                    return id;
                }
            }
        }

        /// <summary>The entities whose association references this entity's table: rows that reference the record.</summary>
        public DataTable GetDependedData(int rowID)
        {
            DataTable result = new DataTable("DependedData");
            result.Columns.Add("ObjectKey", typeof(string));
            result.Columns.Add("FullDBName", typeof(string));
            result.Columns.Add("Caption", typeof(string));
            result.Columns.Add("RecordsCount", typeof(int));
            using (Database db = scheme.Warehouse.Open())
            {
                foreach (TableInfo data in scheme.File.Entities)
                    foreach (System.Collections.Generic.KeyValuePair<string, string> reference in data.References)
                    {
                        if (!string.Equals(reference.Value, FullName, StringComparison.OrdinalIgnoreCase))
                            continue;
                        int count = Convert.ToInt32(db.ExecQuery(string.Format("select count(*) from {0} where {1} = ?", data.Name, reference.Key),
                            QueryResultTypes.Scalar, db.CreateParameter("ID", rowID)));
                        if (count > 0)
                            result.Rows.Add(data.ObjectKey, data.Name, data.Caption, count);
                    }
            }
            return result;
        }

        /// <summary>The next ID of the table, inside the caller's transaction.</summary>
        internal int NextID(Database db)
        {
            Generator generator = scheme.File.GeneratorFor(FullName);
            if (generator == null)
                throw new InvalidOperationException("Scheme.xml: no generator for " + FullName);
            return generator.Next(db);
        }
    }
}
