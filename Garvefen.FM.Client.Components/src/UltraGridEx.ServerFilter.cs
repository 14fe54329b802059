/*
 * Adds a server-side filter to UltraGridEx: ugFilter is a grid docked at the top with one row of
 * text cells, one for each column of boundTable. ServerFilterEnabled shows or hides that row and
 * calls BindServerFilter. BindServerFilter adds a StateButtonTool to _utmMain for each column and,
 * while the filter is on, rebuilds the filter table while keeping values already typed. It copies
 * captions and visibility from _ugData. BuildServerFilter turns the filled cells into a
 * parameterised condition, and SetServerFilterValue writes ranges into the cells. A double-click
 * fills a cell from the OnGetHandbookValue handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Серверный фильтр: строка фильтра над гридом (ugFilter) со столбцами данных. Значение
    /// ячейки - значение столбца или диапазон "с..по"; BuildServerFilter строит из них условие
    /// запроса с параметрами. Двойной щелчок по ячейке фильтра берет значение из справочника
    /// владельца (OnGetHandbookValue). Кнопки столбцов (StateButtonTool с ключом столбца)
    /// показывают и скрывают столбцы.
    /// </summary>
    public partial class UltraGridEx
    {
        /// <summary>Пункт списка фильтра, открывающий справочник.</summary>
        public static readonly string HandbookSelectCaption = "(Выбрать из справочника...)";

        /// <summary>
        /// Dates are written to filter cells and parsed back with this one format in the invariant
        /// culture, so SetServerFilterValue and ParseValue agree.
        /// </summary>
        private const string DateTimeFormat = "dd.MM.yyyy HH:mm:ss";
        /// <summary>
        /// A cell containing this separator is read as a from..to range, split at its first
        /// occurrence.
        /// </summary>
        private const string RangeSeparator = "..";
        private UltraGrid filterGrid;
        private ImageList images;
        private bool serverFilterEnabled;

        /// <summary>Параметр серверного фильтра.</summary>
        public class FilterParamInfo
        {
            /// <summary>
            /// Names are p0, p1 and so on, in the order the matching ? placeholders appear in the
            /// filter text.
            /// </summary>
            public string ParamName;

            public object ParamValue;
        }

        /// <summary>Нажата кнопка в ячейке грида.</summary>
        public event ClickCellButton OnClickCellButton;

        /// <summary>Значение ячейки серверного фильтра из справочника владельца.</summary>
        public event GetHandbookValue OnGetHandbookValue;

        /// <summary>Список значений столбца для диалога серверного фильтра (в заменителе диалога нет).</summary>
        public event GetServerFilterCustomDialogColumnsList OnGetServerFilterCustomDialogColumnsList;

        /// <summary>Заполнение выпадающего списка фильтра столбца (в заменителе списков фильтра нет).</summary>
        public event BeforeRowFilterDropDownPopulateEventHandler OnBeforeRowFilterDropDownPopulateEventHandler;

        /// <summary>Строка серверного фильтра.</summary>
        public UltraGrid ugFilter
        {
            get
            {
                // The filter grid is created on first access and added to Controls, and its
                // visibility follows serverFilterEnabled at that moment.
                if (filterGrid == null)
                {
                    filterGrid = new UltraGrid();
                    filterGrid.Name = "ugFilter";
                    filterGrid.Dock = DockStyle.Top;
                    filterGrid.Height = 48;
                    filterGrid.Visible = serverFilterEnabled;
                    filterGrid.DoubleClick += filterGrid_DoubleClick;
                    Controls.Add(filterGrid);
                }
                return filterGrid;
            }
        }

        /// <summary>Показывать строку серверного фильтра.</summary>
        public bool ServerFilterEnabled
        {
            get { return serverFilterEnabled; }
            set
            {
                serverFilterEnabled = value;
                // Reading ugFilter here creates the grid if it does not exist yet.
                ugFilter.Visible = value;
                // Rebinding also runs when the filter is turned off, because BindServerFilter adds
                // the column buttons before it checks the flag.
                BindServerFilter();
            }
        }

        /// <summary>Картинки операций: 0 изменение, 1 удаление, 2 добавление.</summary>
        public ImageList il
        {
            get
            {
                if (images == null)
                {
                    images = new ImageList();
                    // Three blank 16x16 bitmaps make indexes 0 to 2 valid as soon as the list is
                    // first used.
                    for (int i = 0; i < 3; i++)
                        images.Images.Add(new Bitmap(16, 16));
                }
                return images;
            }
        }

        /// <summary>Подсвечивает кнопку "Refresh": условия отбора изменены, данные пора обновить.</summary>
        public void BurnRefreshDataButton(bool burn)
        {
            // Color.Empty returns the Refresh button to its default background.
            _utmMain.Tools["Refresh"].SharedProps.AppearancesSmall.Appearance.BackColor = burn ? Color.Orange : Color.Empty;
        }

        /// <summary>
        /// Условие по заполненным ячейкам строки фильтра: "столбец = ?" или "(столбец >= ? and
        /// столбец &lt;= ?)" через " and "; пустое, если фильтр не задан.
        /// </summary>
        public void BuildServerFilter(out string filter, out List<FilterParamInfo> parameters)
        {
            List<string> conditions = new List<string>();
            parameters = new List<FilterParamInfo>();
            // If the filter row or the data table is not bound, the result is an empty filter with
            // no parameters.
            DataTable filterTable = ugFilter.DataSource as DataTable;
            if (filterTable != null && boundTable != null)
            {
                foreach (DataColumn column in filterTable.Columns)
                {
                    // Only the single filter row is read. A DBNull cell becomes an empty string
                    // and is skipped like a blank one.
                    string text = Convert.ToString(filterTable.Rows[0][column]).Trim();
                    if (text.Length == 0 || !boundTable.Columns.Contains(column.ColumnName))
                        continue;
                    // Values are converted to the data column's type, not to the string type of
                    // the filter column. For example, the cell "10..20" on an integer column C
                    // gives "(C >= ? and C <= ?)" with p0 = 10 and p1 = 20.
                    Type type = boundTable.Columns[column.ColumnName].DataType;
                    int separator = text.IndexOf(RangeSeparator, StringComparison.Ordinal);
                    if (separator < 0)
                    {
                        // Parameters are added in the same order as the ? marks, because the
                        // placeholders are positional. With A = "5" and B = "1..3", the result is
                        // "A = ? and (B >= ? and B <= ?)" with p0, p1 and p2.
                        conditions.Add(column.ColumnName + " = ?");
                        AddParameter(parameters, ParseValue(text, type));
                    }
                    else
                    {
                        conditions.Add(string.Format("({0} >= ? and {0} <= ?)", column.ColumnName));
                        AddParameter(parameters, ParseValue(text.Substring(0, separator), type));
                        AddParameter(parameters, ParseValue(text.Substring(separator + RangeSeparator.Length), type));
                    }
                }
            }
            // With no filled cells the joined string is empty, which tells the caller that no
            // filter is set.
            filter = string.Join(" and ", conditions.ToArray());
        }

        /// <summary>Задает в строке фильтра grid диапазон значений столбца columnName.</summary>
        public void SetServerFilterValue(UltraGrid grid, string columnName, object fromValue, object toValue)
        {
            // Works on any grid passed in, not only ugFilter, and does nothing unless that grid
            // has a filter table with the column.
            DataTable filterTable = grid.DataSource as DataTable;
            if (filterTable != null && filterTable.Columns.Contains(columnName))
                filterTable.Rows[0][columnName] = FormatValue(fromValue) + RangeSeparator + FormatValue(toValue);
        }

        /// <summary>Строка фильтра получает столбцы таблицы грида, сохраняя уже заданные значения.</summary>
        private void BindServerFilter()
        {
            // With no bound data table there is nothing to build buttons or a filter row from.
            if (boundTable == null)
                return;
            foreach (DataColumn column in boundTable.Columns)
            {
                // Tools are keyed by column name. Columns that already have a button keep it, so
                // repeated binding does not add duplicates, and new buttons start checked.
                if (_utmMain.Tools.Exists(column.ColumnName))
                    continue;
                StateButtonTool tool = new StateButtonTool(column.ColumnName);
                tool.Checked = true;
                _utmMain.Tools.Add(tool);
            }
            if (!serverFilterEnabled)
                return;
            // The old table is read before it is replaced, so values already typed carry over by
            // column name. Values of columns that no longer exist are dropped.
            DataTable old = ugFilter.DataSource as DataTable;
            DataTable filterTable = new DataTable("Filter");
            foreach (DataColumn column in boundTable.Columns)
                filterTable.Columns.Add(column.ColumnName, typeof(string));
            DataRow row = filterTable.NewRow();
            if (old != null)
                foreach (DataColumn column in old.Columns)
                    if (filterTable.Columns.Contains(column.ColumnName))
                        row[column.ColumnName] = old.Rows[0][column];
            filterTable.Rows.Add(row);
            ugFilter.DataSource = filterTable;
            // Filter columns take their caption and hidden state from the data grid's matching
            // columns, so the filter row shows the same columns as the data.
            foreach (UltraGridColumn column in ugFilter.DisplayLayout.Bands[0].Columns)
                if (_ugData.DisplayLayout.Bands[0].Columns.Exists(column.Key))
                {
                    UltraGridColumn dataColumn = _ugData.DisplayLayout.Bands[0].Columns[column.Key];
                    column.Header.Caption = dataColumn.Header.Caption;
                    column.Hidden = dataColumn.Hidden;
                }
        }

        private void filterGrid_DoubleClick(object sender, EventArgs e)
        {
            UltraGridCell cell = ugFilter.ActiveCell;
            object value = null;
            // The cell changes only when a handler is attached and returns true. The value comes
            // back through the ref parameter.
            if (cell == null || OnGetHandbookValue == null || !OnGetHandbookValue(this, cell.Column.Key, ref value))
                return;
            // The chosen value is stored as text, because filter cells are strings.
            cell.Value = Convert.ToString(value);
        }

        private static void AddParameter(List<FilterParamInfo> parameters, object value)
        {
            FilterParamInfo parameter = new FilterParamInfo();
            // The name is taken from the count before adding, which gives p0 for the first
            // parameter, p1 for the second and so on.
            parameter.ParamName = "p" + parameters.Count;
            parameter.ParamValue = value;
            parameters.Add(parameter);
        }

        private static object ParseValue(string text, Type type)
        {
            text = text.Trim();
            DateTime date;
            // A DateTime column first tries the exact filter format. Any other text falls through
            // to ChangeType.
            if (type == typeof(DateTime) && DateTime.TryParseExact(text, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            // Other values are converted with the current culture, so numbers follow the user's
            // decimal separator. Text that cannot be converted makes ChangeType throw, and
            // BuildServerFilter does not catch it.
            return Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
        }

        private static string FormatValue(object value)
        {
            // Dates use the same format that ParseValue tries first. Other values become plain
            // strings.
            return value is DateTime ? ((DateTime)value).ToString(DateTimeFormat, CultureInfo.InvariantCulture) : Convert.ToString(value);
        }
    }
}
