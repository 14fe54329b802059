// Stand-in for the Infragistics UltraCombo, written for this project.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A drop-down list of the rows of a DataTable (or of the items of a list, as a table of one
    /// column "Value"), each shown by its first column; the rows are
    /// the rows of an inner grid, and the active row is the chosen one. The pointer events of the
    /// list's cells (MouseEnterElement, MouseLeaveElement) are not raised: the list has no cell
    /// elements.
    /// </summary>
    public class UltraCombo : ComboBox
    {
        private readonly UltraGrid grid = new UltraGrid();
        private DataTable table;
        private object dataSource;
        private bool syncing;

        public UltraCombo()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            grid.AfterRowActivate += delegate { Sync(() => SelectedIndex = grid.ActiveRow == null ? -1 : Rows.IndexOf(grid.ActiveRow)); };
            DropDown += delegate
            {
                if (BeforeDropDown != null)
                    BeforeDropDown(this, new CancelEventArgs());
                if (AfterDropDown != null)
                    AfterDropDown(this, EventArgs.Empty);
            };
            DropDownClosed += delegate { if (AfterCloseUp != null) AfterCloseUp(this, EventArgs.Empty); };
        }

        public event EventHandler AfterCloseUp;

        public event EventHandler AfterDropDown;

        /// <summary>The list is about to drop down.</summary>
        public event CancelEventHandler BeforeDropDown;

        public event UIElementEventHandler MouseEnterElement;

        public event UIElementEventHandler MouseLeaveElement;

        /// <summary>A DataTable, whose later changes of rows show in the list, or a list of values.</summary>
        public new object DataSource
        {
            get { return dataSource; }
            set
            {
                if (table != null)
                {
                    table.RowChanged -= Table_Changed;
                    table.TableCleared -= Table_Changed;
                }
                dataSource = value;
                table = value as DataTable ?? ValuesTable(value as IList);
                // The grid activates its first row as it binds: the list is filled after.
                Sync(() => grid.DataSource = table);
                if (table != null)
                {
                    table.RowChanged += Table_Changed;
                    table.TableCleared += Table_Changed;
                }
                FillItems();
            }
        }

        /// <summary>The layout of the list's grid.</summary>
        public UltraGridLayout DisplayLayout
        {
            get { return grid.DisplayLayout; }
        }

        public RowsCollection Rows
        {
            get { return grid.Rows; }
        }

        /// <summary>The chosen row, or null.</summary>
        public UltraGridRow ActiveRow
        {
            get { return grid.ActiveRow; }
        }

        /// <summary>The chosen row, or null (the same as ActiveRow).</summary>
        public UltraGridRow SelectedRow
        {
            get { return grid.ActiveRow; }
        }

        /// <summary>The text of the chosen row; setting a row's text chooses it, another text chooses none.</summary>
        public override string Text
        {
            get { return base.Text; }
            set { SelectedIndex = FindStringExact(value ?? string.Empty); }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            Sync(() => grid.ActiveRow = SelectedIndex < 0 || SelectedIndex >= Rows.Count ? null : Rows[SelectedIndex]);
            base.OnSelectedIndexChanged(e);
        }

        private static DataTable ValuesTable(IList values)
        {
            if (values == null)
                return null;
            DataTable valuesTable = new DataTable();
            valuesTable.Columns.Add("Value", typeof(object));
            foreach (object value in values)
                valuesTable.Rows.Add(value);
            return valuesTable;
        }

        private void Table_Changed(object sender, EventArgs e)
        {
            FillItems();
        }

        private void FillItems()
        {
            Sync(() =>
            {
                Items.Clear();
                foreach (UltraGridRow row in Rows)
                    Items.Add(Convert.ToString(row.Cells[table.Columns[0].ColumnName].Value));
                SelectedIndex = grid.ActiveRow == null ? -1 : Rows.IndexOf(grid.ActiveRow);
            });
        }

        private void Sync(Action action)
        {
            if (syncing)
                return;
            syncing = true;
            try
            {
                action();
            }
            finally
            {
                syncing = false;
            }
        }
    }
}
