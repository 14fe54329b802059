using System.Collections.Generic;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Reports.Commands;
using Garvefen.FM.Client.Reports.Common.Commands;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Reports
{
    /// <summary>
    /// Меню отчетов модуля "Источники финансирования": отчеты по договорам в выпадающем меню
    /// "pmReports" тулбара; нажатие на отчет формирует его по шаблону.
    /// </summary>
    public class IFReportMenu
    {
        public IScheme scheme;
        public IWin32Window window;
        public IOperation operationObj;

        private readonly ReportMenuParams menuParams;
        private readonly Dictionary<string, CommonReportsCommand> commands = new Dictionary<string, CommonReportsCommand>();

        public IFReportMenu(ReportMenuParams menuParams)
        {
            this.menuParams = menuParams;
            menuParams.tbManager.ToolClick += tbManager_ToolClick;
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
            commands.Add(toolKey, command);
        }

        private void tbManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            CommonReportsCommand command;
            if (!commands.TryGetValue(e.Tool.Key, out command))
                return;
            command.operationObj = operationObj;
            command.scheme = scheme;
            command.window = window;
            if (command.CheckReportTemplate())
                command.Run();
        }
    }
}
