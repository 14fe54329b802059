/*
 * Describes one cube measure group: its Analysis Services settings plus the measures, measure
 * group dimensions, partitions, annotations and source that belong to it. It holds no logic of its
 * own. GetCubesByTableName walks its Measures and Partitions to decide whether a cube reads a
 * given table.
 */
using System.Collections.Generic;
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание группы мер куба.
    /// </summary>
    public class MeasureGroupInfo
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public string AggregationPrefix { get; set; }
        public string DataAggregation { get; set; }
        public string Description { get; set; }
        public bool IgnoreUnrelatedDimensions { get; set; }
        public ProcessingMode ProcessingMode { get; set; }
        public int ProcessingPriority { get; set; }
        public string StorageLocation { get; set; }
        public StorageMode StorageMode { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// The collections start empty, not null, so Exists and Add work on a fresh object. Source
        /// has no initializer and stays null until it is assigned.
        /// </summary>
        public List<MeasureInfo> Measures { get; set; } = new List<MeasureInfo>();
        public List<MeasureGroupDimensionInfo> MGDimensions { get; set; } = new List<MeasureGroupDimensionInfo>();
        public List<PartitionInfo> Partitions { get; set; } = new List<PartitionInfo>();
        public Dictionary<string, AnnotationInfo> Annotations { get; set; } = new Dictionary<string, AnnotationInfo>();
        public MeasureGroupSourceInfo Source { get; set; }
    }
}
