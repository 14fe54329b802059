/*
 * Opens the active template's document: TemplatesDocumentsHelper writes it from the repository to
 * a local file, and StartDocument launches that file with its associated application; with no
 * active template nothing happens.
 */
using System;
using System.Data;
using Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui;
using Garvefen.FM.Common.Templates;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Commands
{
    /// <summary>
    /// Открыть документ активного шаблона (только для просмотра: изменения на сервер не попадут).
    /// </summary>
    public class OpenTemplateCommand : TemplateCommand
    {
        public OpenTemplateCommand()
            : base("Открыть")
        {
        }

        public override void Run()
        {
            TemplatestUIBase page = ActivePage;
            DataRow template = page.ActiveTemplate;
            if (template == null)
                return;
            // ID, Name and DocumentFileName come from the template's grid row; the returned local
            // path is what gets opened.
            string path = new TemplatesDocumentsHelper(page.Repository).SaveDocument(Convert.ToInt32(template["ID"]),
                Convert.ToString(template["Name"]), Convert.ToString(template["DocumentFileName"]));
            page.StartDocument(path);
        }
    }
}
