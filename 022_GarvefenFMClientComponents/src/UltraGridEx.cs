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
            { "CopyRows", "Копировать", "Копировать выделенные строки в буфер обмена" },
            { "SaveChange", "Сохранить изменения", "Сохранить изменения таблицы" },
            { "CancelChange", "Отменить", "Отменить несохраненные изменения" },
            { "AddNewRow", "Добавить", "Добавить запись" },
            { "ClearCurrentTable", "Очистить", "Удалить все записи таблицы" },
            { "DeleteSelectedRows", "Удалить", "Удалить выделенные записи" }
        };

        private bool isReadOnly;
        private bool saveMenuVisible = true;
        private bool loadMenuVisible = true;
        private bool allowAddNewRecords = true;
        private bool allowClearTable = true;
        private SaveChanges saveChanges;

        public UltraGridEx()
        {
            InitializeComponent();
            UltraToolbar utbMain = _utmMain.Toolbars.AddToolbar("utbMain");
            _utmMain.Toolbars.AddToolbar("utbColumns");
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
            UpdateToolsVisibility();
        }

        /// <summary>Раскладка грида настроена (после применения настроек столбцов).</summary>
        public event GridInitializeLayoutEventHandler OnGridInitializeLayout;

        /// <summary>Строка грида инициализирована: при привязке данных и при изменении значений строки.</summary>
        public event GridInitializeRowEventHandler OnInitializeRow;

        /// <summary>Нажата кнопка, которую грид не обрабатывает сам.</summary>
        public event GridToolClickEventHandler ToolClick;

        /// <summary>Сменилась активная строка.</summary>
        public event EventHandler OnAfterRowActivate;

        /// <summary>Нажата кнопка "Refresh": владелец перезагружает данные.</summary>
        public event RefreshDataEventHandler OnRefreshData;

        /// <summary>Запрашивается при привязке данных: заголовки, видимость и позиции столбцов.</summary>
        public event GetGridColumnsStateEventHandler OnGetGridColumnsState;

        /// <summary>
        /// Нажата кнопка "DeleteSelectedRows": владелец удаляет данные сам. Без подписчика грид
        /// удаляет выделенные строки (или активную) из таблицы, если он не только для чтения.
        /// </summary>
        public event DeleteDataSourceEventHandler OnDeleteDataSource;

        /// <summary>
        /// Нажата кнопка "SaveChange": владелец сохраняет изменения таблицы; кнопка видна, пока
        /// есть подписчик. Если он вернул true, изменения таблицы принимаются.
        /// </summary>
        public event SaveChanges OnSaveChanges
        {
            add { saveChanges += value; UpdateToolsVisibility(); }
            remove { saveChanges -= value; UpdateToolsVisibility(); }
        }

        /// <summary>Показывать кнопку добавления записи.</summary>
        public bool AllowAddNewRecords
        {
            get { return allowAddNewRecords; }
            set { allowAddNewRecords = value; UpdateToolsVisibility(); }
        }

        /// <summary>Показывать кнопку очистки таблицы.</summary>
        public bool AllowClearTable
        {
            get { return allowClearTable; }
            set { allowClearTable = value; UpdateToolsVisibility(); }
        }

        /// <summary>Хранится только: в гриде нет тулбара экспорта и импорта.</summary>
        public bool ExportImportToolbarVisible { get; set; }

        /// <summary>Хранится только: режима отладки у грида нет.</summary>
        public bool InDebugMode { get; set; }

        /// <summary>Хранится только: календаря в ячейках нет.</summary>
        public DateTime MaxCalendarDate { get; set; }

        /// <summary>Хранится только: календаря в ячейках нет.</summary>
        public DateTime MinCalendarDate { get; set; }

        /// <summary>Хранится только: фильтрации на сервере нет.</summary>
        public bool ServerFilterEnabled { get; set; }

        /// <summary>Хранится только: грид показывает одну полосу без заголовка.</summary>
        public string SingleBandLevelName { get; set; }

        /// <summary>Хранится только: сортировки по столбцу нет.</summary>
        public string sortColumnName { get; set; }

        public UltraToolbarsManager utmMain
        {
            get { return _utmMain; }
        }

        public UltraGrid ugData
        {
            get { return _ugData; }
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
                _ugData.DisplayLayout.Override.AllowUpdate = value ? DefaultableBoolean.False : DefaultableBoolean.Default;
                UpdateToolsVisibility();
            }
        }

        /// <summary>Показывать столбец состояния строки (селекторы строк: активная и редактируемая строка).</summary>
        public bool StateRowEnable
        {
            get { return _ugData.DisplayLayout.Override.RowSelectors != DefaultableBoolean.False; }
            set { _ugData.DisplayLayout.Override.RowSelectors = value ? DefaultableBoolean.True : DefaultableBoolean.False; }
        }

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
        /// Таблица грида. При установке применяются настройки столбцов (OnGetGridColumnsState),
        /// затем вызываются OnGridInitializeLayout и OnInitializeRow для каждой строки.
        /// </summary>
        public object DataSource
        {
            get { return _ugData.DataSource; }
            set { _ugData.DataSource = value; }
        }

        private DataTable Table
        {
            get { return _ugData.DataSource as DataTable; }
        }

        private void UpdateToolsVisibility()
        {
            _utmMain.Tools["AddNewRow"].SharedProps.Visible = !isReadOnly && allowAddNewRecords;
            _utmMain.Tools["ClearCurrentTable"].SharedProps.Visible = !isReadOnly && allowClearTable;
            _utmMain.Tools["SaveChange"].SharedProps.Visible = !isReadOnly && saveChanges != null;
            _utmMain.Tools["CancelChange"].SharedProps.Visible = !isReadOnly;
            _utmMain.Tools["menuSave"].SharedProps.Visible = saveMenuVisible;
            _utmMain.Tools["menuLoad"].SharedProps.Visible = loadMenuVisible && !isReadOnly;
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
                if (pair.Value.ColumnType == ColumnType.Key)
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
                case "Refresh":
                    if (OnRefreshData != null)
                        OnRefreshData(this);
                    break;
                case "menuSave":
                    SaveToXml();
                    break;
                case "menuLoad":
                    LoadFromXml();
                    break;
                case "CopyRows":
                    CopyRows();
                    break;
                case "SaveChange":
                    _ugData.UpdateData();
                    if (saveChanges != null && saveChanges(this) && Table != null)
                        Table.AcceptChanges();
                    break;
                case "CancelChange":
                    if (Table != null)
                        Table.RejectChanges();
                    break;
                case "AddNewRow":
                    AddNewRow();
                    break;
                case "ClearCurrentTable":
                    foreach (UltraGridRow row in new List<UltraGridRow>(_ugData.Rows))
                        row.Delete();
                    break;
                case "DeleteSelectedRows":
                    if (OnDeleteDataSource != null)
                        OnDeleteDataSource(this);
                    else if (!isReadOnly)
                        foreach (UltraGridRow row in SelectedRows())
                            row.Delete();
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
