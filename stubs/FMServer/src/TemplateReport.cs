// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A report template (or folder) in the reports tree.
    /// </summary>
    internal class TemplateReport : ITemplateReport
    {
        public TemplateReport(string key, string caption, TemplateDocumentTypes documentType)
        {
            Key = key;
            Caption = caption;
            DocumentType = documentType;
        }

        public string Key { get; private set; }

        public string Caption { get; private set; }

        public TemplateDocumentTypes DocumentType { get; private set; }
    }
}
