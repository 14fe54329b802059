/*
 * Shows the list of data sources in a read-only grid and drives the toolbar actions on it.
 * Initialize wires the grid events and toolbar buttons, then FillDataSet fetches the source table
 * through the data source manager, adds text columns for month and parameter kind, blanks zero
 * years and quarters, and binds the table to the grid. Row activation and the lock button keep the
 * lock button image and the delete button's enabled state in step with the active row's Locked
 * cell. Adding, deleting, new-year transfer and dependent-data lookups run through dialogs, and
 * adding or deleting reloads the whole table afterwards.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.ViewObjects.DataSourcesUI.DataSourceWizard;
using Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties;

namespace Garvefen.FM.Client.ViewObjects.DataSourcesUI
{
    /// <summary>
    /// dsv is set only in SetViewCtrl, so every member that touches the grid depends on SetViewCtrl
    /// having run before it.
    /// </summary>
    internal class DataSourcesUI : BaseViewObj
    {
        /// <summary>
        /// Typed reference to the same object as fViewCtrl, cast once in SetViewCtrl so the grid
        /// and image list can be reached without repeated casts.
        /// </summary>
        private DataSourcesView dsv;
        /// <summary>
        /// Set from the active scheme in Initialize; FillDataSet, lock/unlock and delete all call
        /// through it, so none of them work before Initialize has run.
        /// </summary>
        private IDataSourceManager dsManager;

        /// <summary>
        /// Read by position in ugeSources_OnGetGridColumnsState: 0 is ID, 1 supplier, 2 data code,
        /// 3 data name, 4 parameter kind text, 5 budget name, 6 year, 7 month text, 8 variant, 9
        /// quarter. Reordering the array moves captions onto other columns; Territory gets its
        /// caption directly in that method.
        /// </summary>
        private readonly string[] ColumnsCaptions =
                                                 {
                                                     "ID источника", "Поставщик информации",
                                                     "Вид поступившей информации", "Наименование информации",
                                                     "Тип параметров", "Наименование бюджета",
                                                     "Год", "Месяц", "Вариант", "Квартал"
                                                 };

        /// <summary>
        /// Only the caption is set here; the grid, manager and toolbar are prepared later in
        /// SetViewCtrl and Initialize.
        /// </summary>
        public DataSourcesUI(string key): base(key)
        {
            Caption = "Источники данных";
        }

        /// <summary>
        /// Builds an icon from the 16-pixel bitmap resource through a GDI icon handle, and a new
        /// handle is created on every read.
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get { return System.Drawing.Icon.FromHandle(Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties.Resources.pump_DataSources_16.GetHicon()); }
        }


        public override System.Drawing.Image TypeImage16
        {
            get { return Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties.Resources.pump_DataSources_16; }
        }



        public override System.Drawing.Image TypeImage24
        {
            get { return Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties.Resources.pump_DataSources_24; }
        }

        /// <summary>
        /// Both fViewCtrl and dsv end up pointing to this one DataSourcesView.
        /// </summary>
        protected override void SetViewCtrl()
        {
            fViewCtrl = new DataSourcesView();
            dsv = (DataSourcesView)fViewCtrl;
        }

        /// <summary>
        /// Перевод типов параметров источника из кодов, сохраняемых в базу, в человеческие названия
        /// </summary>
        /// <param name="dspt">Тип параметров</param>
        /// <returns>Название типа параметров</returns>
        private static string DataSourcesParametersTypesToString(ParamKindTypes dspt)
        {
            // Each listed ParamKindTypes member maps to its display text. SetParamsKind casts a
            // raw database integer to this enum without a range check, so a code matching no
            // listed member falls through to the default "unknown type" text.
            switch (dspt)
            {
                case ParamKindTypes._FO_YEAR_:
                    return @"Финансовый орган, год";
                case ParamKindTypes._YEAR_:
                    return @"Год";
                case ParamKindTypes._YEAR_MONTH_:
                    return @"Год, месяц";
                case ParamKindTypes._YEAR_MONTH_VARIANT:
                    return @"Год, месяц, вариант";
                case ParamKindTypes._YEAR_VARIANT_:
                    return @"Год, вариант";
                case ParamKindTypes._YEAR_QUARTER_:
                    return @"Год, квартал";
                case ParamKindTypes._YEAR_QUARTER_MONTH:
                    return @"Год, квартал, месяц";
                case ParamKindTypes._YEAR_TERRITORY_:
                    return @"Год, территория";
                case ParamKindTypes._NONE_:
                    return @"Без параметров";
                case ParamKindTypes._VARIANT_:
                    return @"Вариант";
                case ParamKindTypes._YEAR_VARIANT_MONTH_TERRITORY_:
                    return @"Год, вариант, месяц, территория";
                default:
                    return @"Неизвестный тип";
            }
        }

        /// <summary>
        /// Преобразует целое значение (номер месяца) в строку, так как месяц в справочнике хранится как строковое значение
        /// </summary>
        /// <param name="month">Номер месяца</param>
        /// <returns>Название месяца</returns>
        private static string MonthNumberToString(int month)
        {
            // Only 1 through 12 have names: for example, 3 gives the name of March, while 0 or 13
            // reach the default and return null, which leaves MonthStr empty in the grid.
            switch (month)
            {
                case 1:
                    return @"Январь";
                case 2:
                    return @"Февраль";
                case 3:
                    return @"Март";
                case 4:
                    return @"Апрель";
                case 5:
                    return @"Май";
                case 6:
                    return @"Июнь";
                case 7:
                    return @"Июль";
                case 8:
                    return @"Август";
                case 9:
                    return @"Сентябрь";
                case 10:
                    return @"Октябрь";
                case 11:
                    return @"Ноябрь";
                case 12:
                    return @"Декабрь";
                default:
                    return null;
            }            
        }

        /// <summary>
        /// Получение информации об источниках данных (из DataSources)
        /// </summary>
        /// <returns></returns>
        private DataTable GetDataSourcesInfo()
        {
            // Runs the query directly on the scheme's warehouse database. The finally block
            // disposes the database object even when ExecQuery throws, and the exception still
            // propagates to the caller.
            IDatabase db = null;
            DataTable result = null;
            try
            {
                db =this.Workplace.ActiveScheme.SchemeDWH.DB;
                result =
                    (DataTable)
                    db.ExecQuery(
                        @"select ID, SupplierCode, DataCode, DataName, KindsOfParams, Name, Year, Month, Variant, Quarter, Territory from DataSources order by ID",
                        QueryResultTypes.DataTable);
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Дополняет таблицу данными о месяцах, на основе ее номера
        /// </summary>
        /// <param name="table">Таблица для дополнения</param>
        private void SetMonth(DataTable table)
        {
            // Requires the MonthStr column to exist already. Rows with a null Month keep a null
            // MonthStr, and values outside 1 to 12 also end up null through MonthNumberToString.
            for (int i = 0; i <= table.Rows.Count - 1; ++i)
            {
                DataRow row = table.Rows[i];
                if (row["Month"]!=DBNull.Value)
                {
                    row["MonthStr"] = MonthNumberToString(Convert.ToInt32(row["Month"]));
                }
            }
        }

        /// <summary>
        /// Дополняет таблицу с источниками данных информацией о типе параметров источника, на основе кода, хранящегося в source.kindsofparams
        /// </summary>
        /// <param name="table"></param>
        private void SetParamsKind(DataTable table)
        {
            for (int i = 0; i <= table.Rows.Count - 1; ++i)
            {
                DataRow row = table.Rows[i];
                // Convert.ToInt32 throws on DBNull, so each row is expected to carry a
                // KindsOfParams code. The integer is cast to the enum as is, and unknown codes
                // show the default text.
                int paramsKind = Convert.ToInt32(row["KindsOfParams"]);
                row["KindsOfParamsStr"] = DataSourcesParametersTypesToString((ParamKindTypes)paramsKind);
            }
        }

        /// <summary>
        /// Запрашивает с сервера список источников данных, производит оформление грида и переносит таблицу в грид
        /// </summary>
        private void FillDataSet()
        {
            // StartOperation and StopOperation bracket only the server request, so the wait
            // indicator shows only while the table is being fetched.
            Workplace.OperationObj.Text = "Запрос данных";
            Workplace.OperationObj.StartOperation();
            DataTable table = dsManager.GetDataSourcesInfo();
            Workplace.OperationObj.StopOperation();

            // Отображаемый месяц
            table.Columns.Add("MonthStr", typeof (string));
            // Отображаемый тип параметров
            table.Columns.Add("KindsOfParamsStr", typeof (string));
            // The two display columns must be added before SetMonth and SetParamsKind write into
            // them, and all values are filled before the table is bound so the grid receives
            // finished rows.
            SetMonth(table);
            SetParamsKind(table);
            // A stored 0 in Quarter or Year is replaced with DBNull so the cell shows empty. For
            // example, Year 0 becomes blank and any nonzero year stays unchanged; null values are
            // skipped before Convert.ToInt32 is called.
            for (int i = 0; i <= table.Rows.Count - 1; ++i)
            {
                DataRow row = table.Rows[i];
                if (row["Quarter"] != DBNull.Value && Convert.ToInt32(row["Quarter"]) == 0)
                    row["Quarter"] = DBNull.Value;

                if (row["Year"] != DBNull.Value && Convert.ToInt32(row["Year"]) == 0)
                    row["Year"] = DBNull.Value;
            }
            // Each reload binds a fresh table, replacing whatever the grid showed before.
            dsv.ugeSources.DataSource = table;

            // The permission checks run after every reload, so the add and delete buttons return
            // to the user's rights, undoing any delete disabling left by SetLockButtonState for a
            // locked row.
            CheckDeleteSourcePermission();

            CheckAddSourcePermission();
        }

        public override void Initialize()
        {
            // The base call comes first; the rest of this method assumes dsv and Workplace are
            // already available.
            base.Initialize();

            // Перевод интерфейса грида источников данных на русский язык
            InfragisticsRusification.LocalizeAll();

            dsv.ugeSources.SaveLoadFileName = "Источники данных";
            dsv.ugeSources.IsReadOnly = true;
            // dsManager has to be assigned before the FillDataSet call at the end of this method.
            dsManager = Workplace.ActiveScheme.DataSourceManager;
            // The handlers are attached before the first fill, so layout setup, row styling and
            // the column-state callback apply to the initial data as well.
            dsv.ugeSources.OnGridInitializeLayout += ugeSources_OnGridInitializeLayout;
            dsv.ugeSources.OnInitializeRow += ugeSources_OnInitializeRow;
            dsv.ugeSources.ToolClick += ugeSources_ToolClick;
            dsv.ugeSources.OnAfterRowActivate += ugeSources_OnAfterRowActivate;
            dsv.ugeSources.OnRefreshData += ugeSources_OnRefreshData;
            dsv.ugeSources.OnGetGridColumnsState += ugeSources_OnGetGridColumnsState;
            dsv.ugeSources.IsReadOnly = true;
            // Turns off the grid's row-state indicator, which is also switched off again before a
            // lock change in ugeSources_ToolClick.
            dsv.ugeSources.StateRowEnable = false;

            Workplace.ViewObjectCaption = "Все источники данных";

            dsv.ugeSources.SaveMenuVisible = false;
            dsv.ugeSources.LoadMenuVisible = false;
            // Deletion is routed to DeleteTool_onDeleteDataSource, which checks dependent data
            // before removing anything.
            dsv.ugeSources.OnDeleteDataSource += DeleteTool_onDeleteDataSource;

            // UpdateToolBar must run before FillDataSet, because the permission checks in
            // FillDataSet look up btnAddSource by key, and that tool may only exist after
            // UpdateToolBar adds it.
            UpdateToolBar();

            FillDataSet();
        }

        /// <summary>
        /// Проверяет возможность удаления источника данных и устанавливает соответствующие параметры в ультратулбаре
        /// </summary>
        private void CheckDeleteSourcePermission()
        {
            // DeleteSelectedRows is a tool on the grid's own toolbar. Its enabled state is taken
            // directly from the permission check for the code passed here.
            IUsersManager um = Workplace.ActiveScheme.UsersManager;
            dsv.ugeSources._utmMain.Tools["DeleteSelectedRows"].SharedProps.Enabled = um.CheckPermissionForDataSources(12002);
            dsv.ugeSources._utmMain.Tools["DeleteSelectedRows"].SharedProps.ToolTipText = "Удалить источник данных";
        }

        /// <summary>
        /// Проверяет возможность добавления источника данных и устанавливает соответствующие параметры в ультратулбаре
        /// </summary>
        private void CheckAddSourcePermission()
        {
            IUsersManager um = Workplace.ActiveScheme.UsersManager;
            // Enables the add button from a separate permission code; the tooltip is rewritten on
            // each call.
            dsv.ugeSources._utmMain.Tools["btnAddSource"].SharedProps.Enabled = um.CheckPermissionForDataSources(12001);
            dsv.ugeSources._utmMain.Tools["btnAddSource"].SharedProps.ToolTipText = "Добавить источник данных";
        }

        private void ugeSources_OnAfterRowActivate(object sender, EventArgs e)
        {
            // Reads the Locked cell of the newly active row so that the lock button image and the
            // delete button match that row.
            if (dsv.ugeSources._ugData.ActiveRow.Cells != null)
            {
                SetLockButtonState(Convert.ToBoolean(dsv.ugeSources._ugData.ActiveRow.Cells["Locked"].Value));
            }
        }

        /// <summary>
        /// Обновляет тулбары DataSourcesView
        /// </summary>
        private void UpdateToolBar()
        {
            // Кнопка блокировки доступа к источнику данных
            ButtonTool bt = null;
            // The lock, add and new-year tools are created only when their key is not yet
            // registered; otherwise the existing tool is fetched, so those three are not
            // duplicated on repeated calls.
            if (!dsv.ugeSources.utmMain.Tools.Exists("btnLockUnlockSource"))
            {
                bt = new ButtonTool("btnLockUnlockSource");
                bt.SharedProps.ToolTipText = @"Открыть источник для изменений";
                // The initial image and tooltip show the "open" action, which is what
                // SetLockButtonState shows for a locked source, until a row is activated.
                bt.SharedProps.AppearancesSmall.Appearance.Image = dsv.ilImages.Images[0];
                dsv.ugeSources.utmMain.Tools.Add(bt);
                dsv.ugeSources.utmMain.Toolbars["utbColumns"].Tools.AddTool("btnLockUnlockSource");
            }
            else
            {
                bt = (ButtonTool) dsv.ugeSources.utmMain.Tools["btnLockUnlockSource"];
            }

            // Кнопка для отображения вызова метода получения информации для зависимых данных 
            var btShowDependedData = new ButtonTool("ShowDependedData");
            var appearance = new Infragistics.Win.Appearance();
            btShowDependedData.SharedProps.AppearancesSmall.Appearance = appearance;
            appearance.Image = Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties.Resources.GetDependedData;
            btShowDependedData.SharedProps.Caption = "Показать наличие зависимых данных";
            btShowDependedData.SharedProps.Visible = true;
            dsv.ugeSources._utmMain.Tools.Add(btShowDependedData);
            dsv.ugeSources._utmMain.Toolbars["utbColumns"].Tools.AddTool("ShowDependedData");

            // Кнопка добавления источника данных
            ButtonTool btnAddSource = null;
            if (!dsv.ugeSources.utmMain.Tools.Exists("btnAddSource"))
            {
                btnAddSource = new ButtonTool("btnAddSource");
                btnAddSource.SharedProps.ToolTipText = @"Добавить источник данных";
                btnAddSource.SharedProps.AppearancesSmall.Appearance.Image = Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties.Resources.AddSource;
                dsv.ugeSources.utmMain.Tools.Add(btnAddSource);
                // Inserted at index 7 of utbMain rather than appended, so it sits at a fixed spot
                // among the grid's standard tools.
                dsv.ugeSources.utmMain.Toolbars["utbMain"].Tools.Insert(7, btnAddSource);
            }
            else
            {
                btnAddSource = (ButtonTool) dsv.ugeSources.utmMain.Tools["btnAddSource"];
            }

            // Кнопка перехода на новый год
            ButtonTool btTFY = null;
            // The new-year tool is appended to the utbColumns toolbar next to the lock and
            // dependent-data tools.
            if (!dsv.ugeSources._utmMain.Tools.Exists("btnNewYear"))
            {
                btTFY = new ButtonTool("btnNewYear");
                btTFY.SharedProps.ToolTipText = @"Перевести базу на новый год";
                btTFY.SharedProps.AppearancesSmall.Appearance.Image = Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties.Resources.databases_arrow;
                dsv.ugeSources._utmMain.Tools.Add(btTFY);
                dsv.ugeSources._utmMain.Toolbars["utbColumns"].Tools.AddTool("btnNewYear");
            }
            else
            {
                btTFY = (ButtonTool)dsv.ugeSources.utmMain.Tools["btnAddSource"];
            }
        }

        private void ugeSources_ToolClick(object sender, ToolClickEventArgs e)
        {
            // The active row and its ID are both read before the switch; sourceID comes from
            // UltraGridHelper and is the key used with dsManager.DataSources and
            // GetDataSourceName.
            var row = dsv.ugeSources.ugData.ActiveRow;
            int sourceID = UltraGridHelper.GetActiveID(dsv.ugeSources.ugData);
            switch (e.Tool.Key)
            {
                case "ShowDependedData":
                    {
                        // GetDependedData itself warns and returns null when no row is active, so
                        // the check that follows only stops the dependent-data form from opening.
                        DataTable dependedData = GetDependedData(row, sourceID);
                        if (row == null)
                            break;
                        FrmSourcesDependedData.ShowDependedData(dependedData, sourceID, (Form)Workplace, 
                            DependedDataSearchType.User);
                        break;
                    }
                case "btnLockUnlockSource":
                    {
                        // Without an active row, the lock toggle shows a warning and leaves
                        // without touching the grid or the server.
                        if (row == null)
                        {
                            MessageBox.Show(@"Не выбран источник. Выберите источник и повторите операцию.",
                                            @"Предупреждение", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                        else
                        {
                            dsv.ugeSources.StateRowEnable = false;
                            // The current Locked cell decides the direction: a locked source is
                            // offered for opening and an open one for closing, and each change
                            // happens only after a Yes answer.
                            bool locked = Convert.ToBoolean(row.Cells["Locked"].Value);
                            if (locked)
                            {
                                if (MessageBox.Show(string.Format(@"Открыть источник {0} для изменений?", dsManager.GetDataSourceName(sourceID)), @"Источники", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // The server-side state changes first. The cell image, tooltip
                                    // and value are then updated locally to match, without
                                    // reloading the table.
                                    dsManager.DataSources[sourceID].UnlockDataSource();
                                    row.Cells["Locked"].Appearance.ImageBackground = dsv.ilImages.Images[0];
                                    row.Cells["Locked"].ToolTipText = @"Источник открыт для изменений";
                                    SetLockValue(row, false);
                                }
                            }
                            else
                            {
                                if (MessageBox.Show(string.Format(@"Закрыть источник {0} от изменений?", dsManager.GetDataSourceName(sourceID)), @"Источники", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    dsManager.DataSources[sourceID].LockDataSource();
                                    row.Cells["Locked"].Appearance.ImageBackground = dsv.ilImages.Images[1];
                                    row.Cells["Locked"].ToolTipText = @"Источник закрыт от изменений";
                                    SetLockValue(row, true);
                                }
                            }
                            // Runs whether or not the user confirmed, refreshing the button from
                            // the cell value, which changed only on Yes.
                            SetLockButtonState(Convert.ToBoolean(row.Cells["Locked"].Value));
                        }
                        break;
                    }
                case "btnAddSource":
                    {
                        var frmWizardForm = new DataSourceWizardForm();
                        // The list is reloaded only when the wizard closes with OK; any other
                        // result leaves the grid as it was.
                        if (frmWizardForm.ShowDialog(this.Workplace) == DialogResult.OK)
                            FillDataSet();
                        break;
                    }
                case "btnNewYear":
                    {
                        // The transfer form receives the active scheme before being shown modally,
                        // and nothing is reloaded afterwards.
                        var frm = new TransferDBToNewYearForm();
                        frm.Scheme = this.Workplace.ActiveScheme;
                        frm.ShowDialog();
                        break;
                    }
            }
            
        }              

        /// <summary>
        /// Deletion passes three gates: an active row, an OK from the dependent-data form, and the
        /// server removal. The dependent-data table shown to the user is the same table passed to
        /// RemoveWithData.
        /// </summary>
        private void DeleteTool_onDeleteDataSource(object sender)
        {
            var row = dsv.ugeSources.ugData.ActiveRow;
            int sourceID = UltraGridHelper.GetActiveID(dsv.ugeSources.ugData);
            DataTable dependedData = GetDependedData(row, sourceID);
            if (row == null)
                return;
            if (FrmSourcesDependedData.ShowDependedData(dependedData, sourceID, (Form)Workplace, DependedDataSearchType.DeleteSource) == DialogResult.OK)
            {
                DataTable errors = null;
                Workplace.OperationObj.Text = @"Удаление источника...";
                Workplace.OperationObj.StartOperation();
                // FillDataSet runs inside the try after RemoveWithData returns, including when it
                // returns an error table, and the finally block always stops the wait indicator.
                try
                {
                    errors = dsManager.DataSources[sourceID].RemoveWithData(dependedData);
                    FillDataSet();
                }
                finally
                {
                    Workplace.OperationObj.StopOperation();
                }
                // A non-null table from RemoveWithData is treated as a failed removal: the message
                // is shown first, then the returned rows are shown in their own form.
                if (errors != null)
                {
                    MessageBox.Show(@"Не удалось удалить источник, так как при удалении зависимых данных " + "\n" +
                                    @"были обнаружены ссылки на заблокированные варианты и дочерние записи по другим источникам.",
                                    @"Информация", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    FrmSourceDeleteError.ShowErrorData(errors, sourceID, (Form)Workplace);
                }
            }
        }

        /// <summary>
        /// Возвращает список зависимых данных
        /// </summary>
        /// <param name="row">Строка грида источников</param>
        /// <param name="sourceID">Код источника</param>
        /// <returns></returns>
        private DataTable GetDependedData(UltraGridRow row, int sourceID)
        {
            // A null row means nothing is selected, so the method warns and returns null without
            // contacting the server. Callers still check row themselves to decide whether to go
            // on.
            if (row == null)
            {
                MessageBox.Show(@"Не выбран источник. Выберите источник и повторите операцию.",
                                @"Предупреждение", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                return null;
            }
            Workplace.OperationObj.Text = @"Поиск зависимых данных...";
            Workplace.OperationObj.StartOperation();
            try
            {
                // The lookup is bracketed by the wait indicator, and the finally block stops it
                // even if the server call throws.
                return Workplace.ActiveScheme.RootPackage.GetSourcesDependedData(Convert.ToInt32(sourceID));
            }
            finally
            {
                Workplace.OperationObj.StopOperation();
            }
        }

        /// <summary>
        /// Меняет на время значение столюца Locked строки source
        /// </summary>
        /// <param name="row">Строка, в которой требуется изменить значение поля</param>
        /// <param name="locked">Новое значение поля</param>
        private void SetLockValue(UltraGridRow row, bool locked)
        {
            // All grid events are turned off while the cell value is written, so the change does
            // not set off the grid's own handlers; they are turned back on right after.
            dsv.ugeSources.ugData.EventManager.SetEnabled(EventGroups.AllEvents, false);
            row.Cells["Locked"].Value = locked;
            dsv.ugeSources.ugData.EventManager.SetEnabled(EventGroups.AllEvents, true);
        }

        private void ugeSources_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Rows flagged Deleted are hidden and skip the lock styling; they stay in the bound
            // table and only their display is suppressed.
            UltraGridCell delCell = e.Row.Cells["Deleted"];
            if (Convert.ToBoolean(delCell.Value))
            {
                e.Row.Hidden = true;
                return;
            }
            UltraGridCell cell = e.Row.Cells["Locked"];
            // The Locked column is drawn as an image: false gets image 0 with the "open" tooltip,
            // and true gets image 1 with the "closed" tooltip, the same pairing that the lock
            // toggle applies.
            cell.Column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Image;
            if (!Convert.ToBoolean(cell.Value))
            {
                cell.Appearance.ImageBackground = dsv.ilImages.Images[0];
                cell.ToolTipText = @"Источник открыт для изменений";
            }
            else
            {
                cell.Appearance.ImageBackground = dsv.ilImages.Images[1];
                cell.ToolTipText = @"Источник закрыт от изменений";
            }
        }

        /// <summary>
        /// Устанавливает состояние кнопки открытия/закрытия источника в зависимости от блокировки конкретного источника
        /// </summary>
        /// <param name="isLocked">Источник заблокирован</param>
        private void SetLockButtonState(bool isLocked)
        {
            // The button shows the action opposite to the current state, so a locked source gets
            // image 0 and the "open" tooltip. A locked source also disables delete outright, while
            // an open one restores the permission-based state through CheckDeleteSourcePermission.
            if (isLocked)
            {
                dsv.ugeSources.utmMain.Tools["btnLockUnlockSource"].SharedProps.AppearancesSmall.Appearance.Image =
                    dsv.ilImages.Images[0];
                dsv.ugeSources.utmMain.Tools["btnLockUnlockSource"].SharedProps.ToolTipText = @"Открыть источник для изменений";
                dsv.ugeSources._utmMain.Tools["DeleteSelectedRows"].SharedProps.Enabled = false;

            }
            else
            {
                dsv.ugeSources.utmMain.Tools["btnLockUnlockSource"].SharedProps.AppearancesSmall.Appearance.Image =
                    dsv.ilImages.Images[1];
                dsv.ugeSources.utmMain.Tools["btnLockUnlockSource"].SharedProps.ToolTipText = @"Закрыть источник от изменений";
                CheckDeleteSourcePermission();
            }
        }

        private void ugeSources_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Only the first band is adjusted: Locked moves to the first position as a fixed
            // 16-pixel column with no caption, and Deleted is hidden because
            // ugeSources_OnInitializeRow already reads it to hide deleted rows.
            UltraGridBand band = e.Layout.Bands[0];
            UltraGridColumn col;

            col = band.Columns["Locked"];
            col.Header.VisiblePosition = 0;
            col.Header.Caption = String.Empty;
            col.Width = 16;
            col.AutoSizeMode = ColumnAutoSizeMode.None;
            col = band.Columns["Deleted"];
            col.Header.Caption = String.Empty;
            col.Hidden = true;
        }

        private GridColumnsStates ugeSources_OnGetGridColumnsState(object sender)
        {
            // Describes each bound column to the grid wrapper by name. ID is marked as the key,
            // and the raw parameter-kind and month codes are hidden behind their text columns,
            // which get explicit positions. Locked and Deleted are listed with empty captions and
            // are styled by the layout handler.
            var gcs = new GridColumnsStates();
            var gcsField = new GridColumnState();
            gcsField.ColumnName = "ID";
            gcsField.ColumnCaption = ColumnsCaptions[0];
            gcsField.ColumnType = ColumnType.Key;
            gcs.Add("ID", gcsField);

            gcsField = new GridColumnState();
            gcsField.ColumnName = "SupplierCode";
            gcsField.ColumnCaption = ColumnsCaptions[1];
            gcs.Add("SupplierCode", gcsField);

            gcsField = new GridColumnState();
            gcsField.ColumnName = "DataCode";
            gcsField.ColumnCaption = ColumnsCaptions[2];
            gcs.Add("DataCode", gcsField);

            gcsField = new GridColumnState();
            gcsField.ColumnName = "DataName";
            gcsField.ColumnCaption = ColumnsCaptions[3];
            gcs.Add("DataName", gcsField);

            // Добавляет столбец с кодами параметров источника данных
            gcsField = new GridColumnState();
            // The raw code stays in the table because SetParamsKind reads it, but only its text
            // column is visible.
            gcsField.ColumnName = "KindsOfParams";
            gcsField.ColumnCaption = string.Empty;
            gcsField.IsHiden = true;
            gcs.Add("KindsOfParams", gcsField);

            // Добавляет столбец с названием параметров источника данных
            gcsField = new GridColumnState();
            gcsField.ColumnName = "KindsOfParamsStr";
            gcsField.ColumnCaption = ColumnsCaptions[4];
            // Position 6 puts the parameter-kind text where the hidden code column would otherwise
            // sit in the visible order.
            gcsField.ColumnPosition = 6;
            gcs.Add("KindsOfParamsStr", gcsField);

            gcsField = new GridColumnState();
            gcsField.ColumnName = "Name";
            gcsField.ColumnCaption = ColumnsCaptions[5];
            gcs.Add("Name", gcsField);

            gcsField = new GridColumnState();
            gcsField.ColumnName = "Year";
            gcsField.ColumnCaption = ColumnsCaptions[6];
            gcs.Add("Year", gcsField);

            // Добавляет столбец с названиями месяцев
            gcsField = new GridColumnState();
            gcsField.ColumnName = "MonthStr";
            gcsField.ColumnCaption = ColumnsCaptions[7];
            // Position 7 places the month name among the period columns in place of the hidden
            // numeric Month.
            gcsField.ColumnPosition = 7;
            gcs.Add("MonthStr", gcsField);

            // Добавляет столбец с кодами месяцев
            gcsField = new GridColumnState();
            // Kept hidden because SetMonth reads the number to fill MonthStr.
            gcsField.ColumnName = "Month";
            gcsField.ColumnCaption = string.Empty;
            gcsField.IsHiden = true;
            gcs.Add("Month", gcsField);

            gcsField = new GridColumnState();
            gcsField.ColumnName = "Variant";
            gcsField.ColumnCaption = ColumnsCaptions[8];
            gcs.Add("Variant", gcsField);

            gcsField = new GridColumnState();
            gcsField.ColumnName = "Quarter";
            gcsField.ColumnCaption = ColumnsCaptions[9];
            gcs.Add("Quarter", gcsField);

            // Territory has no entry in ColumnsCaptions, so its caption is written here directly.
            gcsField = new GridColumnState();
            gcsField.ColumnName = "Territory";
            gcsField.ColumnCaption = "Территория";
            gcs.Add("Territory", gcsField);

            gcsField = new GridColumnState();
            gcsField.ColumnName = "Locked";
            gcsField.ColumnCaption = string.Empty;
            gcs.Add("Locked", gcsField);

            gcsField = new GridColumnState();
            gcsField.ColumnName = "Deleted";
            gcsField.ColumnCaption = string.Empty;
            gcs.Add("Deleted", gcsField);

            return gcs;
        }

        private bool ugeSources_OnRefreshData(object sender)
        {
            // The grid's view settings are captured before FillDataSet rebinds the table and
            // restored afterwards, so a refresh keeps the user's grid arrangement; the method then
            // returns true.
            var saved = UltraGridStateSettings.SaveUltraGridStateSettings(dsv.ugeSources.ugData);
            FillDataSet();
            saved.RestoreUltraGridStateSettings(dsv.ugeSources.ugData);
            return true;
        }

        public override void ReloadData()
        {
        }

        public override void InternalFinalize()
        {
            base.InternalFinalize();
        }
    }
}
