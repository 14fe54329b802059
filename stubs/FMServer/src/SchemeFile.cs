// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Xml;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The scheme data file Scheme.xml beside FMServer.dll: tables, generators, data kinds,
    /// entities and their associations.
    /// </summary>
    internal class SchemeFile
    {
        private readonly List<XmlElement> systemObjects = new List<XmlElement>();

        public SchemeFile()
        {
            SystemTables = new List<TableInfo>();
            Entities = new List<TableInfo>();
            Generators = new List<Generator>();
            Associations = new List<XmlElement>();
            List<DataKind> kinds = new List<DataKind>();

            string path = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SchemeFile).Assembly.CodeBase).LocalPath), "Scheme.xml");
            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.SelectNodes("/Scheme/SystemTables/Table"))
                SystemTables.Add(new TableInfo(element));
            foreach (XmlElement element in document.SelectNodes("/Scheme/Generators/Generator"))
                Generators.Add(new Generator(element));
            foreach (XmlElement element in document.SelectNodes("/Scheme/SystemObjects/SystemObject"))
                systemObjects.Add(element);
            foreach (XmlElement element in document.SelectNodes("/Scheme/DataKinds/DataKind"))
                kinds.Add(new DataKind(element));
            foreach (XmlElement element in document.SelectNodes("/Scheme/Entities/Entity"))
                Entities.Add(new TableInfo(element));
            foreach (XmlElement element in document.SelectNodes("/Scheme/Associations/Association"))
            {
                TableInfo entity = FindEntity(element.GetAttribute("Entity"));
                if (entity == null || FindEntity(element.GetAttribute("RefEntity")) == null)
                    throw new InvalidDataException(path + ": association " + element.GetAttribute("ObjectKey") + " names an unknown entity.");
                entity.AddReference(element.GetAttribute("Column"), element.GetAttribute("RefEntity"));
                Associations.Add(element);
            }
            DataKinds = kinds.ToArray();
            Directory = Path.GetDirectoryName(path);
            Templates = (XmlElement)document.SelectSingleNode("/Scheme/Templates");
        }

        public List<TableInfo> SystemTables { get; private set; }

        public List<TableInfo> Entities { get; private set; }

        public List<Generator> Generators { get; private set; }

        /// <summary>The Association elements (ObjectKey, Caption, Entity, Column, RefEntity).</summary>
        public List<XmlElement> Associations { get; private set; }

        public IDataKind[] DataKinds { get; private set; }

        /// <summary>The folder of Scheme.xml.</summary>
        public string Directory { get; private set; }

        /// <summary>The system templates, or null.</summary>
        public XmlElement Templates { get; private set; }

        /// <summary>The entity with this table name, or null.</summary>
        public TableInfo FindEntity(string fullDBName)
        {
            return Entities.Find(e => string.Equals(e.Name, fullDBName, StringComparison.OrdinalIgnoreCase));
        }

        public Generator GeneratorFor(string table)
        {
            return Generators.Find(g => string.Equals(g.Table, table, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Creates the missing tables and generators.</summary>
        public void CreateTables(Database db)
        {
            db.BeginTransaction();
            foreach (TableInfo table in SystemTables)
            {
                db.ExecQuery(table.CreateSql(), QueryResultTypes.NonQuery);
                table.InsertRows(db);
            }
            foreach (TableInfo table in Entities)
            {
                db.ExecQuery(table.CreateSql(), QueryResultTypes.NonQuery);
                foreach (XmlElement row in table.FixedRows)
                {
                    List<IDbDataParameter> values = new List<IDbDataParameter>();
                    foreach (XmlAttribute attribute in row.Attributes)
                        values.Add(db.CreateParameter(attribute.Name, attribute.Value));
                    db.ExecQuery(table.InsertFixedRowSql(row), QueryResultTypes.NonQuery, values.ToArray());
                }
            }
            AuditTriggers.Create(db, Entities);
            foreach (Generator generator in Generators)
                db.ExecQuery("insert or ignore into Generators (Name, Value) values (?, 0)",
                    QueryResultTypes.NonQuery, db.CreateParameter("Name", generator.Name));
            foreach (XmlElement element in systemObjects)
                UsersManager.AddSystemObject(db, this, element);
            ReportsTreeService.InsertSystemTemplates(db, Templates, Directory);
            db.Commit();
        }
    }
}
