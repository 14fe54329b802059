/*
 * Holds an object's identifier and name and moves them to and from the id and name attributes of
 * the current XML element.
 */
using System.Xml;
using System.Xml.XPath;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Идентификатор и имя объекта; в XML - атрибуты id и name элемента.
    /// </summary>
    public class IdentificationInfo
    {
        public string ID { get; set; }
        public string Name { get; set; }

        public static IdentificationInfo ReadFromXML(XPathNavigator navigator)
        {
            // A missing attribute reads as an empty string, not null.
            return new IdentificationInfo { ID = navigator.GetAttribute("id", ""), Name = navigator.GetAttribute("name", "") };
        }

        public void WriteToXML(XmlWriter writer)
        {
            // Only attributes are written, so the caller must open the element first.
            writer.WriteAttributeString("id", ID);
            writer.WriteAttributeString("name", Name);
        }
    }
}
