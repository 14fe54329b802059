using System.Xml;
using Garvefen.FM.Client.OLAPResources;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Управляющий блок объекта: история его версий; на сервере хранится аннотацией controlblock.
    /// </summary>
    public class ControlBlock
    {
        public Versions Versions { get; set; } = new Versions();

        public XmlNode ToXMLNode()
        {
            return Utils.ToXmlNode(delegate(XmlWriter writer)
            {
                writer.WriteStartElement("controlblock");
                Versions.WriteToXML(writer);
                writer.WriteEndElement();
            });
        }
    }
}
