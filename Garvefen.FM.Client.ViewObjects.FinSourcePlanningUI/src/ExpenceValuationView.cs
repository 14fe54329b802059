/*
 * Builds the debt-service expense valuation screen in code. A horizontal split holds the
 * calculation-parameter grid on top and the per-contract results grid below, and a toolbar manager
 * docked within the view holds one toolbar of five tools. Every tool goes through AddTool, which
 * gives it the same caption and tooltip and shows image and text. The fill, results-list and
 * report tools start enabled, while the transfer and save tools start disabled.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Представление оценки расходов на обслуживание долга: тулбар действий (utmActions),
    /// параметры расчета по четырем периодам (ugeCalculationParams) и результаты по договорам
    /// (ugeContracts).
    /// </summary>
    public class ExpenceValuationView : BaseView
    {
        public UltraGridEx ugeCalculationParams;
        public UltraGridEx ugeContracts;
        public UltraToolbarsManager utmActions;

        public ExpenceValuationView()
        {
            ugeCalculationParams = new UltraGridEx { Name = "ugeCalculationParams", Dock = DockStyle.Fill };
            ugeContracts = new UltraGridEx { Name = "ugeContracts", Dock = DockStyle.Fill };
            // A horizontal orientation stacks the panels vertically, so a SplitterDistance of 250
            // gives the parameter grid the top 250 pixels and the contracts grid fills the rest.
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 250 };
            split.Panel1.Controls.Add(ugeCalculationParams);
            split.Panel2.Controls.Add(ugeContracts);
            Controls.Add(split);

            utmActions = new UltraToolbarsManager();
            // Docking within this view places the toolbars inside the view rather than on the host
            // form.
            utmActions.DockWithinContainer = this;
            UltraToolbar toolbar = utmActions.Toolbars.AddToolbar("utbActions");
            // Порядок инструментов задан: картинки получают инструменты 0, 1, 2 и 4.
            AddTool(toolbar, new ButtonTool("FillCreditsData"), "Заполнить данные по кредитам", true);
            AddTool(toolbar, new ButtonTool("TransfertCredits"), "Перенести планируемые кредиты", false);
            AddTool(toolbar, new ButtonTool("SaveData"), "Сохранить результаты расчета", false);
            AddTool(toolbar, new ComboBoxTool("CalculationResults"), "Результаты расчетов", true);
            AddTool(toolbar, new ButtonTool("CreateReport"), "Расходы на обслуживание долга", true);
        }

        /// <summary>
        /// A tool must be registered in the manager's Tools collection before
        /// toolbar.Tools.AddTool(key) can place an instance of it on the toolbar, so the order of
        /// the two calls matters. Caption and tooltip always share the same text.
        /// </summary>
        private void AddTool(UltraToolbar toolbar, ToolBase tool, string caption, bool enabled)
        {
            tool.SharedProps.Caption = caption;
            tool.SharedProps.ToolTipText = caption;
            tool.SharedProps.Enabled = enabled;
            tool.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            utmActions.Tools.Add(tool);
            toolbar.Tools.AddTool(tool.Key);
        }

        public override string Text
        {
            get { return "Оценка расходов на обслуживание долга"; }
        }
    }
}
