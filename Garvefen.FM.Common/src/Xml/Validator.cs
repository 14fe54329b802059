using System.Xml;

namespace Garvefen.FM.Common.Xml
{
    /// <summary>
    /// Проверка XML.
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// Разбирает текст XML; неправильный XML дает XmlException.
        /// </summary>
        public static XmlDocument LoadDocument(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);
            return document;
        }
    }
}
