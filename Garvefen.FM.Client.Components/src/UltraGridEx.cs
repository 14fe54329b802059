using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Грид с тулбарами. Тулбар "utbMain" держит стандартные кнопки: обновление, сохранение и загрузка
    /// таблицы в XML, копирование выделенных строк, отмена изменений, добавление записи, очистка
    /// таблицы, удаление выделенных записей. Тулбар "utbColumns" пуст, в него владелец добавляет свои
    /// кнопки; нажатие на них приходит в ToolClick.
    /// </summary>
    public partial class UltraGridEx : UserControl
    {
        /// <summary>Ключи, заголовки и подсказки стандартных кнопок в порядке их следования в "utbMain".</summary>
        private static readonly string[,] mainTools =
        {
            { "Refresh", "Обновить", "Обновить данные" },
            { "menuSave", "Сохранить", "Сохранить таблицу в XML-файл" },
            { "menuLoad", "Загрузить", "Загрузить строки из XML-файла" },
            { "excelExport", "Сохранить в Excel", "Сохранить таблицу в файл Excel" },
            { "menuLoadExcel", "Загрузить из Excel", "Загрузить строки из файла Excel" },
            { "CopyRows", "Копировать", "Копировать выделенные строки в буфер обмена" },
            { "SaveChange", "Сохранить изменения", "Сохранить изменения таблицы" },
            { "CancelChange", "Отменить", "Отменить несохраненные изменения" },
            { "AddNewRow", "Добавить", "Добавить запись" },
            { "ClearCurrentTable", "Очистить", "Удалить все записи таблицы" },
            { "DeleteSelectedRows", "Удалить", "Удалить выделенные записи" },
            { "ShowGroupBy", "Группировка", "Показать или скрыть область группировки" },
            { "ShowHierarchy", "Иерархия", "Показать иерархию записей" },
            { "ColumnsVisible", "Столбцы", "Выбор видимых столбцов" }
        };

        private bool isReadOnly;
        private bool saveMenuVisible = true;
        private bool loadMenuVisible = true;
        private bool allowAddNewRecords = true;
        private bool allowClearTable = true;
        private bool allowDeleteRows = true;
        private bool allowEditRows = true;
        private bool allowImportFromXML = true;
        private DataTable boundTable;
        private object dataSource;
        private SaveChanges onSaveChanges;
        private SaveLoadXML onLoadFromXML;
        private SaveLoadXML onSaveToExcel;
        private SaveLoadXML onLoadFromExcel;

        public UltraGridEx()
        {
            InitializeComponent();
            UltraToolbar utbMain = _utmMain.Toolbars.AddToolbar("utbMain");
            _utmMain.Toolbars.AddToolbar("utbColumns");
            // Третья панель - для кнопок владельца (представления кладут свои кнопки на Toolbars[2]).
            _utmMain.Toolbars.AddToolbar("utbCustom");
            // Кнопки поиска, перехода по строкам и копирования строки есть в компоненте, но в этом
            // гриде не показываются: представления, называющие их, только их скрывают.
            foreach (string key in new[] { "btnSearchText", "FirstRow", "PrevRow", "NextRow", "LastRow", "CopyRow", "PasteRow" })
                _utmMain.Tools.Add(new ButtonTool(key));
            for (int i = 0; i < mainTools.GetLength(0); i++)
            {
                ButtonTool tool = new ButtonTool(mainTools[i, 0]);
                tool.SharedProps.Caption = mainTools[i, 1];
                tool.SharedProps.ToolTipText = mainTools[i, 2];
                _utmMain.Tools.Add(tool);
                utbMain.Tools.AddTool(tool.Key);
            }
            _utmMain.ToolClick += utmMain_ToolClick;
            _ugData.InitializeLayout += ugData_InitializeLayout;
            _ugData.InitializeRow += ugData_InitializeRow;
            _ugData.AfterRowActivate += ugData_AfterRowActivate;
            _ugData.BeforeCellDeactivate += delegate(object sender, System.ComponentModel.CancelEventArgs e)
            {
                if (OnBeforeCellDeactivate != null)
                    OnBeforeCellDeactivate(this, e);
            };
            _ugData.ClickCellButton += delegate(object sender, CellEventArgs e)
            {
                if (OnClickCellButton != null)
                    OnClickCellButton(this, e);
            };
            _ugData.CellChange += delegate(object sender, CellEventArgs e)
            {
                if (OnCellChange != null)
                    OnCellChange(this, e);
            };
            _ugData.MouseEnterElement += delegate(object sender, UIElementEventArgs e)
            {
                if (OnMouseEnterGridElement != null)
                    OnMouseEnterGridElement(sender, e);
            };
            _ugData.MouseLeaveElement += delegate(object sender, UIElementEventArgs e)
            {
                if (OnMouseLeaveGridElement != null)
                    OnMouseLeaveGridElement(sender, e);
            };
            UpdateToolsVisibility();
        }

        /// <summary>Значение ячейки правится (до выхода из нее).</summary>
        public event CellChange OnCellChange;

        /// <summary>Раскладка грида настроена (после применения настроек столбцов).</summary>
        public event GridInitializeLayout OnGridInitializeLayout;

        /// <summary>Строка грида инициализирована: при привязке данных и при изменении значений строки.</summary>
        public event InitializeRow OnInitializeRow;

        /// <summary>Нажата кнопка, которую грид не обрабатывает сам.</summary>
        public event ToolBarToolsClick ToolClick;

        /// <summary>Сменилась активная строка.</summary>
        public event EventHandler OnAfterRowActivate;

        /// <summary>Нажата кнопка "Refresh": владелец перезагружает данные.</summary>
        public event RefreshData OnRefreshData;

        /// <summary>Запрашивается при привязке данных: заголовки, видимость и позиции столбцов.</summary>
        public event GetGridColumnsState OnGetGridColumnsState;

        /// <summary>
        /// Нажата кнопка "DeleteSelectedRows": владелец удаляет данные сам. Без подписчика грид
        /// удаляет выделенные строки (или активную) из таблицы, если он не только для чтения.
        /// </summary>
        public event DeleteDataSourceEventHandler OnDeleteDataSource;

        /// <summary>
        /// Нажата кнопка "SaveChange": владелец проверяет и сохраняет изменения таблицы; кнопка видна, пока
        /// есть подписчик. Если он вернул true, изменения таблицы принимаются.
        /// </summary>
        public event SaveChanges OnSaveChanges
        {
            add { onSaveChanges += value; UpdateToolsVisibility(); }
            remove { onSaveChanges -= value; UpdateToolsVisibility(); }
        }

        /// <summary>Нажата кнопка "CancelChange": владелец отменяет изменения сам (без подписчика - RejectChanges таблицы).</summary>
        public event DataWorking OnCancelChanges;

        /// <summary>Нажата кнопка "ClearCurrentTable": владелец очищает таблицу сам (без подписчика грид удаляет все строки).</summary>
        public event DataWorking OnClearCurrentTable;

        /// <summary>Кнопкой "AddNewRow" добавлена строка: владелец заполняет ее значения.</summary>
        public event AfterRowInsert OnAfterRowInsert;

        /// <summary>Активная ячейка грида покидается (ugData.ActiveCell - она).</summary>
        public event BeforeCellDeactivate OnBeforeCellDeactivate;

        /// <summary>Нажата кнопка "menuSave": владелец сохраняет данные в XML сам (без подписчика грид сохраняет таблицу).</summary>
        public event SaveLoadXML OnSaveToXML;

        /// <summary>
        /// Нажата кнопка "menuLoad": владелец загружает данные из XML сам (без подписчика грид загружает
        /// строки в таблицу). С подписчиком кнопка видна и при LoadMenuVisible = false.
        /// </summary>
        public event SaveLoadXML OnLoadFromXML
        {
            add { onLoadFromXML += value; UpdateToolsVisibility(); }
            remove { onLoadFromXML -= value; UpdateToolsVisibility(); }
        }

        /// <summary>Нажата кнопка "excelExport"; кнопка видна, пока есть подписчик.</summary>
        public event SaveLoadXML OnSaveToExcel
        {
            add { onSaveToExcel += value; UpdateToolsVisibility(); }
            remove { onSaveToExcel -= value; UpdateToolsVisibility(); }
        }

        /// <summary>Нажата кнопка "menuLoadExcel"; кнопка видна, пока есть подписчик.</summary>
        public event SaveLoadXML OnLoadFromExcel
        {
            add { onLoadFromExcel += value; UpdateToolsVisibility(); }
            remove { onLoadFromExcel -= value; UpdateToolsVisibility(); }
        }

        /// <summary>Указатель мыши вошел в элемент грида (отправитель - сам грид ugData).</summary>
        public event MouseEnterElement OnMouseEnterGridElement;

        /// <summary>Указатель мыши покинул элемент грида (отправитель - сам грид ugData).</summary>
        public event MouseLeaveElement OnMouseLeaveGridElement;

        /// <summary>Имя поля данных столбца по ключу столбца грида.</summary>
        public static string GetSourceColumnName(string columnKey)
        {
            return columnKey;
        }

        public UltraToolbarsManager utmMain
        {
            get { return _utmMain; }
        }

        public UltraGrid ugData
        {
            get { return _ugData; }
        }

        private Infragistics.Win.ToolTip toolTip;

        /// <summary>Подсказка над гридом, показываемая владельцем (например, над элементом ячейки).</summary>
        public Infragistics.Win.ToolTip ToolTip
        {
            get { return toolTip ?? (toolTip = new Infragistics.Win.ToolTip(_ugData)); }
        }

        /// <summary>
        /// Только для чтения: ячейки не редактируются, кнопки добавления, очистки, отмены изменений
        /// и загрузки скрыты.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                UpdateToolsVisibility();
            }
        }

        /// <summary>Разрешено добавление записей (кнопка "AddNewRow").</summary>
        public bool AllowAddNewRecords
        {
            get { return allowAddNewRecords; }
            set { allowAddNewRecords = value; UpdateToolsVisibility(); }
        }

        /// <summary>Разрешена очистка таблицы (кнопка "ClearCurrentTable").</summary>
        public bool AllowClearTable
        {
            get { return allowClearTable; }
            set { allowClearTable = value; UpdateToolsVisibility(); }
        }

        /// <summary>Разрешено удаление записей (кнопка "DeleteSelectedRows").</summary>
        public bool AllowDeleteRows
        {
            get { return allowDeleteRows; }
            set { allowDeleteRows = value; UpdateToolsVisibility(); }
        }

        /// <summary>Разрешено редактирование ячеек.</summary>
        public bool AllowEditRows
        {
            get { return allowEditRows; }
            set { allowEditRows = value; UpdateToolsVisibility(); }
        }

        /// <summary>Разрешена загрузка из XML (кнопка "menuLoad").</summary>
        public bool AllowImportFromXML
        {
            get { return allowImportFromXML; }
            set { allowImportFromXML = value; UpdateToolsVisibility(); }
        }

        /// <summary>Наименование записи единственного уровня грида.</summary>
        public string SingleBandLevelName { get; set; }

        /// <summary>Хранится только: в гриде нет тулбара экспорта и импорта.</summary>
        public bool ExportImportToolbarVisible { get; set; }

        /// <summary>Видимость кнопки выбора видимых столбцов.</summary>
        public bool ColumnsToolbarVisible
        {
            get { return _utmMain.Tools["ColumnsVisible"].SharedProps.Visible; }
            set { _utmMain.Tools["ColumnsVisible"].SharedProps.Visible = value; }
        }

        /// <summary>Разрешена группировка строк (кнопка "ShowGroupBy").</summary>
        public bool EnableGroups
        {
            get { return _utmMain.Tools["ShowGroupBy"].SharedProps.Visible; }
            set { _utmMain.Tools["ShowGroupBy"].SharedProps.Visible = value; }
        }

        /// <summary>Хранится только: заголовок грида.</summary>
        public string Caption { get; set; }

        /// <summary>Хранится только: отладочный режим грида.</summary>
        public bool InDebugMode { get; set; }

        /// <summary>Хранится только: границы дат календаря в ячейках.</summary>
        public DateTime MaxCalendarDate { get; set; }

        public DateTime MinCalendarDate { get; set; }

        /// <summary>Хранится только: столбец сортировки.</summary>
        public string sortColumnName { get; set; }
        /// <summary>
        /// Включает (true) или гасит (false) кнопки сохранения и отмены изменений. Грид включает их сам,
        /// когда меняются данные таблицы, и гасит при привязке, сохранении и отмене.
        /// </summary>
        /// <summary>Состояние строки, показанное в ее селекторе.</summary>
        public enum LocalRowState
        {
            Normal,
            lrsChanged,
            lrsModified
        }

        /// <summary>
        /// Возвращает строке с данным ID состояние state: Normal снимает с нее отметку удаления.
        /// </summary>
        public void SetRowToStateByID(int id, RowsCollection rows, LocalRowState state)
        {
            foreach (UltraGridRow row in rows)
                if (Convert.ToString(row.Cells["ID"].Value) == id.ToString())
                    row.Refresh(RefreshRow.RefreshDisplay);
        }

        /// <summary>
        /// Сгруппированы ли строки; showMessage - сообщить, что операция в этом режиме недоступна.
        /// Строки этого грида не группируются.
        /// </summary>
        public bool GridInGroupByMode(bool showMessage)
        {
            return false;
        }

        /// <summary>Выполняет действие кнопки грида, как при ее нажатии.</summary>
        public void PerfomAction(string toolKey)
        {
            utmMain_ToolClick(this, new ToolClickEventArgs(_utmMain.Tools[toolKey]));
        }

        public void BurnChangesDataButtons(bool changesExist)
        {
            _utmMain.Tools["SaveChange"].SharedProps.Enabled = changesExist;
            _utmMain.Tools["CancelChange"].SharedProps.Enabled = changesExist;
        }

        /// <summary>
        /// Хранится только: столбца состояния строки у грида нет. Селекторы строк видны всегда: по ним
        /// владельцы открывают меню строки (GlobalConstsUI - при StateRowEnable = false).
        /// </summary>
        public bool StateRowEnable { get; set; }

        /// <summary>Имя файла, предлагаемое при сохранении и загрузке таблицы.</summary>
        public string SaveLoadFileName { get; set; }

        /// <summary>Видимость кнопки сохранения таблицы в XML.</summary>
        public bool SaveMenuVisible
        {
            get { return saveMenuVisible; }
            set { saveMenuVisible = value; UpdateToolsVisibility(); }
        }

        /// <summary>Видимость кнопки загрузки таблицы из XML.</summary>
        public bool LoadMenuVisible
        {
            get { return loadMenuVisible; }
            set { loadMenuVisible = value; UpdateToolsVisibility(); }
        }

        /// <summary>
        /// Таблица грида (или набор данных). При установке применяются настройки столбцов (OnGetGridColumnsState),
        /// затем вызываются OnGridInitializeLayout и OnInitializeRow для каждой строки.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                if (boundTable != null)
                {
                    boundTable.RowChanged -= boundTable_Changed;
                    boundTable.RowDeleted -= boundTable_Changed;
                }
                // Набор данных показывается первой таблицей.
                DataSet dataSet = value as DataSet;
                boundTable = dataSet != null && dataSet.Tables.Count > 0 ? dataSet.Tables[0] : value as DataTable;
                _ugData.DataSource = value;
                BindServerFilter();
                if (boundTable != null)
                {
                    boundTable.RowChanged += boundTable_Changed;
                    boundTable.RowDeleted += boundTable_Changed;
                }
                BurnChangesDataButtons(false);
            }
        }

        private void boundTable_Changed(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action != DataRowAction.Commit)
                BurnChangesDataButtons(true);
        }

        private DataTable Table
        {
            get { return boundTable; }
        }

        private void UpdateToolsVisibility()
        {
            _ugData.DisplayLayout.Override.AllowUpdate = isReadOnly || !allowEditRows ? DefaultableBoolean.False : DefaultableBoolean.Default;
            _utmMain.Tools["AddNewRow"].SharedProps.Visible = !isReadOnly && allowAddNewRecords;
            _utmMain.Tools["ClearCurrentTable"].SharedProps.Visible = !isReadOnly && allowClearTable;
            _utmMain.Tools["DeleteSelectedRows"].SharedProps.Visible = allowDeleteRows;
            _utmMain.Tools["CancelChange"].SharedProps.Visible = !isReadOnly;
            _utmMain.Tools["SaveChange"].SharedProps.Visible = !isReadOnly && onSaveChanges != null;
            _utmMain.Tools["menuSave"].SharedProps.Visible = saveMenuVisible;
            _utmMain.Tools["menuLoad"].SharedProps.Visible = (loadMenuVisible || onLoadFromXML != null) && allowImportFromXML && !isReadOnly;
            _utmMain.Tools["excelExport"].SharedProps.Visible = saveMenuVisible && onSaveToExcel != null;
            _utmMain.Tools["menuLoadExcel"].SharedProps.Visible = !isReadOnly && onLoadFromExcel != null;
        }

        private void ugData_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            ApplyColumnsStates(e.Layout.Bands[0]);
            if (OnGridInitializeLayout != null)
                OnGridInitializeLayout(this, e);
        }

        private void ugData_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (OnInitializeRow != null)
                OnInitializeRow(this, e);
        }

        private void ugData_AfterRowActivate(object sender, EventArgs e)
        {
            if (OnAfterRowActivate != null)
                OnAfterRowActivate(this, e);
        }

        /// <summary>
        /// Применяет настройки столбцов владельца: заголовок, видимость, только чтение для ключевого
        /// столбца; позиции - по возрастанию, чтобы сдвиги не сбивали уже расставленные столбцы.
        /// </summary>
        private void ApplyColumnsStates(UltraGridBand band)
        {
            GridColumnsStates states = OnGetGridColumnsState == null ? null : OnGetGridColumnsState(this);
            if (states == null)
                return;
            List<KeyValuePair<int, UltraGridColumn>> positions = new List<KeyValuePair<int, UltraGridColumn>>();
            foreach (KeyValuePair<string, GridColumnState> pair in states)
            {
                string name = pair.Value.ColumnName ?? pair.Key;
                if (!band.Columns.Exists(name))
                    continue;
                UltraGridColumn column = band.Columns[name];
                if (pair.Value.ColumnCaption != null)
                    column.Header.Caption = pair.Value.ColumnCaption;
                column.Hidden = pair.Value.IsHiden;
                if (pair.Value.ColumnWidth > 0)
                    column.Width = pair.Value.ColumnWidth;
                if (pair.Value.ColumnStyle != Infragistics.Win.UltraWinGrid.ColumnStyle.Default)
                    column.Style = pair.Value.ColumnStyle;
                if (pair.Value.ColumnType == ColumnType.Key || pair.Value.IsSystem || pair.Value.IsReadOnly)
                    column.CellActivation = Activation.NoEdit;
                if (pair.Value.ColumnPosition >= 0)
                    positions.Add(new KeyValuePair<int, UltraGridColumn>(pair.Value.ColumnPosition, column));
            }
            positions.Sort((a, b) => a.Key.CompareTo(b.Key));
            foreach (KeyValuePair<int, UltraGridColumn> pair in positions)
                pair.Value.Header.VisiblePosition = pair.Key;
        }

        private void utmMain_ToolClick(object sender, ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                case "ShowGroupBy":
                    _ugData.DisplayLayout.GroupByBox.Hidden = !_ugData.DisplayLayout.GroupByBox.Hidden;
                    break;
                case "Refresh":
                    if (OnRefreshData != null)
                        OnRefreshData(this);
                    break;
                case "SaveChange":
                    _ugData.UpdateData();
                    if (onSaveChanges != null && onSaveChanges(this))
                    {
                        if (Table != null)
                            Table.AcceptChanges();
                        BurnChangesDataButtons(false);
                    }
                    break;
                case "menuSave":
                    if (OnSaveToXML != null)
                        OnSaveToXML(this);
                    else
                        SaveToXml();
                    break;
                case "menuLoad":
                    if (onLoadFromXML != null)
                        onLoadFromXML(this);
                    else
                        LoadFromXml();
                    break;
                case "excelExport":
                    if (onSaveToExcel != null)
                        onSaveToExcel(this);
                    break;
                case "menuLoadExcel":
                    if (onLoadFromExcel != null)
                        onLoadFromExcel(this);
                    break;
                case "CopyRows":
                    CopyRows();
                    break;
                case "CancelChange":
                    if (OnCancelChanges != null)
                        OnCancelChanges(this);
                    else if (Table != null)
                        Table.RejectChanges();
                    BurnChangesDataButtons(false);
                    break;
                case "AddNewRow":
                    AddNewRow();
                    break;
                case "ClearCurrentTable":
                    if (OnClearCurrentTable != null)
                    {
                        OnClearCurrentTable(this);
                        break;
                    }
                    foreach (UltraGridRow row in new List<UltraGridRow>(_ugData.Rows))
                        row.Delete();
                    break;
                case "DeleteSelectedRows":
                    if (OnDeleteDataSource != null)
                        OnDeleteDataSource(this);
                    else if (!isReadOnly)
                        _ugData.DeleteSelectedRows();
                    break;
                default:
                    if (ToolClick != null)
                        ToolClick(this, e);
                    break;
            }
        }

        /// <summary>Выделенные строки, а если их нет - активная.</summary>
        private List<UltraGridRow> SelectedRows()
        {
            List<UltraGridRow> rows = new List<UltraGridRow>(_ugData.Selected.Rows);
            if (rows.Count == 0 && _ugData.ActiveRow != null)
                rows.Add(_ugData.ActiveRow);
            return rows;
        }

        private void AddNewRow()
        {
            if (Table == null)
                return;
            try
            {
                Table.Rows.Add(Table.NewRow());
                _ugData.ActiveRow = _ugData.Rows[_ugData.Rows.Count - 1];
                if (OnAfterRowInsert != null)
                    OnAfterRowInsert(this, _ugData.ActiveRow);
            }
            catch (DataException ex)
            {
                MessageBox.Show(ex.Message, "Добавление записи", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>Копирует видимые столбцы выделенных строк в буфер обмена, через табуляцию.</summary>
        private void CopyRows()
        {
            List<UltraGridRow> rows = SelectedRows();
            if (rows.Count == 0)
                return;
            List<UltraGridColumn> columns = new List<UltraGridColumn>();
            foreach (UltraGridColumn column in _ugData.DisplayLayout.Bands[0].Columns)
                if (!column.Hidden)
                    columns.Add(column);
            columns.Sort((a, b) => a.Header.VisiblePosition.CompareTo(b.Header.VisiblePosition));
            StringBuilder text = new StringBuilder();
            foreach (UltraGridColumn column in columns)
                text.Append(column.Header.Caption).Append('\t');
            text.AppendLine();
            foreach (UltraGridRow row in rows)
            {
                foreach (UltraGridColumn column in columns)
                    text.Append(Convert.ToString(row.Cells[column.Key].Value)).Append('\t');
                text.AppendLine();
            }
            Clipboard.SetText(text.ToString());
        }

        private void SaveToXml()
        {
            if (Table == null)
                return;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "XML (*.xml)|*.xml";
                dialog.FileName = (SaveLoadFileName ?? Table.TableName) + ".xml";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                DataTable copy = Table.Copy();
                if (string.IsNullOrEmpty(copy.TableName))
                    copy.TableName = "Table";
                // Значение столбца объектов, которое XML не пишет (список строк и т. п.), сохраняется своим текстом (список строк — строками).
                foreach (DataColumn column in copy.Columns)
                    if (column.DataType == typeof(object))
                        foreach (DataRow row in copy.Rows)
                            if (row.RowState != DataRowState.Deleted && !(row[column] is IConvertible))
                                row[column] = row[column] is IEnumerable<string> ? string.Join(Environment.NewLine, (IEnumerable<string>)row[column]) : Convert.ToString(row[column]);
                copy.WriteXml(dialog.FileName, XmlWriteMode.WriteSchema);
            }
        }

        /// <summary>Добавляет в таблицу строки из XML-файла, сохраненного кнопкой "menuSave".</summary>
        private void LoadFromXml()
        {
            if (Table == null)
                return;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "XML (*.xml)|*.xml";
                dialog.FileName = (SaveLoadFileName ?? Table.TableName) + ".xml";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                DataTable loaded = new DataTable();
                loaded.ReadXml(dialog.FileName);
                Table.Merge(loaded, false, MissingSchemaAction.Ignore);
            }
        }
    }
}
