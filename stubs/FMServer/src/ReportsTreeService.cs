// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using System.IO;
using System.Xml;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The reports tree: the templates of type Report but those of views (InTree="false" in
    /// Scheme.xml), a tree by ParentID. The system templates of
    /// Scheme.xml (section Templates, with their files) are put in the repository at first use.
    /// </summary>
    internal class ReportsTreeService : IReportsTreeService
    {
        private readonly Scheme scheme;

        public ReportsTreeService(Scheme scheme)
        {
            this.scheme = scheme;
        }

        public ITree<ITemplateReport> GetSystemReportsTree()
        {
            Tree<ITemplateReport> tree = new Tree<ITemplateReport>();
            DataTable templates = scheme.TemplatesService.Repository.GetTemplatesInfo(TemplateTypes.Report);
            foreach (XmlElement template in scheme.File.Templates.SelectNodes(".//Template[@InTree='false']"))
                foreach (DataRow row in templates.Select("ID = " + Convert.ToInt32(template.GetAttribute("ID"))))
                    templates.Rows.Remove(row);
            foreach (DataRow row in templates.Rows)
                tree.Nodes.Add(Convert.ToInt32(row["ID"]), new TreeNode<ITemplateReport>(new TemplateReport(Convert.ToString(row["Code"]),
                    Convert.ToString(row["Name"]), (TemplateDocumentTypes)Convert.ToInt32(row["DocumentType"]))));
            foreach (DataRow row in templates.Rows)
            {
                ITreeNode<ITemplateReport> parent;
                // A template whose folder is not a report stays a root.
                if (!row.IsNull("ParentID") && tree.Nodes.TryGetValue(Convert.ToInt32(row["ParentID"]), out parent))
                    ((TreeNode<ITemplateReport>)parent).Add(Convert.ToInt32(row["ID"]), (TreeNode<ITemplateReport>)tree.Nodes[Convert.ToInt32(row["ID"])]);
            }
            return tree;
        }

        /// <summary>
        /// Puts in the templates of the Templates section that the table lacks (by ID).
        /// </summary>
        public static void InsertSystemTemplates(Database db, XmlElement templates, string directory)
        {
            if (templates == null)
                return;
            foreach (XmlElement template in templates.SelectNodes(".//Template"))
            {
                XmlElement parent = (XmlElement)template.ParentNode;
                string file = template.GetAttribute("File");
                db.ExecQuery("insert or ignore into Templates (ID, ParentID, Type, Code, Name, DocumentType, DocumentFileName, Flags, Document) " +
                    "values (?, ?, ?, ?, ?, ?, ?, ?, ?)", QueryResultTypes.NonQuery,
                    db.CreateParameter("ID", Convert.ToInt32(template.GetAttribute("ID"))),
                    db.CreateParameter("ParentID", parent.Name == "Template" ? (object)Convert.ToInt32(parent.GetAttribute("ID")) : null),
                    db.CreateParameter("Type", (int)Enum.Parse(typeof(TemplateTypes), template.GetAttribute("Type"))),
                    db.CreateParameter("Code", template.GetAttribute("Code")),
                    db.CreateParameter("Name", template.GetAttribute("Name")),
                    db.CreateParameter("DocumentType", (int)Enum.Parse(typeof(TemplateDocumentTypes),
                        template.HasAttribute("DocumentType") ? template.GetAttribute("DocumentType") : "Unknown")),
                    db.CreateParameter("DocumentFileName", file.Length == 0 ? null : Path.GetFileName(file)),
                    db.CreateParameter("Flags", (int)(file.Length == 0 ? TemplateFlags.None : TemplateFlags.HasDocument)),
                    db.CreateParameter("Document", file.Length == 0 ? null : DocumentsHelper.CompressFile(File.ReadAllBytes(Path.Combine(directory, file)))));
            }
        }
    }
}
