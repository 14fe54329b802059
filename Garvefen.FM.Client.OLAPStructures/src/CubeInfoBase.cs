/*
 * Describes a cube and writes it as a cube element. The element holds id, name and description
 * attributes, then a dimensions element filled by each CubeDimensionInfoBase, then a measuregroups
 * element with each group's measures. The control block comes last. ID, Name, Description and
 * ControlBlock come from ObjectInfo.
 */
using System.Collections.Generic;
using System.Xml;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание куба многомерной базы; в файле .fmcube - элемент cube с измерениями и группами мер.
    /// </summary>
    public class CubeInfoBase : ObjectInfo
    {
        /// <summary>
        /// All lists start empty rather than null, so an empty cube still writes empty dimensions
        /// and measuregroups elements.
        /// </summary>
        public List<MeasureGroupInfo> MeasureGroups { get; set; } = new List<MeasureGroupInfo>();
        public List<MeasureGroupInfo> LinkedMeasureGroups { get; set; } = new List<MeasureGroupInfo>();
        public List<CubeDimensionInfoBase> Dimensions { get; set; } = new List<CubeDimensionInfoBase>();
        public List<string> ExcludedDimensions { get; set; } = new List<string>();
        public List<CalculationInfo> Calculations { get; set; } = new List<CalculationInfo>();

        public virtual void ToXML(XmlWriter writer)
        {
            writer.WriteStartElement("cube");
            writer.WriteAttributeString("id", ID);
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("description", Description);
            writer.WriteStartElement("dimensions");
            foreach (CubeDimensionInfoBase dimension in Dimensions)
                dimension.WriteToXML(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("measuregroups");
            foreach (MeasureGroupInfo measureGroup in MeasureGroups)
            {
                writer.WriteStartElement("measuregroup");
                writer.WriteAttributeString("id", measureGroup.ID);
                writer.WriteAttributeString("name", measureGroup.Name);
                foreach (MeasureInfo measure in measureGroup.Measures)
                {
                    writer.WriteStartElement("measure");
                    writer.WriteAttributeString("id", measure.ID);
                    writer.WriteAttributeString("name", measure.Name);
                    writer.WriteAttributeString("table", measure.SourceColumn.TableName);
                    writer.WriteAttributeString("column", measure.SourceColumn.ColumnName);
                    // The aggregate function is written as its enum name through ToString.
                    writer.WriteAttributeString("aggregatefunction", measure.AggregateFunction.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            ControlBlock.ToXMLNode().WriteTo(writer);
            writer.WriteEndElement();
        }
    }
}
