/*
 * Adds a template to the active templates page from a file the user picks. The template record is
 * created first to get its ID. The whole file is then read, compressed and stored as that
 * template's document. Finally the grid is reloaded with the new template selected. Cancelling the
 * dialog changes nothing.
 */
using System.IO;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui;
using Garvefen.FM.Common;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Commands
{
    /// <summary>
    /// Добавить в подкаталог шаблон с документом из выбранного файла.
    /// </summary>
    public class AddDocumentTemplateCommand : TemplateCommand
    {
        public AddDocumentTemplateCommand()
            : base("Добавить документ")
        {
        }

        public override void Run()
        {
            TemplatestUIBase page = ActivePage;
            string fileName;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Документ шаблона";
                dialog.Filter = "Все файлы (*.*)|*.*";
                if (dialog.ShowDialog(page.Workplace.WindowHandle) != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
            }
            // For report.docx the template name is "report" and the document file name stays
            // "report.docx".
            int id = page.Repository.AddTemplate(page.TemplateType, page.DefaultDocumentTypes,
                Path.GetFileNameWithoutExtension(fileName), Path.GetFileName(fileName));
            page.Repository.SetDocument(DocumentsHelper.CompressFile(File.ReadAllBytes(fileName)), id);
            page.LoadTemplates(id);
        }
    }
}
