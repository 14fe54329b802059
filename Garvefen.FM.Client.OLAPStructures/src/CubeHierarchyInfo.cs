/*
 * Reads and writes one cube hierarchy as a hierarchy element with hierarchyid, enabled,
 * optimizedstate and visible attributes, in the same shape CubeAttributeInfo uses for attributes.
 */
using System.Xml;
using System.Xml.XPath;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Иерархия измерения в кубе; в XML - элемент hierarchy.
    /// </summary>
    public class CubeHierarchyInfo
    {
        public string HierarchyID { get; set; }
        public bool Enabled { get; set; }
        public string OptimizedState { get; set; }
        public bool Visible { get; set; }

        public static CubeHierarchyInfo ReadFromXML(XPathNavigator navigator)
        {
            CubeHierarchyInfo info = new CubeHierarchyInfo();
            info.HierarchyID = navigator.GetAttribute("hierarchyid", "");
            // Only the exact lowercase false disables the hierarchy. A missing attribute reads as
            // an empty string and so gives true, which WriteToXML later writes out as true.
            info.Enabled = navigator.GetAttribute("enabled", "") != "false";
            // A missing optimizedstate reads as an empty string, not null.
            info.OptimizedState = navigator.GetAttribute("optimizedstate", "");
            info.Visible = navigator.GetAttribute("visible", "") != "false";
            return info;
        }

        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement("hierarchy");
            writer.WriteAttributeString("hierarchyid", HierarchyID);
            writer.WriteAttributeString("enabled", Enabled ? "true" : "false");
            writer.WriteAttributeString("optimizedstate", OptimizedState);
            writer.WriteAttributeString("visible", Visible ? "true" : "false");
            writer.WriteEndElement();
        }
    }
}
