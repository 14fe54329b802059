// Stand-in for the Infragistics UltraCombo, written for this project.
using System;
using System.Data;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A drop-down list of the rows of a DataTable, each shown by its first column; the rows are
    /// the rows of an inner grid, and the active row is the chosen one. The pointer events of the
    /// list's cells (MouseEnterElement, MouseLeaveElement) are not raised: the list has no cell
    /// elements.
    /// </summary>
    public class UltraCombo : ComboBox
    {
        private readonly UltraGrid grid = new UltraGrid();
        private DataTable table;
        private bool syncing;

        public UltraCombo()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            grid.AfterRowActivate += delegate { Sync(() => SelectedIndex = grid.ActiveRow == null ? -1 : Rows.IndexOf(grid.ActiveRow)); };
            DropDown += delegate { if (AfterDropDown != null) AfterDropDown(this, EventArgs.Empty); };
            DropDownClosed += delegate { if (AfterCloseUp != null) AfterCloseUp(this, EventArgs.Empty); };
        }

        public event EventHandler AfterCloseUp;

        public event EventHandler AfterDropDown;

        public event UIElementEventHandler MouseEnterElement;

        public event UIElementEventHandler MouseLeaveElement;

        /// <summary>A DataTable; later changes of its rows show in the list.</summary>
        public new object DataSource
        {
            get { return table; }
            set
            {
                if (table != null)
                {
                    table.RowChanged -= Table_Changed;
                    table.TableCleared -= Table_Changed;
                }
                table = value as DataTable;
                grid.DataSource = table;
                if (table != null)
                {
                    table.RowChanged += Table_Changed;
                    table.TableCleared += Table_Changed;
                }
                FillItems();
            }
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
