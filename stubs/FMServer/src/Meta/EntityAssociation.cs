// Part of the stand-in for the FM application server, written for this project.
using System.Data;
using System.Xml;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// An association: a reference of the scheme data file (from Entity to RefEntity) or one made
    /// in MetaObjects.
    /// </summary>
    internal class EntityAssociation : IEntityAssociation
    {
        private readonly Scheme scheme;
        private readonly string dataKey;
        private readonly string bridgeKey;

        public EntityAssociation(Scheme scheme, XmlElement element)
        {
            this.scheme = scheme;
            Key = element.GetAttribute("ObjectKey");
            Caption = element.GetAttribute("Caption");
            FullName = element.GetAttribute("Entity") + "." + element.GetAttribute("Column");
            FullDBName = element.GetAttribute("Column");
            dataKey = scheme.File.FindEntity(element.GetAttribute("Entity")).ObjectKey;
            bridgeKey = scheme.File.FindEntity(element.GetAttribute("RefEntity")).ObjectKey;
            AssociationClassType = AssociationClassTypes.actLink;
        }

        public EntityAssociation(Scheme scheme, DataRow row)
        {
            this.scheme = scheme;
            Key = (string)row["ObjectKey"];
            Caption = (string)row["Caption"];
            FullName = (string)row["Name"];
            FullDBName = FullName;
            dataKey = (string)row["DataKey"];
            bridgeKey = (string)row["BridgeKey"];
            AssociationClassType = (AssociationClassTypes)(long)row["ClassType"];
        }

        public string Key { get; private set; }

        public string ObjectKey
        {
            get { return Key; }
        }

        public string Caption { get; private set; }

        public string FullName { get; private set; }

        public string FullDBName { get; private set; }

        public string SemanticCaption
        {
            get { return string.Empty; }
        }

        public AssociationClassTypes AssociationClassType { get; private set; }

        /// <summary>The referencing column of RoleData.</summary>
        public IDataAttribute RoleDataAttribute
        {
            get { return new DataAttribute(FullDBName, DataAttributeKindTypes.akDefault, FullDBName); }
        }

        public IEntity RoleData
        {
            get { return (IEntity)scheme.GetObjectByKey(dataKey); }
        }

        public IEntity RoleBridge
        {
            get { return (IEntity)scheme.GetObjectByKey(bridgeKey); }
        }
    }
}
