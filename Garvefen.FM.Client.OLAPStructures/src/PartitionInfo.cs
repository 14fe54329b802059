/*
 * Describes one partition of a measure group: storage, processing, slice, annotations and the
 * source it reads.
 */
using System.Collections.Generic;
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание раздела группы мер.
    /// </summary>
    public class PartitionInfo
    {
        /// <summary>
        /// This partition's identity is kept in this public field, created together with the
        /// object. Source stays null until set, and GetCubesByTableName skips a null Source.
        /// </summary>
        public IdentificationInfo identificationInfo = new IdentificationInfo();

        public string AggregationPrefix { get; set; }
        public string Description { get; set; }
        public ProcessingMode ProcessingMode { get; set; }
        public int ProcessingPriority { get; set; }
        public string Slice { get; set; }
        public string StorageLocation { get; set; }
        public StorageMode StorageMode { get; set; }
        public PartitionSourceInfo Source { get; set; }
        public Dictionary<string, AnnotationInfo> Annotations { get; set; } = new Dictionary<string, AnnotationInfo>();
    }
}
