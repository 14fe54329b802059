using System;
using System.Linq;
using System.Xml;

namespace Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations
{
    /// <summary>
    /// Проверка данных, заданная в конфигурации: текст ошибки и ключи ассоциаций (таблиц), чьи
    /// записи проверяются.
    /// </summary>
    public abstract class AbstractValidator
    {
        /// <summary>Текст сообщения об ошибке ({0} - ID записи).</summary>
        public string ErrorMessage { get; set; }

        /// <summary>Ключ ассоциации проверяемой детали.</summary>
        public string Association { get; set; }

        /// <summary>Ключ ассоциации второй детали, с которой сравнивается первая.</summary>
        public string SecondAssociation { get; set; }

        /// <summary>
        /// Проверка из элемента конфигурации: класс по имени из атрибута "type", текст ошибки из
        /// "message", ключи ассоциаций из "associationKey" элемента и его родителя.
        /// </summary>
        internal static T Create<T>(XmlNode node) where T : AbstractValidator
        {
            string typeName = Attribute(node, "type");
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new InvalidOperationException("Проверка не найдена: " + typeName);
            T validator = (T)Activator.CreateInstance(type);
            validator.ErrorMessage = Attribute(node, "message");
            string own = Attribute(node, "associationKey");
            string parent = node.ParentNode == null ? null : Attribute(node.ParentNode, "associationKey");
            validator.Association = parent ?? own;
            validator.SecondAssociation = parent == null ? null : own;
            return validator;
        }

        private static string Attribute(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }
    }
}
