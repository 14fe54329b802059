/*
 * Defines the reports view, a BaseView filled by a single docked UltraTree, tReports, which other
 * code reaches through the internal field to show report templates.
 */
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Infragistics.Win.UltraWinTree;

namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Gui
{
    /// <summary>
    /// Представление отчетов системы: дерево шаблонов отчетов.
    /// </summary>
    internal class ReportsView : BaseView
    {
        internal UltraTree tReports;

        public ReportsView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.tReports = new UltraTree();
            this.SuspendLayout();
            // 
            // tReports
            // 
            this.tReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tReports.Name = "tReports";
            this.tReports.TabIndex = 0;
            // 
            // ReportsView
            // 
            this.Controls.Add(this.tReports);
            this.Name = "ReportsView";
            this.ResumeLayout(false);
        }
    }
}
