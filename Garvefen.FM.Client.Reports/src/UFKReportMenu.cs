using Garvefen.FM.Client.Reports.Commands;
using Garvefen.FM.Client.Reports.Common.Commands;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Reports
{
    /// <summary>
    /// Меню отчетов по единым государственным реестрам: кнопка на тулбаре представления на каждый
    /// отчет; нажатие формирует отчет.
    /// </summary>
    public class UFKReportMenu : ReportMenu
    {
        public UFKReportMenu(ReportMenuParams menuParams)
            : base(menuParams)
        {
        }

        /// <summary>
        /// Отчеты по ЕГРЮЛ.
        /// </summary>
        public void UFKEGRULReportMenuList()
        {
            AddReport(new ReportUFKEGRULCommand());
        }

        /// <summary>
        /// Отчеты по ЕГРИП.
        /// </summary>
        public void UFKEGRIPReportMenuList()
        {
            AddReport(new ReportUFKEGRIPCommand());
        }

        private void AddReport(CommonReportsCommand command)
        {
            ButtonTool tool = new ButtonTool(command.Key);
            tool.SharedProps.Caption = command.Caption;
            menuParams.tbManager.Tools.Add(tool);
            menuParams.tb.Tools.AddTool(command.Key);
            RegisterCommand(command.Key, command);
        }
    }
}
