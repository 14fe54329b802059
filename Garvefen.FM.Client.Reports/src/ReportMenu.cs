/*
 * Base for report menus that map toolbar button keys to report commands. Derived menus register
 * commands, and the constructor subscribes to the toolbar's ToolClick. On each click the menu
 * copies its scheme, window and operation object into the command, then runs it when its template
 * check passes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Reports.Common.Commands;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Reports
{
    /// <summary>
    /// Общее для меню отчетов: команды отчетов по ключам кнопок тулбара; нажатие на кнопку
    /// формирует отчет по шаблону.
    /// </summary>
    public abstract class ReportMenu
    {
        public IScheme scheme;
        public IWin32Window window;
        public IOperation operationObj;

        protected readonly ReportMenuParams menuParams;
        private readonly Dictionary<string, CommonReportsCommand> commands = new Dictionary<string, CommonReportsCommand>();

        protected ReportMenu(ReportMenuParams menuParams)
        {
            this.menuParams = menuParams;
            menuParams.tbManager.ToolClick += tbManager_ToolClick;
        }

        /// <summary>Нажатие на кнопку с этим ключом запускает команду.</summary>
        protected void RegisterCommand(string toolKey, CommonReportsCommand command)
        {
            // Dictionary.Add throws ArgumentException if the key is already registered.
            commands.Add(toolKey, command);
        }

        private void tbManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            CommonReportsCommand command;
            // Clicks on buttons with no registered command are ignored.
            if (!commands.TryGetValue(e.Tool.Key, out command))
                return;
            // The context is copied on every click, so values assigned to the public fields after
            // construction still reach the command.
            command.operationObj = operationObj;
            command.scheme = scheme;
            command.window = window;
            if (command.CheckReportTemplate())
                command.Run();
        }
    }
}
