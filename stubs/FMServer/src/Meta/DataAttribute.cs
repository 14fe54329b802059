// Part of the stand-in for the FM application server, written for this project.
using System.Collections.Generic;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// An attribute of an entity: a column of its table.
    /// </summary>
    internal class DataAttribute : IDataAttribute
    {
        public DataAttribute(string caption, DataAttributeKindTypes kind, string sqlDefinition)
        {
            Caption = caption;
            Name = caption;
            Kind = kind;
            SQLDefinition = sqlDefinition;
        }

        public string Caption { get; private set; }

        public string Name { get; private set; }

        public DataAttributeKindTypes Kind { get; private set; }

        public string SQLDefinition { get; private set; }
    }

    /// <summary>
    /// The attributes of an entity by name, in column order.
    /// </summary>
    internal class DataAttributeCollection : Dictionary<string, IDataAttribute>, IDataAttributeCollection
    {
    }
}

namespace Garvefen.FM.Server
{
    /// <summary>
    /// Associations by key.
    /// </summary>
    internal class EntityAssociationCollection : Dictionary<string, IEntityAssociation>, IEntityAssociationCollection
    {
    }
}
