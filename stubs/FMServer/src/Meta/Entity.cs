// Part of the stand-in for the FM application server, written for this project.
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// An entity of the scheme: a table of the scheme data file (its type from the prefix of its
    /// name, its attributes from its columns) or one made in MetaObjects (attribute ID only).
    /// </summary>
    internal partial class Entity : IEntity
    {
        private readonly Scheme scheme;
        private readonly string packageKey;
        private readonly DataAttributeCollection attributes = new DataAttributeCollection();

        public Entity(Scheme scheme, TableInfo table)
        {
            this.scheme = scheme;
            this.table = table;
            Key = table.ObjectKey;
            FullName = table.Name;
            FullCaption = table.Caption;
            string prefix = FullName.Substring(0, FullName.IndexOf('_') + 1);
            ClassType = prefix == "d_" ? ClassTypes.ctDataClassifier : prefix == "b_" ? ClassTypes.ctCompatibility
                : prefix == "fx_" ? ClassTypes.ctFixed : prefix == "f_" ? ClassTypes.ctFact : ClassTypes.ctTable;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                string column = table.Columns[i];
                DataAttributeKindTypes kind = column == "ID" ? DataAttributeKindTypes.akSys
                    : column == "SourceID" ? DataAttributeKindTypes.akService : DataAttributeKindTypes.akDefault;
                attributes.Add(column, new DataAttribute(column, kind, table.ColumnDefinition(i), table.ColumnCaptions[i], i,
                    table.References.Find(r => r.Key == column).Value));
            }
        }

        public Entity(Scheme scheme, DataRow row)
        {
            this.scheme = scheme;
            Key = (string)row["ObjectKey"];
            FullName = (string)row["Name"];
            FullCaption = (string)row["Caption"];
            ClassType = (ClassTypes)(long)row["ClassType"];
            packageKey = row["PackageKey"] as string;
            attributes.Add("ID", new DataAttribute("ID", DataAttributeKindTypes.akSys, "ID INTEGER PRIMARY KEY"));
        }

        /// <summary>A made entity; a document table is an IDocumentEntity.</summary>
        public static Entity FromRow(Scheme scheme, DataRow row)
        {
            return (ClassTypes)(long)row["ClassType"] == ClassTypes.ctDocumentTable ? new DocumentEntity(scheme, row) : new Entity(scheme, row);
        }

        /// <summary>The table name prefix of the entities of a class type.</summary>
        public static string Prefix(ClassTypes classType)
        {
            switch (classType)
            {
                case ClassTypes.ctDataClassifier: return "d";
                case ClassTypes.ctCompatibility: return "b";
                case ClassTypes.ctFixed: return "fx";
                case ClassTypes.ctFact: return "f";
                default: return "t";
            }
        }

        public static string TypeCaption(ClassTypes classType)
        {
            switch (classType)
            {
                case ClassTypes.ctDataClassifier: return "Классификатор данных";
                case ClassTypes.ctCompatibility: return "Сопоставимый классификатор";
                case ClassTypes.ctFixed: return "Фиксированный классификатор";
                case ClassTypes.ctFact: return "Таблица фактов";
                case ClassTypes.ctDocumentTable: return "Табличный документ";
                default: return "Таблица";
            }
        }

        public string Key { get; private set; }

        public string ObjectKey
        {
            get { return Key; }
        }

        /// <summary>The part of the full caption after the first dot.</summary>
        public string Caption
        {
            get { return FullCaption.Substring(FullCaption.IndexOf('.') + 1); }
        }

        /// <summary>The part of the full caption before the first dot.</summary>
        public string SemanticCaption
        {
            get { return FullCaption.IndexOf('.') < 0 ? string.Empty : FullCaption.Substring(0, FullCaption.IndexOf('.')); }
        }

        public string FullName { get; private set; }

        public string FullCaption { get; private set; }

        public ClassTypes ClassType { get; private set; }

        public IPackage ParentPackage
        {
            get { return scheme.GetPackage(packageKey); }
        }

        public IDataAttributeCollection Attributes
        {
            get { return attributes; }
        }

        public string FullDBName
        {
            get { return FullName; }
        }

        public IDataUpdater GetDataUpdater()
        {
            return GetDataUpdater(null, null);
        }

        public IDataUpdater GetDataUpdater(string selectFilter)
        {
            return GetDataUpdater(selectFilter, null);
        }

        public IDataUpdater GetDataUpdater(string selectFilter, int? maxRecordCountInSelect, params IDbDataParameter[] selectFilterParameters)
        {
            return new DataUpdater(scheme, FullName, selectFilter, maxRecordCountInSelect, selectFilterParameters);
        }

        public IEntityAssociationCollection Associations
        {
            get { return scheme.GetAssociations(a => a.RoleData.Key == Key); }
        }

        public IEntityAssociationCollection Associated
        {
            get { return scheme.GetAssociations(a => a.RoleBridge.Key == Key); }
        }
    }

    /// <summary>
    /// A document table (tabular document) made in MetaObjects.
    /// </summary>
    internal class DocumentEntity : Entity, IDocumentEntity
    {
        public DocumentEntity(Scheme scheme, DataRow row)
            : base(scheme, row)
        {
        }
    }
}
