/*
 * Describes one dimension of a measure group: the cube dimension, an intermediate dimension with
 * its granularity attribute ID, the ReferenceToThis columns and the dimension type. Both
 * identifications and the list start non-null.
 */
using System.Collections.Generic;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание измерения группы мер.
    /// </summary>
    public class MeasureGroupDimensionInfo
    {
        public IdentificationInfo CubeDimIdentification { get; set; } = new IdentificationInfo();
        public IdentificationInfo IntermediateDimIdentification { get; set; } = new IdentificationInfo();
        public string IntermediateGranularityAttrID { get; set; }
        public List<ColumnInfo> ReferenceToThis { get; set; } = new List<ColumnInfo>();
        public MeasureGroupDimensionType DimensionType { get; set; }
    }
}
