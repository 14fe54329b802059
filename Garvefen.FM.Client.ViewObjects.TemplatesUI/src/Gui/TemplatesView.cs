/*
 * Defines the templates view: an UltraGridEx created in code, docked to fill the view and exposed
 * through ugeTemplates, so TemplatestUIBase can bind data and hook its events.
 */
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui
{
    /// <summary>
    /// Представление подкаталога шаблонов: грид шаблонов.
    /// </summary>
    internal class TemplatesView : BaseView
    {
        internal UltraGridEx ugeTemplates;

        public TemplatesView()
        {
            ugeTemplates = new UltraGridEx();
            ugeTemplates.Name = "ugeTemplates";
            ugeTemplates.Dock = DockStyle.Fill;
            Controls.Add(ugeTemplates);
        }
    }
}
