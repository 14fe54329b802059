using System.Xml;

namespace Garvefen.FM.Common.Xml
{
    /// <summary>
    /// Запись атрибутов и дочерних элементов XML.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Задает атрибут узла (создает его, если нет).
        /// </summary>
        public static void SetAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attribute = node.Attributes[name];
            if (attribute == null)
            {
                attribute = node.OwnerDocument.CreateAttribute(name);
                node.Attributes.Append(attribute);
            }
            attribute.Value = value;
        }

        /// <summary>
        /// Добавляет дочерний элемент с текстом value и атрибутами attributes (пары имя, значение).
        /// </summary>
        public static XmlNode AddChildNode(XmlNode parent, string name, string value, string[][] attributes)
        {
            XmlNode node = parent.OwnerDocument.CreateElement(name);
            node.InnerText = value;
            foreach (string[] attribute in attributes)
                SetAttribute(node, attribute[0], attribute[1]);
            parent.AppendChild(node);
            return node;
        }
    }
}
