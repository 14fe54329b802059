// Stand-in for the Infragistics UltraGridCell, written for this project.
using System;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridCell
    {
        private readonly UltraGridRow row;
        private Appearance appearance;
        private string toolTipText;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
        {
            this.row = row;
            Column = column;
        }

        public UltraGridColumn Column { get; private set; }

        private object unboundValue;

        /// <summary>Kept only; the cell is shown in the style of its column.</summary>
        public ColumnStyle Style { get; set; }

        /// <summary>Height of the cell's row on the screen.</summary>
        public int Height
        {
            get { return row.ViewRow == null ? 0 : row.ViewRow.Height; }
        }

        /// <summary>The value in the bound DataRow (DBNull for null); setting it writes the DataRow.</summary>
        public object Value
        {
            get { return Column.IsUnbound ? unboundValue ?? DBNull.Value : row.DataRow[Column.Key]; }
            set
            {
                if (Column.IsUnbound)
                    unboundValue = value;
                else
                {
                    row.DataRow[Column.Key] = value ?? DBNull.Value;
                    row.Grid.OnAfterCellUpdate(this);
                }
            }
        }

        /// <summary>The text being edited, or the value as text.</summary>
        public string Text
        {
            get { return EditText ?? Convert.ToString(Value); }
        }

        internal string EditText { get; set; }

        public UltraGridRow Row
        {
            get { return row; }
        }

        public UltraGridBand Band
        {
            get { return row.Band; }
        }

        /// <summary>Kept only: the stand-in has no active cell apart from the view's current cell.</summary>
        public bool Activated { get; set; }

        /// <summary>The cell's own BackColor, or Empty.</summary>
        internal System.Drawing.Color BackColor
        {
            get { return appearance == null ? System.Drawing.Color.Empty : appearance.BackColor; }
        }

        public Appearance Appearance
        {
            get
            {
                if (appearance == null)
                {
                    appearance = new Appearance();
                    appearance.Changed += delegate { row.Grid.FillViewRow(row); };
                }
                return appearance;
            }
        }

        /// <summary>The look of the cell's button (its image).</summary>
        public Appearance ButtonAppearance
        {
            get
            {
                if (buttonAppearance == null)
                {
                    buttonAppearance = new Appearance();
                    buttonAppearance.Changed += delegate { row.Grid.FillViewRow(row); };
                }
                return buttonAppearance;
            }
        }

        private Appearance buttonAppearance;

        private Activation activation;

        /// <summary>A cell is read-only in the grid while it or its row is not AllowEdit, or its column is read-only.</summary>
        public Activation Activation
        {
            get { return activation; }
            set { activation = value; row.Grid.FillViewRow(row); }
        }

        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; row.Grid.FillViewRow(row); }
        }
    }
}
