using System.Xml;
using Infragistics.Win.UltraWinTree;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Дерево с сохранением узлов в XML.
    /// </summary>
    public class UltraTreeEx : UltraTree
    {
        /// <summary>
        /// Сохраняет дерево в файл: элемент node на каждый узел, с текстом в атрибуте text.
        /// </summary>
        public void SaveAsXml(string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartElement("nodes");
                foreach (UltraTreeNode node in Nodes)
                    WriteNode(writer, node);
                writer.WriteEndElement();
            }
        }

        private static void WriteNode(XmlWriter writer, UltraTreeNode node)
        {
            writer.WriteStartElement("node");
            writer.WriteAttributeString("text", node.Text);
            foreach (UltraTreeNode child in node.Nodes)
                WriteNode(writer, child);
            writer.WriteEndElement();
        }
    }
}
