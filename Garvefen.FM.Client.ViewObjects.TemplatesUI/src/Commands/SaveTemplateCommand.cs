/*
 * Uploads the locally edited document of the active template. Its path must already be recorded in
 * the page's EditedDocuments under the template ID. The file is read, compressed and stored, and
 * the entry is dropped before the grid is reloaded with the same template selected.
 */
using System;
using System.Data;
using System.IO;
using Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui;
using Garvefen.FM.Common;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Commands
{
    /// <summary>
    /// Сохранить на сервере документ активного шаблона, открытый на редактирование; блокировка
    /// шаблона снимается.
    /// </summary>
    public class SaveTemplateCommand : TemplateCommand
    {
        public SaveTemplateCommand()
            : base("Сохранить")
        {
        }

        public override void Run()
        {
            TemplatestUIBase page = ActivePage;
            DataRow template = page.ActiveTemplate;
            if (template == null)
                return;
            int id = Convert.ToInt32(template["ID"]);
            string path;
            // This InvalidOperationException is shown to the user as a warning by the page's
            // tool-click handler instead of escaping it.
            if (!page.EditedDocuments.TryGetValue(id, out path))
                throw new InvalidOperationException(string.Format("Документ шаблона \"{0}\" не открыт на редактирование.", template["Name"]));
            page.Repository.SetDocument(DocumentsHelper.CompressFile(File.ReadAllBytes(path)), id);
            // Reached only after SetDocument returns, so a failed upload keeps the entry and the
            // save can be run again.
            page.EditedDocuments.Remove(id);
            page.LoadTemplates(id);
        }
    }
}
