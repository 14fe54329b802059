using System;
using System.Data;
using Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui;
using Garvefen.FM.Common.Templates;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Commands
{
    /// <summary>
    /// Открыть документ активного шаблона на редактирование: шаблон блокируется за пользователем,
    /// документ выгружается в локальный файл; команда "Сохранить" возвращает его на сервер.
    /// </summary>
    public class EditTemplateCommand : TemplateCommand
    {
        public EditTemplateCommand()
            : base("Редактировать")
        {
        }

        public override void Run()
        {
            TemplatestUIBase page = ActivePage;
            DataRow template = page.ActiveTemplate;
            if (template == null)
                return;
            int id = Convert.ToInt32(template["ID"]);
            page.Repository.LockTemplate(id);
            string path = new TemplatesDocumentsHelper(page.Repository).SaveDocument(id,
                Convert.ToString(template["Name"]), Convert.ToString(template["DocumentFileName"]));
            page.EditedDocuments[id] = path;
            page.LoadTemplates(id);
            page.StartDocument(path);
        }
    }
}
