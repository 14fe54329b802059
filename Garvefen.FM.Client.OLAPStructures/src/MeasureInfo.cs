/*
 * Describes one measure: its identity, the source column it aggregates, its aggregation function,
 * format and visibility.
 */
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание меры.
    /// </summary>
    public class MeasureInfo
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public ColumnInfo SourceColumn { get; set; }
        public AggregationFunction AggregateFunction { get; set; }
        public string FormatString { get; set; }
        /// <summary>
        /// A new measure is visible unless this is set.
        /// </summary>
        public bool Visible { get; set; } = true;
    }
}
