/*
 * Holds the shared behaviour of a templates page. Initialize wires the read-only grid and loads
 * templates of one type from the repository. The first Activate turns the commands registered in
 * CommandList into toolbar buttons, and a button click runs the matching command. Commands work
 * back through the page: they read ActiveTemplate, call Repository, use EditedDocuments and call
 * LoadTemplates to refresh. The grid's DataSource is the DataTable returned by the repository, and
 * ActiveTemplate queries it directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui
{
    /// <summary>
    /// Базовый класс подкаталога шаблонов: грид шаблонов одного типа из репозитория шаблонов и
    /// команды над ними (кнопки тулбара с ключами команд из CommandList).
    /// </summary>
    internal abstract class TemplatestUIBase : BaseViewObj
    {
        /// <summary>
        /// Fixed per subclass; every load asks the repository for templates of this type only.
        /// </summary>
        private readonly TemplateTypes templateType;
        /// <summary>
        /// Keyed by each command's Key, which is also the toolbar tool key, so
        /// ugeTemplates_ToolClick can find the command for a clicked tool.
        /// </summary>
        private readonly Dictionary<string, AbstractCommand> commandList = new Dictionary<string, AbstractCommand>();
        /// <summary>
        /// Maps a template ID to the local path of its document being edited; SaveTemplateCommand
        /// reads and removes entries here.
        /// </summary>
        private readonly Dictionary<int, string> editedDocuments = new Dictionary<int, string>();

        /// <param name="key">Ключ подкаталога, соответствующий типу шаблона</param>
        /// <param name="templateType">Тип шаблона данных</param>
        protected TemplatestUIBase(string key, TemplateTypes templateType)
            : base(key)
        {
            this.templateType = templateType;
        }

        internal TemplateTypes TemplateType
        {
            get { return templateType; }
        }

        /// <summary>
        /// Вид документа шаблонов по умолчанию (для добавляемых документов)
        /// </summary>
        internal abstract TemplateDocumentTypes DefaultDocumentTypes { get; }

        internal TemplatesView ViewObject
        {
            get { return (TemplatesView)fViewCtrl; }
        }

        internal UltraGrid Grid
        {
            get { return ViewObject.ugeTemplates.ugData; }
        }

        /// <summary>
        /// Команды подкаталога по ключам кнопок тулбара; кнопки создаются в Initialize.
        /// </summary>
        internal Dictionary<string, AbstractCommand> CommandList
        {
            get { return commandList; }
        }

        /// <summary>
        /// Локальные файлы документов, открытых на редактирование, по ID шаблона.
        /// </summary>
        internal Dictionary<int, string> EditedDocuments
        {
            get { return editedDocuments; }
        }

        internal ITemplatesRepository Repository
        {
            // Resolved on every access from the workplace's active scheme, so Workplace must be
            // set before any load or command runs.
            get { return Workplace.ActiveScheme.TemplatesService.Repository; }
        }

        protected override void SetViewCtrl()
        {
            fViewCtrl = new TemplatesView();
            fViewCtrl.Text = Caption;
        }

        /// <summary>Инициализация класса</summary>
        public override void Initialize()
        {
            base.Initialize();
            UltraGridEx uge = ViewObject.ugeTemplates;
            uge.IsReadOnly = true;
            uge.OnGetGridColumnsState += OnGetGridColumnsState;
            // A grid refresh reloads the whole list from the repository; no template ID is passed,
            // so the selection is not restored.
            uge.OnRefreshData += delegate { LoadTemplates(); return true; };
            uge.ToolClick += ugeTemplates_ToolClick;
            LoadTemplates();
        }

        /// <summary>
        /// При первой активации создает кнопки команд: наследники регистрируют команды в
        /// CommandList после base.Initialize().
        /// </summary>
        public override void Activate(bool activated)
        {
            base.Activate(activated);
            UltraToolbarsManager manager = ViewObject.ugeTemplates.utmMain;
            foreach (AbstractCommand command in commandList.Values)
            {
                // Activate runs on every tab switch; tools already added are skipped so buttons
                // are not duplicated, while commands registered later still get one.
                if (manager.Tools.Exists(command.Key))
                    continue;
                ButtonTool tool = new ButtonTool(command.Key);
                tool.SharedProps.Caption = command.Caption;
                manager.Tools.Add(tool);
                // Each button goes onto the grid's existing "utbColumns" toolbar next to the
                // grid's own tools.
                manager.Toolbars["utbColumns"].Tools.AddTool(command.Key);
            }
        }

        private void ugeTemplates_ToolClick(object sender, ToolClickEventArgs e)
        {
            AbstractCommand command;
            // Clicks on the grid's own tools have keys outside CommandList and are left to the
            // grid.
            if (!commandList.TryGetValue(e.Tool.Key, out command))
                return;
            try
            {
                command.Run();
            }
            catch (Exception ex)
            {
                // Only these two exception types count as user-level problems and become a warning
                // box; any other exception propagates.
                if (!(ex is InvalidOperationException) && !(ex is ArgumentException))
                    throw;
                MessageBox.Show(Workplace.WindowHandle, ex.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Загружает шаблоны подкаталога и делает активным шаблон templateID (если он есть).
        /// </summary>
        internal void LoadTemplates(int templateID = -1)
        {
            // Replacing the data source drops the previous active row, so the wanted row is found
            // again by ID.
            ViewObject.ugeTemplates.DataSource = Repository.GetTemplatesInfo(templateType);
            // With the default -1, a row is activated only if its ID is -1; ActiveTemplate treats
            // negative IDs as no template.
            foreach (UltraGridRow row in Grid.Rows)
                if (Convert.ToInt32(row.Cells["ID"].Value) == templateID)
                    Grid.ActiveRow = row;
        }

        /// <summary>
        /// Строка активного шаблона или null.
        /// </summary>
        internal DataRow ActiveTemplate
        {
            get
            {
                int id = UltraGridHelper.GetActiveID(Grid);
                DataTable table = (DataTable)ViewObject.ugeTemplates.DataSource;
                // A negative ID from the grid means no active row and yields null; otherwise the
                // row is looked up in the bound DataTable by its ID.
                return id < 0 ? null : table.Select("ID = " + id)[0];
            }
        }

        /// <summary>
        /// Открывает локальный файл документа приложением, связанным с его типом.
        /// </summary>
        internal void StartDocument(string path)
        {
            try
            {
                // The path is handed to the shell, which runs the program registered for the
                // file's extension.
                Process.Start(path);
            }
            catch (Win32Exception ex)
            {
                // The document already sits in the local file, so the message names the path to
                // let the user open it by hand.
                MessageBox.Show(Workplace.WindowHandle, string.Format("Документ сохранен в файл {0}, но открыть его не удалось: {1}", path, ex.Message),
                    Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Обработчик получения состояний столбцов грида
        /// </summary>
        protected virtual GridColumnsStates OnGetGridColumnsState(object sender)
        {
            GridColumnsStates states = new GridColumnsStates();
            // Each pair is a column key and its caption, e.g. key Editor gets the caption
            // "Редактирует".
            string[,] columns =
            {
                { "ID", "ID" }, { "ParentID", "Родитель" }, { "Flags", "Признаки" }, { "Type", "Тип" },
                { "Code", "Код" }, { "Name", "Наименование" }, { "Description", "Описание" },
                { "DocumentType", "Вид документа" }, { "DocumentFileName", "Файл документа" }, { "Editor", "Редактирует" }
            };
            for (int i = 0; i < columns.GetLength(0); i++)
            {
                GridColumnState state = new GridColumnState();
                state.ColumnName = columns[i, 0];
                state.ColumnCaption = columns[i, 1];
                // Of the ten columns only Type, Name, Description and Editor stay visible; the
                // rest are hidden but remain in the data.
                state.IsHiden = Array.IndexOf(new[] { "ID", "ParentID", "Flags", "Code", "DocumentType", "DocumentFileName" }, columns[i, 0]) >= 0;
                states.Add(columns[i, 0], state);
            }
            return states;
        }

        /// <summary>
        /// Щелчок по гриду прячет подсказку признаков.
        /// </summary>
        protected void OnGridMouseClick(object sender, MouseEventArgs e)
        {
            if (ViewObject.ugeTemplates.ToolTip.IsVisible)
                ViewObject.ugeTemplates.ToolTip.Hide();
        }

        /// <summary>
        /// Над ячейкой признаков показывает подсказку с описаниями установленных признаков.
        /// </summary>
        protected void OnMouseEnterGridElement(object sender, UIElementEventArgs e)
        {
            CellUIElement cell = e.Element as CellUIElement;
            // Only Flags cells with a value get a tooltip; DBNull would fail the integer
            // conversion below.
            if (cell == null || cell.Cell.Column.Key != "Flags" || cell.Cell.Value == DBNull.Value)
                return;
            int flags = Convert.ToInt32(cell.Cell.Value);
            List<string> descriptions = new List<string>();
            // Every enum member whose bits overlap the cell value adds its description, e.g. value
            // 3 lists members with value 1 or 2 if those exist.
            foreach (TemplateFlags flag in Enum.GetValues(typeof(TemplateFlags)))
                if (flag != TemplateFlags.None && (flags & (int)flag) != 0)
                    descriptions.Add(EnumHelper.GetEnumItemDescription(typeof(TemplateFlags), flag));
            // A value with no matching flag, such as 0, shows no tooltip.
            if (descriptions.Count == 0)
                return;
            ViewObject.ugeTemplates.ToolTip.ToolTipText = string.Join(Environment.NewLine, descriptions);
            // Offset 6 pixels right and down so the tooltip does not sit under the pointer.
            ViewObject.ugeTemplates.ToolTip.Show(Cursor.Position + new System.Drawing.Size(6, 6));
        }

        protected void OnMouseLeaveGridElement(object sender, UIElementEventArgs e)
        {
            if (ViewObject.ugeTemplates.ToolTip.IsVisible)
                ViewObject.ugeTemplates.ToolTip.Hide();
        }
    }
}
