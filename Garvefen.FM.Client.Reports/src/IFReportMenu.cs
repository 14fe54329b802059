using Garvefen.FM.Client.Reports.Commands;
using Garvefen.FM.Client.Reports.Common.Commands;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Reports
{
    /// <summary>
    /// Меню отчетов модуля "Источники финансирования": отчеты по договорам в выпадающем меню
    /// "pmReports" тулбара; нажатие на отчет формирует его по шаблону.
    /// </summary>
    public class IFReportMenu : ReportMenu
    {
        public IFReportMenu(ReportMenuParams menuParams)
            : base(menuParams)
        {
        }

        /// <summary>
        /// Отчеты по договорам: фактическая и просроченная задолженность по кредитам полученным
        /// (кнопки "btnFactDebts" и "btnExpireDebts" менеджера тулбаров).
        /// </summary>
        public void IFMainReportMenuList()
        {
            AddReport("btnFactDebts", new ReportIFFactDebtsCommand());
            AddReport("btnExpireDebts", new ReportIFExpireDebtsCommand());
        }

        private void AddReport(string toolKey, CommonReportsCommand command)
        {
            if (!menuParams.tbManager.Tools.Exists(toolKey))
            {
                ButtonTool tool = new ButtonTool(toolKey);
                tool.SharedProps.Caption = command.Caption;
                menuParams.tbManager.Tools.Add(tool);
            }
            ((PopupMenuTool)menuParams.tbManager.Tools["pmReports"]).Tools.AddTool(toolKey);
            RegisterCommand(toolKey, command);
        }
    }
}
