// Stand-in for the Infragistics UltraGrid: the child band of a DataSet bound with a relation, written for this project.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A DataSet whose first table has a child relation gives band 1, keyed by the relation: each
    /// row of band 0 has the child rows of its DataRow (ChildBands[0].Rows), each raising
    /// InitializeRow. The child rows of the active row (or of the parent of an active child row)
    /// are shown in a second list below the rows of band 0. A cell of a Button column raises
    /// ClickCellButton when clicked, unless its column is Disabled.
    /// </summary>
    public partial class UltraGrid
    {
        private DataGridView childView;
        private UltraGridRow shownParent;

        /// <summary>A button cell was clicked.</summary>
        public event CellEventHandler ClickCellButton;

        internal UltraGridBand ChildBand
        {
            get { return DisplayLayout.Bands.Count > 1 ? DisplayLayout.Bands[1] : null; }
        }

        /// <summary>Kept only: the grid shows every change at once.</summary>
        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        private void BindChildBand(DataSet dataSet)
        {
            shownParent = null;
            if (dataSet == null || table == null || table.ChildRelations.Count == 0)
            {
                if (childView != null)
                    childView.Visible = false;
                return;
            }
            DataRelation relation = table.ChildRelations[0];
            UltraGridBand band = new UltraGridBand(this, relation.ChildTable) { Key = relation.RelationName, Relation = relation };
            DisplayLayout.Bands.Add(band);
            if (childView == null)
            {
                childView = new DataGridView
                {
                    Dock = DockStyle.Bottom, Height = Math.Max(80, Height * 2 / 5), AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                    SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = SystemColors.Window, ShowCellToolTips = true,
                    ReadOnly = true, RowHeadersVisible = false, Name = "childView"
                };
                childView.CurrentCellChanged += delegate
                {
                    if (!filling && childView.CurrentRow != null && childView.CurrentRow.Tag is UltraGridRow)
                        ActiveRow = (UltraGridRow)childView.CurrentRow.Tag;
                };
                childView.CellContentClick += View_CellContentClick;
                Controls.Add(new Splitter { Dock = DockStyle.Bottom });
                Controls.Add(childView);
            }
            childView.Visible = !band.Hidden;
        }

        /// <summary>Shows or hides the list of the child band's rows as the band is (not) hidden.</summary>
        internal void ShowChildBand(UltraGridBand band)
        {
            if (band == ChildBand && childView != null)
                childView.Visible = !band.Hidden;
        }

        /// <summary>The rows of the child band under a row of band 0.</summary>
        internal List<UltraGridRow> CreateChildRows(UltraGridRow parent)
        {
            List<UltraGridRow> children = new List<UltraGridRow>();
            foreach (DataRow dataRow in parent.DataRow.GetChildRows(ChildBand.Relation))
                children.Add(new UltraGridRow(this, dataRow) { Band = ChildBand, ParentRow = parent });
            return children;
        }

        /// <summary>Raises InitializeRow for the child rows of every row of band 0 (none of a hidden band: its rows are never shown).</summary>
        private void InitializeChildRows()
        {
            if (ChildBand == null || ChildBand.Hidden)
                return;
            foreach (UltraGridRow row in rows)
                foreach (UltraGridRow child in row.ChildBands[0].Rows)
                    RaiseInitializeRow(child);
        }

        /// <summary>Shows the child rows of the active row's row of band 0, if another than shown.</summary>
        private void SyncChildView()
        {
            UltraGridRow parent = activeRow == null ? null : activeRow.ParentRow ?? activeRow;
            if (parent != shownParent)
            {
                shownParent = parent;
                RebuildChildView();
            }
        }

        private void RebuildChildView()
        {
            if (childView == null || binding)
                return;
            bool wasFilling = filling;
            filling = true;
            try
            {
                childView.Rows.Clear();
                childView.Columns.Clear();
                if (ChildBand == null)
                    return;
                foreach (UltraGridColumn column in ChildBand.ShownOrder)
                    childView.Columns.Add(column.CreateViewColumn());
                if (shownParent == null || shownParent.ChildBands == null)
                    return;
                foreach (UltraGridRow row in shownParent.ChildBands[0].Rows)
                {
                    row.ViewRow = null;
                    if (row.Hidden)
                        continue;
                    row.ViewRow = childView.Rows[childView.Rows.Add()];
                    row.ViewRow.Tag = row;
                    FillViewRow(row);
                }
                childView.CurrentCell = null;
                if (activeRow != null && activeRow.ViewRow != null && activeRow.ViewRow.DataGridView == childView)
                    foreach (DataGridViewCell cell in activeRow.ViewRow.Cells)
                        if (cell.Visible && childView.CurrentCell == null)
                            childView.CurrentCell = cell;
            }
            finally
            {
                filling = wasFilling;
            }
        }

        private void View_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView source = (DataGridView)sender;
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || !(source.Rows[e.RowIndex].Tag is UltraGridRow))
                return;
            UltraGridColumn column = (UltraGridColumn)source.Columns[e.ColumnIndex].Tag;
            if (column.Style != ColumnStyle.Button || column.CellActivation == Activation.Disabled)
                return;
            UltraGridRow row = (UltraGridRow)source.Rows[e.RowIndex].Tag;
            ActiveRow = row;
            if (ClickCellButton != null)
                ClickCellButton(this, new CellEventArgs(row.Cells[column.Key]));
        }
    }

    /// <summary>The child bands of a row (the stand-in has at most one).</summary>
    public class ChildBandsCollection : ReadOnlyCollection<UltraGridChildBand>
    {
        internal ChildBandsCollection(IList<UltraGridRow> rows) : base(new[] { new UltraGridChildBand(rows) })
        {
        }
    }

    /// <summary>The rows of a child band under one row.</summary>
    public class UltraGridChildBand
    {
        internal UltraGridChildBand(IList<UltraGridRow> rows)
        {
            Rows = new RowsCollection(rows);
        }

        public RowsCollection Rows { get; private set; }
    }

    /// <summary>Header of a band.</summary>
    public class BandHeader
    {
        public BandHeader()
        {
            Appearance = new Appearance();
        }

        public string Caption { get; set; }

        public Appearance Appearance { get; private set; }
    }
}
