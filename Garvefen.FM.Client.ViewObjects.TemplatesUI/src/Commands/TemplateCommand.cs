using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui;
using Garvefen.FM.Client.Workplace.Gui;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Commands
{
    /// <summary>
    /// Команда подкаталога шаблонов: работает с активной вкладкой (подкаталогом, на тулбаре
    /// которого нажата кнопка).
    /// </summary>
    public abstract class TemplateCommand : AbstractCommand
    {
        protected TemplateCommand(string caption)
        {
            key = GetType().Name;
            this.caption = caption;
        }

        internal static TemplatestUIBase ActivePage
        {
            get { return (TemplatestUIBase)WorkplaceSingleton.Workplace.ActiveContent; }
        }
    }
}
