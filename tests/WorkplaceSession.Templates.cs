using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.TemplatesUI;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary.TemplatesService;
using Infragistics.Win.UltraWinGrid;

namespace GarvefenFM.Tests
{
    /// <summary>The "Шаблоны" panel: the page of web-document templates and its commands.</summary>
    public sealed partial class WorkplaceSession
    {
        public ITemplatesRepository Templates
        {
            get { return Scheme.TemplatesService.Repository; }
        }

        /// <summary>A template with its document (text), as the templates service keeps it; returns its ID.</summary>
        public int AddTemplate(TemplateTypes type, string name, string fileName, string document)
        {
            int id = Templates.AddTemplate(type, TemplateDocumentTypes.WebDocument, name, fileName);
            Templates.SetDocument(DocumentsHelper.CompressFile(Encoding.UTF8.GetBytes(document)), id);
            return id;
        }

        public string TemplateDocument(int id)
        {
            return Encoding.UTF8.GetString(DocumentsHelper.DecompressFile(Templates.GetDocument(id)));
        }

        /// <summary>Adds the panel, shows it and checks its item: the web-document templates open as a tab.</summary>
        public UltraGridEx OpenWebTemplates()
        {
            TemplatesNavigation navigation = new TemplatesNavigation();
            Workplace.AddNavigation(navigation);
            Workplace.SwitchTo(navigation.Caption);
            ((Button)navigation.Controls.Find("WebDocumentsTemplates", true)[0]).PerformClick();
            Application.DoEvents();
            return TemplatesGrid;
        }

        public UltraGridEx TemplatesGrid
        {
            get { return (UltraGridEx)ActiveView.ViewCtrl.Controls.Find("ugeTemplates", true)[0]; }
        }

        public void SelectTemplate(int id)
        {
            TemplatesGrid.ugData.ActiveRow = TemplatesGrid.ugData.Rows.First(r => Convert.ToInt32(r.Cells["ID"].Value) == id);
        }

        public TemplateFlags FlagsOf(int id)
        {
            return (TemplateFlags)Convert.ToInt32(Query("select Flags from Templates where ID = ?", id).Rows[0][0]);
        }
    }
}
