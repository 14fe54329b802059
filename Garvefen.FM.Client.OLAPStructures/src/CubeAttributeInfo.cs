/*
 * Reads and writes one cube attribute as an attribute element whose XML attributes carry the
 * settings. ReadFromXML and WriteToXML use the same attribute names, so an element written by one
 * reads back to the same values through the other.
 */
using System.Xml;
using System.Xml.XPath;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Атрибут измерения в кубе; в XML - элемент attribute.
    /// </summary>
    public class CubeAttributeInfo
    {
        public string AttributeID { get; set; }
        public string AggregationUsage { get; set; }
        public bool AttributeHierarchyEnabled { get; set; }
        public string AttributeHierarchyOptimizedState { get; set; }
        public bool AttributeHierarchyVisible { get; set; }

        public static CubeAttributeInfo ReadFromXML(XPathNavigator navigator)
        {
            CubeAttributeInfo info = new CubeAttributeInfo();
            info.AttributeID = navigator.GetAttribute("attributeid", "");
            info.AggregationUsage = navigator.GetAttribute("aggregationusage", "");
            // GetAttribute returns an empty string for a missing attribute, so only the exact text
            // false turns the flag off. A missing enabled attribute, or one written as False, both
            // read as true.
            info.AttributeHierarchyEnabled = navigator.GetAttribute("enabled", "") != "false";
            info.AttributeHierarchyOptimizedState = navigator.GetAttribute("optimizedstate", "");
            info.AttributeHierarchyVisible = navigator.GetAttribute("visible", "") != "false";
            return info;
        }

        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement("attribute");
            writer.WriteAttributeString("attributeid", AttributeID);
            writer.WriteAttributeString("aggregationusage", AggregationUsage);
            // Flags are written in lowercase so that ReadFromXML recognises false.
            writer.WriteAttributeString("enabled", AttributeHierarchyEnabled ? "true" : "false");
            writer.WriteAttributeString("optimizedstate", AttributeHierarchyOptimizedState);
            writer.WriteAttributeString("visible", AttributeHierarchyVisible ? "true" : "false");
            writer.WriteEndElement();
        }
    }
}
