/*
 * Defines the report constructor view, a BaseView with no controls of its own that only sets its
 * control name.
 */
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Gui
{
    /// <summary>
    /// Представление конструктора отчетов.
    /// </summary>
    public class ReportsConstructorView : BaseView
    {
        public ReportsConstructorView()
        {
            this.Name = "ReportsConstructorView";
        }
    }
}
