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
    /// Меню отчетов по единым государственным реестрам: кнопка на тулбаре представления на каждый
    /// отчет; нажатие формирует отчет.
    /// </summary>
    public class UFKReportMenu
    {
        public IScheme scheme;
        public IWin32Window window;
        public IOperation operationObj;

        private readonly ReportMenuParams menuParams;
        private readonly Dictionary<string, CommonReportsCommand> commands = new Dictionary<string, CommonReportsCommand>();

        public UFKReportMenu(ReportMenuParams menuParams)
        {
            this.menuParams = menuParams;
            menuParams.tbManager.ToolClick += tbManager_ToolClick;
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
            commands.Add(command.Key, command);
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
