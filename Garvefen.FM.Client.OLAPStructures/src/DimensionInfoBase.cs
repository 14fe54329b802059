/*
 * Describes a dimension and writes it as a dimension element. The element holds id, name,
 * description and type attributes, then an attributes element with each attribute's name, usage
 * and key columns. A hierarchies element with each hierarchy's levels follows, and the control
 * block from ObjectInfo comes last.
 */
using System.Collections.Generic;
using System.Xml;
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание измерения многомерной базы; в файле .fmdimension - элемент dimension.
    /// </summary>
    public class DimensionInfoBase : ObjectInfo
    {
        public string DimensionType { get; set; }
        public string AllMemberName { get; set; }
        public StorageMode StorageMode { get; set; }
        public AttributeInfo KeyAttribute { get; set; }
        public List<AttributeInfo> Attributes { get; set; } = new List<AttributeInfo>();
        public List<HierarchyInfo> Hierarchies { get; set; } = new List<HierarchyInfo>();

        /// <summary>Измерение на сервере, созданное по описанию.</summary>
        public Dimension Dimension { get; set; }

        /// <summary>
        /// AllMemberName, StorageMode, KeyAttribute and the Dimension reference are not written. An
        /// attribute's name column and a hierarchy's flags are not written either.
        /// </summary>
        public virtual void ToXML(XmlWriter writer)
        {
            writer.WriteStartElement("dimension");
            writer.WriteAttributeString("id", ID);
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("description", Description);
            writer.WriteAttributeString("type", DimensionType);
            writer.WriteStartElement("attributes");
            foreach (AttributeInfo attribute in Attributes)
            {
                writer.WriteStartElement("attribute");
                writer.WriteAttributeString("name", attribute.SafeName);
                // Usage is written as its enum name, for example Key.
                writer.WriteAttributeString("usage", attribute.Usage.ToString());
                // Each key column becomes its own keycolumn child, in list order, so a composite
                // key of two columns writes two elements.
                foreach (ColumnInfo column in attribute.KeyColumns)
                {
                    writer.WriteStartElement("keycolumn");
                    writer.WriteAttributeString("table", column.TableName);
                    writer.WriteAttributeString("column", column.ColumnName);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("hierarchies");
            foreach (HierarchyInfo hierarchy in Hierarchies)
            {
                writer.WriteStartElement("hierarchy");
                writer.WriteAttributeString("id", hierarchy.ID);
                writer.WriteAttributeString("name", hierarchy.Name);
                foreach (LevelInfo level in hierarchy.Levels)
                {
                    writer.WriteStartElement("level");
                    writer.WriteAttributeString("name", level.Name);
                    // Levels are written in list order, each with only its name and source
                    // attribute ID.
                    writer.WriteAttributeString("sourceattributeid", level.SourceAttributeID);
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
