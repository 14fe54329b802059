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
        public DataAttribute(string name, DataAttributeKindTypes kind, string sqlDefinition, string caption = null, int position = 0, string lookupObjectName = null)
        {
            Caption = caption ?? name;
            Name = name;
            Kind = kind;
            SQLDefinition = sqlDefinition;
            Position = position;
            LookupObjectName = lookupObjectName ?? string.Empty;
            // The SQLite type name of the column gives the type and its usual size.
            string[] parts = sqlDefinition.Split(' ');
            switch (parts.Length > 1 ? parts[1].ToUpperInvariant() : string.Empty)
            {
                case "INTEGER":
                    Type = DataAttributeTypes.dtInteger;
                    Size = 10;
                    break;
                case "REAL":
                case "DECIMAL":
                    Type = DataAttributeTypes.dtDouble;
                    Size = 17;
                    Scale = 2;
                    break;
                case "BOOLEAN":
                    Type = DataAttributeTypes.dtBoolean;
                    Size = 1;
                    break;
                case "DATE":
                    Type = DataAttributeTypes.dtDate;
                    break;
                case "DATETIME":
                    Type = DataAttributeTypes.dtDateTime;
                    break;
                default:
                    Type = DataAttributeTypes.dtString;
                    Size = 255;
                    break;
            }
        }

        public string Caption { get; private set; }

        public string Name { get; private set; }

        public DataAttributeKindTypes Kind { get; private set; }

        public string SQLDefinition { get; private set; }

        public DataAttributeTypes Type { get; private set; }

        public int Size { get; private set; }

        public int Scale { get; private set; }

        /// <summary>Every column of the data file is shown.</summary>
        public bool Visible
        {
            get { return true; }
        }

        /// <summary>Every column of the data file can be edited.</summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>The index of the column in its table.</summary>
        public int Position { get; private set; }

        /// <summary>The table that the column references, from the associations; empty if none.</summary>
        public string LookupObjectName { get; private set; }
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
