// Stand-in for the AMO object model (Microsoft.AnalysisServices), written for this project: cubes,
// their dimensions, measure groups, measures, partitions and MDX scripts, in memory.
using System;

namespace Microsoft.AnalysisServices
{
    public class CubeCollection : ModelComponentCollection<Cube>
    {
        internal CubeCollection(Database database) : base(database)
        {
        }

        public Cube Add(string name, string id)
        {
            return Add(new Cube(name, id));
        }
    }

    public class Cube : ModelComponent
    {
        private readonly CubeDimensionCollection dimensions;
        private readonly MeasureGroupCollection measureGroups;
        private readonly MdxScriptCollection mdxScripts;

        public Cube(string name, string id)
        {
            Name = name;
            ID = id;
            dimensions = new CubeDimensionCollection(this);
            measureGroups = new MeasureGroupCollection(this);
            mdxScripts = new MdxScriptCollection(this);
        }

        public Binding Source { get; set; }
        public StorageMode StorageMode { get; set; }

        public CubeDimensionCollection Dimensions
        {
            get { return dimensions; }
        }

        public MeasureGroupCollection MeasureGroups
        {
            get { return measureGroups; }
        }

        public MdxScriptCollection MdxScripts
        {
            get { return mdxScripts; }
        }

        /// <summary>The script named "Default"; null when the cube has none.</summary>
        public MdxScript DefaultMdxScript
        {
            get { return mdxScripts.Count == 0 ? null : mdxScripts[0]; }
        }

        internal Database Database
        {
            get { return ParentObject as Database; }
        }

        /// <summary>
        /// Adds a measure group linked to one of another cube, with the source's measures and
        /// dimensions.
        /// </summary>
        public MeasureGroup LinkMeasureGroup(MeasureGroup source, string dataSourceID, string id)
        {
            MeasureGroup linked = measureGroups.Add(source.Name, id);
            linked.Source = new MeasureGroupBinding(dataSourceID, source.Parent.ID, source.ID);
            foreach (Measure measure in source.Measures)
                linked.Measures.Add(measure.Name, measure.ID).Source = measure.Source;
            foreach (MeasureGroupDimension dimension in source.Dimensions)
                linked.Dimensions.Add(dimension.Clone());
            return linked;
        }
    }

    public class CubeDimensionCollection : ModelComponentCollection<CubeDimension>
    {
        internal CubeDimensionCollection(Cube cube) : base(cube)
        {
        }

        public CubeDimension Add(string dimensionID, string name, string id)
        {
            return Add(new CubeDimension { DimensionID = dimensionID, Name = name, ID = id });
        }
    }

    public class CubeDimension : ModelComponent
    {
        private readonly ModelComponentCollection<CubeAttribute> attributes;
        private readonly ModelComponentCollection<CubeHierarchy> hierarchies;

        public CubeDimension()
        {
            attributes = new ModelComponentCollection<CubeAttribute>(this);
            hierarchies = new ModelComponentCollection<CubeHierarchy>(this);
        }

        public string DimensionID { get; set; }
        public string AllMemberAggregationUsage { get; set; }
        public string HierarchyUniqueNameStyle { get; set; }
        public string MemberUniqueNameStyle { get; set; }
        public bool Visible { get; set; }

        /// <summary>The database dimension; its attributes and hierarchies appear in the cube.</summary>
        public Dimension Dimension
        {
            get
            {
                Cube cube = ParentObject as Cube;
                return cube == null || cube.Database == null ? null : cube.Database.Dimensions.Find(DimensionID);
            }
        }

        public ModelComponentCollection<CubeAttribute> Attributes
        {
            get
            {
                SyncWithDimension();
                return attributes;
            }
        }

        public ModelComponentCollection<CubeHierarchy> Hierarchies
        {
            get
            {
                SyncWithDimension();
                return hierarchies;
            }
        }

        /// <summary>Adds the attributes and hierarchies of the database dimension that the cube does not have yet.</summary>
        private void SyncWithDimension()
        {
            Dimension dimension = Dimension;
            if (dimension == null)
                return;
            foreach (DimensionAttribute attribute in dimension.Attributes)
                if (!attributes.Contains(attribute.ID))
                    attributes.Add(new CubeAttribute { ID = attribute.ID, Name = attribute.Name });
            foreach (Hierarchy hierarchy in dimension.Hierarchies)
                if (!hierarchies.Contains(hierarchy.ID))
                    hierarchies.Add(new CubeHierarchy { ID = hierarchy.ID, Name = hierarchy.Name });
        }
    }

    public class CubeAttribute : ModelComponent
    {
        public string AggregationUsage { get; set; }
        public bool AttributeHierarchyEnabled { get; set; }
        public string AttributeHierarchyOptimizedState { get; set; }
        public bool AttributeHierarchyVisible { get; set; }
    }

    public class CubeHierarchy : ModelComponent
    {
        public bool Enabled { get; set; }
        public string OptimizedState { get; set; }
        public bool Visible { get; set; }
    }

    public class MeasureGroupCollection : ModelComponentCollection<MeasureGroup>
    {
        internal MeasureGroupCollection(Cube cube) : base(cube)
        {
        }

        public MeasureGroup Add(string name, string id)
        {
            return Add(new MeasureGroup(name, id));
        }
    }

    public class MeasureGroup : ModelComponent
    {
        private readonly MeasureCollection measures;
        private readonly MeasureGroupDimensionCollection dimensions;
        private readonly PartitionCollection partitions;

        public MeasureGroup(string name, string id)
        {
            Name = name;
            ID = id;
            measures = new MeasureCollection(this);
            dimensions = new MeasureGroupDimensionCollection(this);
            partitions = new PartitionCollection(this);
        }

