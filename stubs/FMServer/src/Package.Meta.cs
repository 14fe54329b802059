// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A package of the scheme: the root package (the whole scheme) or one made in MetaObjects.
    /// </summary>
    internal partial class Package
    {
        public const string RootKey = "RootPackage";

        private readonly string key = RootKey;
        private readonly string name = "Корневой пакет";
        private readonly string parentKey;

        public Package(Scheme scheme, DataRow row)
            : this(scheme)
        {
            key = (string)row["ObjectKey"];
            name = (string)row["Name"];
            parentKey = row["PackageKey"] as string;
        }

        public string Key
        {
            get { return key; }
        }

        public string ObjectKey
        {
            get { return key; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Caption
        {
            get { return name; }
        }

        public string FullDBName
        {
            get { return FullName; }
        }

        public string FullName
        {
            get { return parentKey == null ? name : scheme.GetPackage(parentKey).FullName + "::" + name; }
        }

        public string SemanticCaption
        {
            get { return string.Empty; }
        }

        /// <summary>By key or by full name (table name); the root package searches the whole
        /// scheme, another package its own entities.</summary>
        public IEntity FindEntityByName(string name)
        {
            return scheme.GetEntities().Find(e =>
                (key == RootKey || e.ParentPackage == this) &&
                (e.Key == name || string.Equals(e.FullName, name, StringComparison.OrdinalIgnoreCase)));
        }

        public IEntityAssociation FindAssociationByName(string name)
        {
            return scheme.GetObjectByKey(name) as IEntityAssociation;
        }

        public IEntity CreateEntity(ClassTypes classType)
        {
            string prefix = Entity.Prefix(classType);
            int number = scheme.GetEntities().FindAll(e => e.ClassType == classType).Count + 1;
            string entityKey = scheme.InsertMetaObject("Entity", prefix + "_New" + number,
                "Новый объект." + Entity.TypeCaption(classType) + " " + number, (int)classType, key, null, null, null);
            return (IEntity)scheme.GetObjectByKey(entityKey);
        }

        public IPackage CreatePackage()
        {
            int number = scheme.SelectMetaObjects("Kind = 'Package'").Length + 1;
            string packageKey = scheme.InsertMetaObject("Package", "Новый пакет " + number, null, 0, key, null, null, null);
            return scheme.GetPackage(packageKey);
        }

        public IEntityAssociation CreateAssociation(IEntity roleData, IEntity roleBridge, AssociationClassTypes associationClassType)
        {
            if (roleData == null || roleBridge == null)
                throw new ArgumentException("Для ассоциации нужны обе сущности.");
            string associationKey = scheme.InsertMetaObject("Association", roleData.FullName + "_" + roleBridge.FullName,
                roleData.FullCaption + " -> " + roleBridge.FullCaption, (int)associationClassType, key,
                roleData.Key, roleBridge.Key, null);
            return (IEntityAssociation)scheme.GetObjectByKey(associationKey);
        }

        /// <summary>Objects of the scheme data file can't be deleted.</summary>
        public void DeleteObject(string objectKey)
        {
            DataRow row = scheme.FindMetaObject(objectKey);
            if (row == null || (row["PackageKey"] as string ?? RootKey) != key)
                throw new InvalidOperationException("В пакете \"" + name + "\" нет объекта, который можно удалить: " + objectKey);
            using (Database db = scheme.Warehouse.Open())
                db.ExecQuery("delete from MetaObjects where ObjectKey = ? or DataKey = ? or BridgeKey = ?", QueryResultTypes.NonQuery,
                    db.CreateParameter("ObjectKey", objectKey), db.CreateParameter("DataKey", objectKey), db.CreateParameter("BridgeKey", objectKey));
        }

        public IDocument CreateDocument(string name, string description)
        {
            return (IDocument)scheme.GetObjectByKey(
                scheme.InsertMetaObject("Document", name, name, 0, key, null, null, description));
        }
    }
}
