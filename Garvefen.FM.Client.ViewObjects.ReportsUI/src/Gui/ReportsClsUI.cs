/*
 * Base for register views. It adds a "ReportsCls" toolbar that holds the report menu and two
 * toggle commands, which show the change history of the selected record or of the selected detail
 * record. One toolbar-manager ToolClick handler sends clicks to commands through the commands
 * dictionary, setting each command's Owner to the clicked tool before running it. The history
 * comes from the audit: rows are matched by object name and record ID, turned into date, operation
 * and user, and shown in a grid docked below the register grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.Reports;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Client.ViewObjects.ReportsUI.Commands;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Gui
{
    /// <summary>
    /// Основа представлений единых государственных реестров: записи реестра с детализациями,
    /// меню отчетов и история изменений записи и записи детализации (из аудита).
    /// </summary>
    public class ReportsClsUI : BaseClsUI
    {
        /// <summary>
        /// Indexed by KINDOFOPERATION, so only the values 0, 1 and 2 are mapped; for example, 1
        /// becomes "Изменение".
        /// </summary>
        private static readonly string[] operations = { "Добавление", "Изменение", "Удаление" };

        protected UFKReportMenu reportMenu;
        /// <summary>
        /// Keyed by the command's tool key; adding two commands with the same key throws.
        /// </summary>
        private readonly Dictionary<string, AbstractCommand> commands = new Dictionary<string, AbstractCommand>();
        private UltraGridEx ugeHistory;

        public ReportsClsUI(IEntity dataObject, string key)
            : base(dataObject, key)
        {
        }

        /// <summary>
        /// Номер представления среди представлений модуля.
        /// </summary>
        public int Index { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            // Report-menu tools and command buttons share this toolbar and vo.utbToolbarManager.
            UltraToolbar toolbar = vo.utbToolbarManager.Toolbars.AddToolbar("ReportsCls");
            ReportMenuParams menuParams = new ReportMenuParams();
            menuParams.il = clsImageList;
            menuParams.tb = toolbar;
            menuParams.tbManager = vo.utbToolbarManager;
            reportMenu = new UFKReportMenu(menuParams);
            reportMenu.scheme = Workplace.ActiveScheme;
            reportMenu.window = Workplace.WindowHandle;
            reportMenu.operationObj = Workplace.OperationObj;
            AddCommand(toolbar, new ShowHistoryCommand(), "История изменений записи");
            AddCommand(toolbar, new ShowDetailHistoryCommand(), "История изменений записи детализации");
            // The handler gets clicks for every tool on the manager, and the dictionary lookup
            // filters out all but the commands.
            vo.utbToolbarManager.ToolClick += utbToolbarManager_ToolClick;

            ugeHistory = new UltraGridEx();
            ugeHistory.Name = "ugeHistory";
            ugeHistory.Dock = DockStyle.Bottom;
            ugeHistory.Height = 150;
            ugeHistory.IsReadOnly = true;
            ugeHistory.Visible = false;
            vo.Controls.Add(ugeHistory);
            // Moves ugeCls to the front of the z-order so that it docks after the history grid
            // docked at the bottom.
            vo.ugeCls.BringToFront();
        }

        /// <summary>
        /// Показывает (show) или скрывает историю изменений записи row объекта.
        /// </summary>
        public void ShowMasterHistory(DataRow row, bool show)
        {
            ShowHistory(ActiveDataObj.FullDBName, row, show);
        }

        /// <summary>
        /// Показывает (show) или скрывает историю изменений записи row выбранной детализации.
        /// </summary>
        public void ShowDetailHistory(DataRow row, bool show)
        {
            // The detail's database object is the association keyed by the selected detail tab's
            // key.
            ShowHistory(ActiveDataObj.Associated[vo.utcDetails.SelectedTab.Key].RoleData.FullDBName, row, show);
        }

        private void ShowHistory(string objectName, DataRow row, bool show)
        {
            // Hiding only hides the grid; the last history stays bound to it.
            ugeHistory.Visible = show;
            if (!show)
                return;
            DataTable audit = null;
            // The audit is filtered by parameters, not string concatenation: the object's DB name
            // and the row's ID.
            using (IDataOperations auditData = Workplace.ActiveScheme.GetAudit())
                auditData.GetAuditData(ref audit, " where ObjectName = ? and RecordID = ?",
                    new DbParameterDescriptor("ObjectName", objectName), new DbParameterDescriptor("RecordID", row["ID"]));
            DataTable history = new DataTable("History");
            history.Columns.Add("Дата изменения", typeof(string));
            history.Columns.Add("Операция", typeof(string));
            history.Columns.Add("Пользователь", typeof(string));
            // Each audit row becomes one history row; a KINDOFOPERATION outside 0–2 throws from
            // the operations lookup.
            foreach (DataRow change in audit.Rows)
                history.Rows.Add(Convert.ToString(change["CHANGETIME"]), operations[Convert.ToInt32(change["KINDOFOPERATION"])],
                    Convert.ToString(change["USERNAME"]));
            ugeHistory.DataSource = history;
        }

        /// <summary>
        /// Кнопка-переключатель команды на тулбаре реестра.
        /// </summary>
        private void AddCommand(UltraToolbar toolbar, AbstractCommand command, string toolTipText)
        {
            // A state button, so the tool keeps a pressed or released state between clicks.
            StateButtonTool tool = new StateButtonTool(command.Key);
            tool.SharedProps.Caption = command.Caption;
            tool.SharedProps.ToolTipText = toolTipText;
            vo.utbToolbarManager.Tools.Add(tool);
            toolbar.Tools.AddTool(command.Key);
            commands.Add(command.Key, command);
        }

        private void utbToolbarManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            AbstractCommand command;
            if (!commands.TryGetValue(e.Tool.Key, out command))
                return;
            // The clicked tool is passed to the command as Owner before Run.
            command.Owner = e.Tool;
            command.Run();
        }
    }
}