        public Cube Parent
        {
            get { return ParentObject as Cube; }
        }

        public string AggregationPrefix { get; set; }
        public string DataAggregation { get; set; }
        public bool IgnoreUnrelatedDimensions { get; set; }
        public ProcessingMode ProcessingMode { get; set; }
        public int ProcessingPriority { get; set; }
        public string StorageLocation { get; set; }
        public StorageMode StorageMode { get; set; }
        public string Type { get; set; }
        public MeasureGroupBinding Source { get; set; }

        public MeasureCollection Measures
        {
            get { return measures; }
        }

        public MeasureGroupDimensionCollection Dimensions
        {
            get { return dimensions; }
        }

        public PartitionCollection Partitions
        {
            get { return partitions; }
        }
    }

    public class MeasureCollection : ModelComponentCollection<Measure>
    {
        internal MeasureCollection(MeasureGroup measureGroup) : base(measureGroup)
        {
        }

        public Measure Add(string name, string id)
        {
            return Add(new Measure { Name = name, ID = id });
        }
    }

    public class Measure : ModelComponent
    {
        public AggregationFunction AggregateFunction { get; set; }
        public string FormatString { get; set; }
        public bool Visible { get; set; }
        public DataItem Source { get; set; }
        public MeasureDataType DataType { get; set; }
    }

    public class MeasureGroupDimensionCollection : Collection<MeasureGroupDimension>
    {
        private readonly MeasureGroup measureGroup;

        internal MeasureGroupDimensionCollection(MeasureGroup measureGroup)
        {
            this.measureGroup = measureGroup;
        }

        public MeasureGroupDimension Find(string cubeDimensionID)
        {
            foreach (MeasureGroupDimension dimension in this)
                if (dimension.CubeDimensionID == cubeDimensionID)
                    return dimension;
            return null;
        }

        public new MeasureGroupDimension Add(MeasureGroupDimension dimension)
        {
            dimension.MeasureGroup = measureGroup;
            base.Add(dimension);
            return dimension;
        }
    }

    /// <summary>A cube dimension as a measure group uses it.</summary>
    public abstract class MeasureGroupDimension
    {
        private readonly Collection<MeasureGroupAttribute> attributes = new MeasureGroupAttributeCollection();

        public string CubeDimensionID { get; set; }
        internal MeasureGroup MeasureGroup { get; set; }

        public MeasureGroupAttributeCollection Attributes
        {
            get { return (MeasureGroupAttributeCollection)attributes; }
        }

        public CubeDimension CubeDimension
        {
            get { return MeasureGroup == null || MeasureGroup.Parent == null ? null : MeasureGroup.Parent.Dimensions.Find(CubeDimensionID); }
        }

        public Dimension Dimension
        {
            get { return CubeDimension == null ? null : CubeDimension.Dimension; }
        }

        public MeasureGroupDimension Clone()
        {
            // MemberwiseClone leaves the copy sharing the Attributes collection with the original,
            // unlike AMO's Clone, which returns a full copy; the dimensions that LinkMeasureGroup
            // adds therefore share their attribute lists with the source.
            MeasureGroupDimension copy = (MeasureGroupDimension)MemberwiseClone();
            copy.MeasureGroup = null;
            return copy;
        }
    }

    public class RegularMeasureGroupDimension : MeasureGroupDimension
    {
        public RegularMeasureGroupDimension(string cubeDimensionID)
        {
            CubeDimensionID = cubeDimensionID;
        }
    }

    public class DegenerateMeasureGroupDimension : MeasureGroupDimension
    {
        public DegenerateMeasureGroupDimension(string cubeDimensionID)
        {
            CubeDimensionID = cubeDimensionID;
        }
    }

    public class ReferenceMeasureGroupDimension : MeasureGroupDimension
    {
        public string IntermediateCubeDimensionID { get; set; }
        public string IntermediateGranularityAttributeID { get; set; }
        public ReferenceDimensionMaterialization Materialization { get; set; }
    }

    public class MeasureGroupAttributeCollection : Collection<MeasureGroupAttribute>
    {
        public MeasureGroupAttribute Add(string attributeID)
        {
            MeasureGroupAttribute attribute = new MeasureGroupAttribute(attributeID);
            Add(attribute);
            return attribute;
        }
    }

    public class MeasureGroupAttribute
    {
        private readonly DataItemCollection keyColumns = new DataItemCollection();

        public MeasureGroupAttribute(string attributeID)
        {
            AttributeID = attributeID;
        }

        public string AttributeID { get; private set; }
        public MeasureGroupAttributeType Type { get; set; }

        public DataItemCollection KeyColumns
        {
            get { return keyColumns; }
        }
    }

    public class PartitionCollection : ModelComponentCollection<Partition>
    {
        internal PartitionCollection(MeasureGroup measureGroup) : base(measureGroup)
        {
        }

        public Partition Add(string name, string id)
        {
            return Add(new Partition { Name = name, ID = id });
        }
    }

    public class Partition : ModelComponent
    {
        public string AggregationPrefix { get; set; }
        public ProcessingMode ProcessingMode { get; set; }
        public int ProcessingPriority { get; set; }
        public string Slice { get; set; }
        public string StorageLocation { get; set; }
        public StorageMode StorageMode { get; set; }
        public Binding Source { get; set; }
    }

    public class MdxScriptCollection : ModelComponentCollection<MdxScript>
    {
        internal MdxScriptCollection(Cube cube) : base(cube)
        {
        }
    }

    public class MdxScript : ModelComponent
    {
        private readonly Collection<Command> commands = new Collection<Command>();

        public MdxScript(string name, string id)
        {
            Name = name;
            ID = id;
        }

        public Collection<Command> Commands
        {
            get { return commands; }
        }
    }

    public class Command
    {
        public Command(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}
