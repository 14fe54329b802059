// Stand-in for the Infragistics UltraGridRow, RowsCollection and CellsCollection, written for this project.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridRow
    {
        private bool hidden;
        private Appearance appearance;

        internal UltraGridRow(UltraGrid grid, DataRow dataRow)
        {
            Grid = grid;
            DataRow = dataRow;
            Cells = new CellsCollection(this);
        }

        internal UltraGrid Grid { get; private set; }

        private UltraGridBand band;
        private ChildBandsCollection childBands;

        /// <summary>Band 0, or the child band of a child row.</summary>
        public UltraGridBand Band
        {
            get { return band ?? Grid.DisplayLayout.Bands[0]; }
            internal set { band = value; }
        }

        /// <summary>The row of band 0 whose child this row is, or null.</summary>
        public UltraGridRow ParentRow { get; internal set; }

        /// <summary>The rows of the child band under this row; null if the grid has no child band.</summary>
        public ChildBandsCollection ChildBands
        {
            get
            {
                if (childBands == null && ParentRow == null && Grid.ChildBand != null)
                    childBands = new ChildBandsCollection(Grid.CreateChildRows(this));
                return childBands;
            }
        }

        /// <summary>The position of the row among the rows of its band (under its parent).</summary>
        public int Index
        {
            get { return ParentRow == null ? Grid.Rows.IndexOf(this) : ParentRow.ChildBands[0].Rows.IndexOf(this); }
        }

        internal DataRow DataRow { get; private set; }

        internal DataGridViewRow ViewRow { get; set; }

        public CellsCollection Cells { get; private set; }

        /// <summary>Every row of the stand-in is a data row (no group-by or summary rows).</summary>
        public bool IsDataRow
        {
            get { return true; }
        }

        /// <summary>The stand-in's new-row line is the view's own, not an UltraGridRow: never true.</summary>
        public bool IsAddRow
        {
            get { return false; }
        }

        /// <summary>Look of the row; BackColor colours its cells.</summary>
        public Appearance Appearance
        {
            get
            {
                if (appearance == null)
                {
                    appearance = new Appearance();
                    appearance.Changed += delegate { Grid.FillViewRow(this); };
                }
                return appearance;
            }
        }

        /// <summary>Whether the row is among the selected rows.</summary>
        public bool Selected { get; set; }

        /// <summary>A hidden row stays in Rows but is not shown.</summary>
        public bool Hidden
        {
            get { return hidden; }
            set
            {
                if (hidden == value)
                    return;
                hidden = value;
                Grid.RebuildView();
            }
        }

        /// <summary>The stand-in has no row filters: no row is filtered out.</summary>
        public bool IsFilteredOut
        {
            get { return false; }
        }

        /// <summary>Deletes the row's DataRow from the table, without a prompt.</summary>
        /// <summary>Commits the pending edit of the row to the table.</summary>
        public bool Update()
        {
            DataRow.EndEdit();
            return true;
        }

        /// <summary>Disabled: the row's cells are not edited.</summary>
        public Activation Activation
        {
            get { return activation; }
            set
            {
                activation = value;
                if (ViewRow != null)
                    ViewRow.ReadOnly = value != Activation.AllowEdit;
                Grid.FillViewRow(this);
            }
        }

        private Activation activation;

        /// <summary>Makes the row the active row.</summary>
        public void Activate()
        {
            Grid.ActiveRow = this;
        }

        /// <summary>Shows the row's values again; FireInitializeRow also raises InitializeRow.</summary>
        public void Refresh(RefreshRow action)
        {
            Grid.RefreshRow(this, action == RefreshRow.FireInitializeRow);
        }

        public bool Delete()
        {
            DataRow.Delete();
            return true;
        }

        /// <summary>Deletes the row's DataRow from the table; the stand-in never prompts.</summary>
        public bool Delete(bool displayPrompt)
        {
            return Delete();
        }
    }

    public class RowsCollection : ReadOnlyCollection<UltraGridRow>
    {
        internal RowsCollection(IList<UltraGridRow> rows) : base(rows)
        {
        }

        /// <summary>Enumerates a copy of the rows, so that rows may be deleted meanwhile.</summary>
        public new IEnumerator<UltraGridRow> GetEnumerator()
        {
            return new List<UltraGridRow>(Items).GetEnumerator();
        }

        /// <summary>The index-th row that is not hidden, or null.</summary>
        public UltraGridRow GetRowAtVisibleIndex(int index)
        {
            foreach (UltraGridRow row in this)
                if (!row.Hidden && index-- == 0)
                    return row;
            return null;
        }
    }

    public class CellsCollection
    {
        private readonly UltraGridRow row;
        private readonly Dictionary<string, UltraGridCell> cells = new Dictionary<string, UltraGridCell>(System.StringComparer.OrdinalIgnoreCase);

        internal CellsCollection(UltraGridRow row)
        {
            this.row = row;
        }

        /// <summary>Whether the row's band has a column with this key.</summary>
        public bool Contains(string key)
        {
            return row.Band.Columns.Exists(key);
        }

        /// <summary>The cell of the column at this index of the row's band.</summary>
        public UltraGridCell this[int index]
        {
            get { return this[row.Band.Columns[index].Key]; }
        }

        public bool Exists(string key)
        {
            return Contains(key);
        }

        /// <summary>The cell of the column with this key; KeyNotFoundException for an unknown key.</summary>
        public UltraGridCell this[string key]
        {
            get
            {
                UltraGridCell cell;
                if (!cells.TryGetValue(key, out cell))
                    cells.Add(key, cell = new UltraGridCell(row, row.Band.Columns[key]));
                return cell;
            }
        }
    }
}
