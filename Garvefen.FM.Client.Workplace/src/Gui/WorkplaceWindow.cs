/*
 * Wraps one tab page together with its tab control so that callers can bring that page to the
 * front through the IWorkplaceWindow interface.
 */
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;

namespace Garvefen.FM.Client.Workplace.Gui
{
    /// <summary>
    /// Вкладка главного окна.
    /// </summary>
    internal class WorkplaceWindow : IWorkplaceWindow
    {
        private readonly TabControl tabs;
        private readonly TabPage page;

        public WorkplaceWindow(TabControl tabs, TabPage page)
        {
            this.tabs = tabs;
            this.page = page;
        }

        public void SelectWindow()
        {
            tabs.SelectedTab = page;
        }
    }
}
