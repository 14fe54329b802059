// Stand-in for the AMO object model (Microsoft.AnalysisServices), written for this project:
// dimensions, their attributes and hierarchies, in memory.
using System;

namespace Microsoft.AnalysisServices
{
    public class DimensionCollection : ModelComponentCollection<Dimension>
    {
        internal DimensionCollection(Database database) : base(database)
        {
        }
    }

    public class Dimension : ModelComponent
    {
        private readonly DimensionAttributeCollection attributes;
        private readonly HierarchyCollection hierarchies;

        public Dimension(string name, string id)
        {
            Name = name;
            ID = id;
            attributes = new DimensionAttributeCollection(this);
            hierarchies = new HierarchyCollection(this);
        }

        /// <summary>
        /// Type is a string in this stub, while AMO's Dimension.Type is the DimensionType
        /// enumeration.
        /// </summary>
        public string Type { get; set; }
        public string AttributeAllMemberName { get; set; }
        public Binding Source { get; set; }
        public StorageMode StorageMode { get; set; }

        public DimensionAttributeCollection Attributes
        {
            get { return attributes; }
        }

        public HierarchyCollection Hierarchies
        {
            get { return hierarchies; }
        }

        /// <summary>The attribute whose usage is Key.</summary>
        public DimensionAttribute KeyAttribute
        {
            get
            {
                foreach (DimensionAttribute attribute in attributes)
                    if (attribute.Usage == AttributeUsage.Key)
                        return attribute;
                return null;
            }
        }
    }

    public class DimensionAttributeCollection : ModelComponentCollection<DimensionAttribute>
    {
        internal DimensionAttributeCollection(Dimension dimension) : base(dimension)
        {
        }
    }

    public class DimensionAttribute : ModelComponent
    {
        private readonly DataItemCollection keyColumns = new DataItemCollection();
        private readonly AttributeRelationshipCollection attributeRelationships = new AttributeRelationshipCollection();

        public DimensionAttribute(string name)
        {
            Name = name;
            ID = name;
        }

        public DataItemCollection KeyColumns
        {
            get { return keyColumns; }
        }

        public AttributeRelationshipCollection AttributeRelationships
        {
            get { return attributeRelationships; }
        }

        public DataItem NameColumn { get; set; }
        public DataItem CustomRollupColumn { get; set; }
        public string AttributeHierarchyDisplayFolder { get; set; }
        public bool AttributeHierarchyEnabled { get; set; }
        public bool AttributeHierarchyOrdered { get; set; }
        public bool AttributeHierarchyVisible { get; set; }
        public string DefaultMember { get; set; }
        public bool IsAggregatable { get; set; }
        public bool MemberNamesUnique { get; set; }
        /// <summary>
        /// MembersWithData, OrderBy, RootMemberIf and Type are strings in this stub. In AMO they
        /// are the enumerations MembersWithData, OrderBy, RootIfValue and AttributeType.
        /// </summary>
        public string MembersWithData { get; set; }
        public string MembersWithDataCaption { get; set; }
        public string NamingTemplate { get; set; }
        public string OrderBy { get; set; }
        public string OrderByAttributeID { get; set; }
        public string RootMemberIf { get; set; }
        public string Type { get; set; }
        public AttributeUsage Usage { get; set; }
    }

    public class AttributeRelationship
    {
        public AttributeRelationship(string attributeID)
        {
            AttributeID = attributeID;
        }

        public string AttributeID { get; private set; }
        public string Name { get; set; }
    }

    public class AttributeRelationshipCollection : Collection<AttributeRelationship>
    {
    }

    public class HierarchyCollection : ModelComponentCollection<Hierarchy>
    {
        internal HierarchyCollection(Dimension dimension) : base(dimension)
        {
        }
    }

    public class Hierarchy : ModelComponent
    {
        private readonly LevelCollection levels;

        public Hierarchy(string name, string id)
        {
            Name = name;
            ID = id;
            levels = new LevelCollection(this);
        }

        public string AllMemberName { get; set; }
        public bool AllowDuplicateNames { get; set; }
        public bool MemberNamesUnique { get; set; }

        public LevelCollection Levels
        {
            get { return levels; }
        }
    }

    public class LevelCollection : ModelComponentCollection<Level>
    {
        internal LevelCollection(Hierarchy hierarchy) : base(hierarchy)
        {
        }

        public Level Add(string name)
        {
            return Add(new Level { Name = name, ID = name });
        }
    }

    public class Level : ModelComponent
    {
        public DimensionAttribute SourceAttribute { get; set; }
    }
}
