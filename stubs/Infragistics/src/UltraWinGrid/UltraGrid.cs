// Stand-in for the Infragistics UltraGrid control, written for this project.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A grid over a DataTable, drawn by an inner DataGridView that is filled row by row, so that
    /// hidden rows are left out and images and tooltips come from the grid's own cells. Edits in the
    /// view are written to the DataRow. Every change of a row of the table (from the grid or from code)
    /// raises InitializeRow again for it; added, deleted and rolled back rows are followed too.
    /// With no rows it shows the text Resources.Customizer gives for "NoRowsText".
    /// </summary>
    public partial class UltraGrid : UserControl
    {
        private readonly DataGridView view;
        private readonly List<UltraGridRow> rows = new List<UltraGridRow>();
        private object dataSource;
        private DataTable table;
        private UltraGridRow activeRow;
        private bool binding;
        private bool filling;
        private bool initializingRow;
        private UIElement hoveredElement;
        private int hoveredRow = -1;
        private int hoveredColumn = -1;

        public UltraGrid()
        {
            view = new GridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToOrderColumns = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = SystemColors.Window, ShowCellToolTips = true
            };
            view.CurrentCellChanged += View_CurrentCellChanged;
            view.CellContentClick += View_CellContentClick;
            view.CellValueChanged += View_CellValueChanged;
            view.CurrentCellDirtyStateChanged += delegate { if (view.CurrentCell is DataGridViewCheckBoxCell) view.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            view.ColumnWidthChanged += delegate(object sender, DataGridViewColumnEventArgs e) { if (!filling) ((UltraGridColumn)e.Column.Tag).StoreWidth(e.Column.Width); };
            view.Paint += View_Paint;
            view.CellPainting += View_CellPainting;
            view.MouseMove += View_MouseMove;
            view.MouseLeave += delegate { LeaveHoveredElement(); };
            view.MouseClick += delegate(object sender, MouseEventArgs e) { OnMouseClick(new MouseEventArgs(e.Button, e.Clicks, e.X + view.Left, e.Y + view.Top, e.Delta)); };
            view.DoubleClick += delegate { OnDoubleClick(EventArgs.Empty); };
            Controls.Add(view);
            DisplayLayout = new UltraGridLayout(this);
            EventManager = new GridEventManager();
            Rows = new RowsCollection(rows);
            Selected = new Selected(view);
        }

        public UltraGridLayout DisplayLayout { get; private set; }

        /// <summary>Draws cells in place of the grid: asked for each cell as it is painted.</summary>
        public IUIElementDrawFilter DrawFilter { get; set; }

        public GridEventManager EventManager { get; private set; }

        /// <summary>All rows of the bound table, hidden ones too, in table order.</summary>
        public RowsCollection Rows { get; private set; }

        public Selected Selected { get; private set; }

        public event InitializeLayoutEventHandler InitializeLayout;

        public event InitializeRowEventHandler InitializeRow;

        /// <summary>A column total changed; the stand-in shows no totals and never raises it.</summary>
        public event SummaryValueChangedEventHandler SummaryValueChanged;

        public event EventHandler AfterRowActivate;

        /// <summary>A row is about to become active.</summary>
        public event RowEventHandler BeforeRowActivate;

        /// <summary>The mouse pointer entered a part of the grid: a row selector (RowSelectorUIElement) or a cell (CellUIElement).</summary>
        public event UIElementEventHandler MouseEnterElement;

        /// <summary>The mouse pointer left a part of the grid.</summary>
        public event UIElementEventHandler MouseLeaveElement;

        /// <summary>The user changed a cell; Cell.Text holds the new text, Cell.Value the old value.</summary>
        public event CellEventHandler CellChange;

        /// <summary>A cell's value was written (by an edit in the grid or by code).</summary>
        public event CellEventHandler AfterCellUpdate;

        /// <summary>The active cell is left; ActiveCell is still the cell being left.</summary>
        public event System.ComponentModel.CancelEventHandler BeforeCellDeactivate;

        private UltraGridCell activeCell;

        /// <summary>The active cell (the view's current cell), or null; setting it leaves the active one.</summary>
        public UltraGridCell ActiveCell
        {
            get { return activeCell ?? ViewCell(); }
            set
            {
                if (value == activeCell)
                    return;
                if (activeCell != null && BeforeCellDeactivate != null)
                    BeforeCellDeactivate(this, new System.ComponentModel.CancelEventArgs());
                activeCell = value;
            }
        }

        internal void OnAfterCellUpdate(UltraGridCell cell)
        {
            if (AfterCellUpdate != null)
                AfterCellUpdate(this, new CellEventArgs(cell));
        }

        /// <summary>Raised by DeleteSelectedRows before the rows are deleted; Cancel keeps them.</summary>
        public event BeforeRowsDeletedEventHandler BeforeRowsDeleted;

        /// <summary>Raised by DeleteSelectedRows after the rows are deleted.</summary>
        public event EventHandler AfterRowsDeleted;

        /// <summary>
        /// Deletes the selected rows (the active row if none is selected) unless a BeforeRowsDeleted
        /// handler cancels it.
        /// </summary>
        public void DeleteSelectedRows()
        {
            List<UltraGridRow> selected = new List<UltraGridRow>(Selected.Rows);
            if (selected.Count == 0 && ActiveRow != null)
                selected.Add(ActiveRow);
            if (selected.Count == 0)
                return;
            BeforeRowsDeletedEventArgs e = new BeforeRowsDeletedEventArgs(selected.ToArray(), true);
            if (BeforeRowsDeleted != null && EventManager.Enabled)
                BeforeRowsDeleted(this, e);
            if (e.Cancel)
                return;
            foreach (UltraGridRow row in selected)
                row.Delete();
            if (AfterRowsDeleted != null && EventManager.Enabled)
                AfterRowsDeleted(this, EventArgs.Empty);
        }

        internal void RefreshRow(UltraGridRow row, bool fireInitializeRow)
        {
            if (fireInitializeRow)
                RaiseInitializeRow(row);
            FillViewRow(row);
        }

        /// <summary>
        /// A DataTable, or a DataSet whose first table is shown. Setting it builds band 0 from the table's columns, raises InitializeLayout, then
        /// InitializeRow for each row, shows the rows and activates the first visible one.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (table != null)
                {
                    table.RowChanged -= Table_RowChanged;
                    table.RowDeleted -= Table_RowChanged;
                    table.TableCleared -= Table_TableCleared;
                    table.Columns.CollectionChanged -= Columns_CollectionChanged;
                }
                dataSource = value;
                table = value as DataTable;
                // A binding source shows the table of its view.
                BindingSource bindingSource = value as BindingSource;
                if (bindingSource != null && bindingSource.DataSource is DataView)
                    table = ((DataView)bindingSource.DataSource).Table;
                DataSet dataSet = value as DataSet;
                if (dataSet != null && dataSet.Tables.Count > 0)
                    table = dataSet.Tables[0];
                activeRow = null;
                rows.Clear();
                DisplayLayout.Bands.Set(table == null ? null : new UltraGridBand(this, table));
                BindChildBand(dataSet);
                binding = true;
                try
                {
                    if (table != null)
                    {
                        table.RowChanged += Table_RowChanged;
                        table.RowDeleted += Table_RowChanged;
                        table.TableCleared += Table_TableCleared;
                        table.Columns.CollectionChanged += Columns_CollectionChanged;
                        if (InitializeLayout != null && EventManager.Enabled)
                            InitializeLayout(this, new InitializeLayoutEventArgs(DisplayLayout));
                    }
                    Resync();
                    InitializeChildRows();
                }
                finally
                {
                    binding = false;
                }
                RebuildView();
                ActiveRow = rows.Find(r => !r.Hidden);
            }
        }

        /// <summary>The active row, or null; setting it selects the row and raises AfterRowActivate.</summary>
        public UltraGridRow ActiveRow
        {
            get { return activeRow; }
            set
            {
                if (value == activeRow)
                    return;
                // A row about to become active raises BeforeRowActivate first.
                if (value != null && BeforeRowActivate != null && EventManager.Enabled)
                    BeforeRowActivate(this, new RowEventArgs(value));
                activeRow = value;
                if (view.CurrentRow == null || view.CurrentRow != (value == null ? null : value.ViewRow))
                    SyncCurrentCell();
                SyncChildView();
                // Only a row that becomes active raises the event, not clearing the active row.
                if (value != null && AfterRowActivate != null && EventManager.Enabled)
                    AfterRowActivate(this, EventArgs.Empty);
            }
        }

        /// <summary>Writes the value of the cell being edited to its row.</summary>
        public void UpdateData()
        {
            view.EndEdit();
        }

        /// <summary>Performs a keyboard action; the stand-in knows ExitEditMode (ends the edit, as UpdateData).</summary>
        public bool PerformAction(UltraGridAction action)
        {
            return view.EndEdit();
        }

        /// <summary>The cell of the view's current cell, or null.</summary>
        private UltraGridCell ViewCell()
        {
            if (view.CurrentCell == null || !(view.CurrentCell.OwningRow.Tag is UltraGridRow))
                return null;
            return ((UltraGridRow)view.CurrentCell.OwningRow.Tag).Cells[view.Columns[view.CurrentCell.ColumnIndex].Name];
        }

        /// <summary>The filter drop-down of a column is about to open (the stand-in has no filter drop-downs).</summary>
        public event BeforeRowFilterDropDownEventHandler BeforeRowFilterDropDown;

        /// <summary>Images that cells show by index.</summary>
        public ImageList ImageList { get; set; }

        private UltraGridBand Band
        {
            get { return DisplayLayout.Bands.Count == 0 ? null : DisplayLayout.Bands[0]; }
        }

        /// <summary>Brings the rows in line with the table; rows new to the grid get InitializeRow.</summary>
        private void Resync()
        {
            Dictionary<DataRow, UltraGridRow> known = new Dictionary<DataRow, UltraGridRow>();
            foreach (UltraGridRow row in rows)
                known[row.DataRow] = row;
            List<UltraGridRow> added = new List<UltraGridRow>();
            rows.Clear();
            if (table != null)
            {
                foreach (DataRow dataRow in table.Rows)
                {
                    if (dataRow.RowState == DataRowState.Deleted || (Band != null && !Band.ColumnFilters.Meets(dataRow)))
                        continue;
                    UltraGridRow row;
                    if (!known.TryGetValue(dataRow, out row))
                        added.Add(row = new UltraGridRow(this, dataRow));
                    rows.Add(row);
                }
            }
            if (Band != null && Band.SortedColumns.Count > 0)
                SortRows();
            if (activeRow != null && !rows.Contains(activeRow))
                activeRow = null;
            foreach (UltraGridRow row in added)
                RaiseInitializeRow(row);
            RebuildView();
        }

        /// <summary>Shows only the rows that meet the band's column filters.</summary>
        internal void ApplyFilters()
        {
            Resync();
        }

        /// <summary>Orders the rows by the sorted columns of the band (stable).</summary>
        internal void SortRows()
        {
            List<UltraGridRow> sorted = new List<UltraGridRow>(rows);
            IOrderedEnumerable<UltraGridRow> order = null;
            foreach (UltraGridColumn column in Band.SortedColumns)
            {
                UltraGridColumn key = column;
                Func<UltraGridRow, object> value = r => r.DataRow[key.Key] == DBNull.Value ? null : r.DataRow[key.Key];
                bool descending = key.SortIndicator == SortIndicator.Descending;
                order = order == null
                    ? (descending ? sorted.OrderByDescending(value, Comparer<object>.Default) : sorted.OrderBy(value, Comparer<object>.Default))
                    : (descending ? order.ThenByDescending(value, Comparer<object>.Default) : order.ThenBy(value, Comparer<object>.Default));
            }
            if (order == null)
                return;
            rows.Clear();
            rows.AddRange(order.ToList());
            RebuildView();
        }

        private void RaiseInitializeRow(UltraGridRow row)
        {
            if (InitializeRow == null || !EventManager.Enabled || initializingRow)
                return;
            initializingRow = true;
            try
            {
                InitializeRow(this, new InitializeRowEventArgs(row));
            }
            finally
            {
                initializingRow = false;
            }
        }

        /// <summary>Builds the view's columns and the rows that are not hidden.</summary>
        internal void RebuildView()
        {
            if (binding)
                return;
            filling = true;
            try
            {
                view.Rows.Clear();
                view.Columns.Clear();
                UltraGridBand band = Band;
                if (band != null)
                {
                    foreach (UltraGridColumn column in band.ShownOrder)
                        view.Columns.Add(column.CreateViewColumn());
                }
                foreach (UltraGridRow row in rows)
                {
                    row.ViewRow = null;
                    if (row.Hidden || view.Columns.Count == 0)
                        continue;
                    row.ViewRow = view.Rows[view.Rows.Add()];
                    row.ViewRow.Tag = row;
                    FillViewRow(row);
                }
                view.RowHeadersVisible = DisplayLayout.Override.RowSelectors != DefaultableBoolean.False;
            }
            finally
            {
                filling = false;
            }
            SyncCurrentCell();
            RebuildChildView();
        }

        /// <summary>Shows the row's values, cell images and tooltips.</summary>
        internal void FillViewRow(UltraGridRow row)
        {
            if (row.ViewRow == null || (row.ViewRow.DataGridView != view && row.ViewRow.DataGridView != childView) || binding)
                return;
            bool wasFilling = filling;
            filling = true;
            try
            {
                foreach (UltraGridColumn column in row.Band.Columns)
                {
                    UltraGridCell cell = row.Cells[column.Key];
                    DataGridViewCell viewCell = row.ViewRow.Cells[column.ViewColumn.Index];
                    object value = cell.Value;
                    if (column.Style == ColumnStyle.Image)
                        viewCell.Value = cell.Appearance.ImageBackground ?? cell.Appearance.Image as Image;
                    else if (column.ViewColumn is DataGridViewComboBoxColumn)
                    {
                        string text = value == DBNull.Value ? string.Empty : column.ValueList.TextOf(value);
                        if (!((DataGridViewComboBoxColumn)column.ViewColumn).Items.Contains(text))
                            ((DataGridViewComboBoxColumn)column.ViewColumn).Items.Add(text);
                        viewCell.Value = text;
                    }
                    else if (column.ViewColumn is DataGridViewCheckBoxColumn)
                        viewCell.Value = value is bool && (bool)value;
                    else
                        viewCell.Value = column.FormatValue(value);
                    viewCell.ToolTipText = cell.ToolTipText ?? string.Empty;
                    viewCell.Style.BackColor = cell.BackColor.IsEmpty ? row.Appearance.BackColor : cell.BackColor;
                    // A view cell once set no longer follows its row and column (Mono): it is set only where it differs.
                    bool readOnly = cell.Activation != Activation.AllowEdit || row.Activation != Activation.AllowEdit || column.ViewColumn.ReadOnly;
                    if (viewCell.ReadOnly != readOnly)
                        viewCell.ReadOnly = readOnly;
                }
            }
            finally
            {
                filling = wasFilling;
            }
        }

        private void SyncCurrentCell()
        {
            bool wasFilling = filling;
            filling = true;
            try
            {
                DataGridViewCell current = null;
                if (activeRow != null && activeRow.ViewRow != null && activeRow.ViewRow.DataGridView == view)
                    foreach (DataGridViewCell cell in activeRow.ViewRow.Cells)
                        if (cell.Visible && current == null)
                            current = cell;
                view.CurrentCell = current;
                if (current == null)
                    view.ClearSelection();
            }
            finally
            {
                filling = wasFilling;
            }
        }

        /// <summary>
        /// The inner view. A new binding context (a list control put somewhere in the window
        /// makes one) moves the view's current cell to the first row: that is not the user's
        /// choice, so the active row stays.
        /// </summary>
        private class GridView : DataGridView
        {
            internal bool Rebinding { get; private set; }

            protected override void OnBindingContextChanged(EventArgs e)
            {
                Rebinding = true;
                try
                {
                    base.OnBindingContextChanged(e);
                }
                finally
                {
                    Rebinding = false;
                }
            }
        }

        private void View_CurrentCellChanged(object sender, EventArgs e)
        {
            if (((GridView)view).Rebinding)
                return;
            if (filling)
                activeCell = null;
            else if (view.CurrentRow != null)
            {
                ActiveRow = view.CurrentRow.Tag as UltraGridRow;
                ActiveCell = ViewCell();
            }
        }

        private void View_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (filling || e.RowIndex < 0)
                return;
            UltraGridRow row = (UltraGridRow)view.Rows[e.RowIndex].Tag;
            object value = view.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            UltraGridColumn column = (UltraGridColumn)view.Columns[e.ColumnIndex].Tag;
            if (column.ValueList != null)
                value = column.ValueList.ValueOf(value);
            try
            {
                if (CellChange != null)
                {
                    UltraGridCell cell = row.Cells[view.Columns[e.ColumnIndex].Name];
                    cell.EditText = Convert.ToString(value);
                    try
                    {
                        CellChange(this, new CellEventArgs(cell));
                    }
                    finally
                    {
                        cell.EditText = null;
                    }
                }
                row.Cells[view.Columns[e.ColumnIndex].Name].Value = "".Equals(value) ? DBNull.Value : value;
            }
            catch (Exception ex)
            {
                FillViewRow(row);
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>The part of the grid at a cell of the view (column -1 is the row selector), or null.</summary>
        private UIElement ElementAt(DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return null;
            UltraGridRow row = (UltraGridRow)view.Rows[e.RowIndex].Tag;
            if (e.ColumnIndex < 0)
                return new RowSelectorUIElement(row);
            return new CellUIElement(row.Cells[view.Columns[e.ColumnIndex].Name]);
        }

        /// <summary>The cell element at a point of the grid (client coordinates), or null.</summary>
        internal UIElement CellElementFromPoint(Point point)
        {
            DataGridView.HitTestInfo hit = view.HitTest(point.X - view.Left, point.Y - view.Top);
            if (hit.RowIndex < 0 || hit.ColumnIndex < 0)
                return null;
            UIElement element = ElementAt(new DataGridViewCellEventArgs(hit.ColumnIndex, hit.RowIndex));
            Rectangle rect = view.GetCellDisplayRectangle(hit.ColumnIndex, hit.RowIndex, false);
            rect.Offset(view.Left, view.Top);
            element.Rect = rect;
            return element;
        }

        private void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (DrawFilter == null || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            UIElement element = ElementAt(new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
            element.Rect = e.CellBounds;
            UIElementDrawParams drawParams = new UIElementDrawParams(e.Graphics, element);
            if ((DrawFilter.GetPhasesToFilter(ref drawParams) & DrawPhase.BeforeDrawForeground) == 0)
                return;
            e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
            e.Handled = DrawFilter.DrawElement(DrawPhase.BeforeDrawForeground, ref drawParams);
        }

        /// <summary>Raises MouseLeaveElement and MouseEnterElement as the pointer moves from one row selector or cell to another.</summary>
        private void View_MouseMove(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = view.HitTest(e.X, e.Y);
            int column = hit.Type == DataGridViewHitTestType.RowHeader ? -1 : hit.Type == DataGridViewHitTestType.Cell ? hit.ColumnIndex : -2;
            int row = column == -2 ? -1 : hit.RowIndex;
            if (row == hoveredRow && column == hoveredColumn)
                return;
            LeaveHoveredElement();
            hoveredRow = row;
            hoveredColumn = column;
            hoveredElement = ElementAt(new DataGridViewCellEventArgs(column, row));
            if (hoveredElement != null && MouseEnterElement != null)
                MouseEnterElement(this, new UIElementEventArgs(hoveredElement));
        }

        private void LeaveHoveredElement()
        {
            if (hoveredElement != null && MouseLeaveElement != null)
                MouseLeaveElement(this, new UIElementEventArgs(hoveredElement));
            hoveredElement = null;
            hoveredRow = hoveredColumn = -1;
        }

        private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            UltraGridRow row = rows.Find(r => r.DataRow == e.Row);
            if (row == null || e.Row.RowState == DataRowState.Detached || e.Row.RowState == DataRowState.Deleted)
                Resync();
            else if (e.Action != DataRowAction.Commit)
            {
                RaiseInitializeRow(row);
                FillViewRow(row);
            }
        }

        private void Columns_CollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            if (e.Action == System.ComponentModel.CollectionChangeAction.Add && Band != null)
                Band.AddColumn((DataColumn)e.Element);
        }

        private void Table_TableCleared(object sender, DataTableClearEventArgs e)
        {
            Resync();
        }

        private void View_Paint(object sender, PaintEventArgs e)
        {
            if (view.Rows.Count > 0)
                return;
            string text = Resources.Customizer.GetCustomizedString("NoRowsText") ?? "No rows to display";
            Rectangle area = view.ClientRectangle;
            area.Y += view.ColumnHeadersVisible && view.Columns.Count > 0 ? view.ColumnHeadersHeight + 8 : 8;
            TextRenderer.DrawText(e.Graphics, text, Font, area, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.Top);
        }
    }
}
