/*
 * Turns an XMLA batch document into a map of patch objects, one per Create, Alter or Delete
 * command found under the root as:Batch element. The constructor does all the work. For each
 * command it takes the object kind from the ObjectDefinition child, or failing that from the ID
 * elements under as:Object. It then fills a BaseAMOObject subclass with the command name, ID, name
 * and three annotation values, and stores it under the key kind:ID. Dictionary and Analysis then
 * hand out that same map.
 */
using System.Collections.Generic;
using System.Xml;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Разбирает пакет XMLA патча (as:Batch) на объекты многомерной базы: по объекту на каждую
    /// команду Create, Alter и Delete.
    /// </summary>
    public class PatchManager
    {
        private readonly Dictionary<string, BaseAMOObject> dictionary = new Dictionary<string, BaseAMOObject>();

        public PatchManager(XmlDocument doc, XmlNamespaceManager nsmgr)
        {
            // The path is evaluated from the document node, so as:Batch must be the root element
            // and nsmgr must map the as prefix. Commands nested at any depth below the batch are
            // matched, in document order.
            foreach (XmlElement command in doc.SelectNodes("as:Batch//as:Create|as:Batch//as:Alter|as:Batch//as:Delete", nsmgr))
            {
                XmlNode definition = command.SelectSingleNode("as:ObjectDefinition/*", nsmgr);
                // Any command with no ObjectDefinition child takes the DeletedKind path, not only
                // Delete.
                string kind = definition != null ? definition.LocalName : DeletedKind(command, nsmgr);
                // Any definition other than Cube, Dimension or DataSourceView, including Database,
                // becomes an AMODatabase.
                BaseAMOObject amoObject = kind == "Cube" ? new AMOCube()
                    : kind == "Dimension" ? new AMODimension()
                    : kind == "DataSourceView" ? (BaseAMOObject)new AMODSV()
                    : new AMODatabase();
                amoObject.Method = command.LocalName;
                amoObject.ID = definition != null ? Text(definition, "as:ID", nsmgr) : Text(command, "as:Object/as:" + kind + "ID", nsmgr);
                // A command without a definition carries no name, so the name is set to the ID.
                amoObject.Name = definition != null ? Text(definition, "as:Name", nsmgr) : amoObject.ID;
                if (definition != null)
                {
                    amoObject.DsvName = Annotation(definition, "DsvName", nsmgr);
                    amoObject.QueryDefinition = Annotation(definition, "QueryDefinition", nsmgr);
                    amoObject.JoinClause = Annotation(definition, "JoinClause", nsmgr);
                }
                // Assignment rather than Add lets a later command for the same kind and ID replace
                // an earlier one. An Alter and then a Delete of cube X leave only the Delete under
                // Cube:X. A null ID concatenates as empty, giving the key Cube:.
                dictionary[kind + ":" + amoObject.ID] = amoObject;
            }
        }

        /// <summary>Объекты патча по виду и идентификатору.</summary>
        public Dictionary<string, BaseAMOObject> Dictionary
        {
            get { return dictionary; }
        }

        /// <summary>Объекты патча для показа в дереве.</summary>
        public Dictionary<string, BaseAMOObject> Analysis()
        {
            // Returns the same live instance as Dictionary, so changes made through either are
            // seen by both.
            return dictionary;
        }

        /// <summary>
        /// Checks the IDs in this fixed order and returns the first one present, so an Object
        /// holding both a CubeID and a DimensionID counts as a Cube. With none of them present, the
        /// command is treated as Database.
        /// </summary>
        private static string DeletedKind(XmlElement command, XmlNamespaceManager nsmgr)
        {
            foreach (string kind in new[] { "Cube", "Dimension", "DataSourceView" })
                if (command.SelectSingleNode("as:Object/as:" + kind + "ID", nsmgr) != null)
                    return kind;
            return "Database";
        }

        private static string Annotation(XmlNode definition, string name, XmlNamespaceManager nsmgr)
        {
            // Yields the Value of the first annotation whose Name equals the given name, or null
            // when there is none.
            return Text(definition, "as:Annotations/as:Annotation[as:Name='" + name + "']/as:Value", nsmgr);
        }

        private static string Text(XmlNode node, string xpath, XmlNamespaceManager nsmgr)
        {
            XmlNode found = node.SelectSingleNode(xpath, nsmgr);
            // InnerText joins all text below the node; a node that is not found gives null rather
            // than an empty string.
            return found == null ? null : found.InnerText;
        }
    }
}
