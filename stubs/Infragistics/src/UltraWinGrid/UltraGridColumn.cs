// Stand-in for the Infragistics UltraGridColumn and ColumnHeader, written for this project.
using System;
using System.Data;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridColumn : Infragistics.Shared.IKeyedSubObject
    {
        private string format;
        private Appearance cellButtonAppearance;
        private readonly UltraGridBand band;
        private readonly DataColumn dataColumn;
        private int width = 100;
        private bool hidden;
        private ColumnStyle style;
        private Activation cellActivation;
        private ValueList valueList;
        private SortIndicator sortIndicator;

        internal UltraGridColumn(UltraGridBand band, DataColumn dataColumn, bool unbound)
            : this(band, dataColumn)
        {
            IsUnbound = unbound;
        }

        /// <summary>Added by Columns.Add: not a column of the table.</summary>
        internal bool IsUnbound { get; private set; }

        internal UltraGridColumn(UltraGridBand band, DataColumn dataColumn)
        {
            this.band = band;
            this.dataColumn = dataColumn;
            Header = new ColumnHeader(this, dataColumn.Caption);
        }

        internal DataGridViewColumn ViewColumn { get; private set; }

        public string Key
        {
            get { return dataColumn.ColumnName; }
        }

        public ColumnHeader Header { get; private set; }

        public int Width
        {
            get { return width; }
            set { width = value; Apply(); }
        }

        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; Apply(); }
        }

        /// <summary>Kept only: the stand-in never sizes a column by itself, as with None.</summary>
        public ColumnAutoSizeMode AutoSizeMode { get; set; }

        /// <summary>Image shows each cell's Appearance.ImageBackground instead of its value.</summary>
        public ColumnStyle Style
        {
            get { return style; }
            set
            {
                if (style == value)
                    return;
                style = value;
                band.Grid.RebuildView();
            }
        }

        /// <summary>The cells show the texts of this list's items and pick their values from a drop-down.</summary>
        public ValueList ValueList
        {
            get { return valueList; }
            set
            {
                valueList = value;
                band.Grid.RebuildView();
            }
        }

        /// <summary>Kept only; the cells show their values as they are.</summary>
        public string MaskInput { get; set; }

        /// <summary>Kept only, as are the three mask modes and PadChar: the cells show their values as they are.</summary>
        public MaskMode MaskDataMode { get; set; }

        public MaskMode MaskClipMode { get; set; }

        public MaskMode MaskDisplayMode { get; set; }

        public char PadChar { get; set; }

        /// <summary>Kept only; a cell shows its value on one line.</summary>
        public DefaultableBoolean CellMultiLine { get; set; }

        /// <summary>Kept only; the cells have the look of the grid.</summary>
        public Appearance CellAppearance
        {
            get { return cellAppearance ?? (cellAppearance = new Appearance()); }
        }

        private Appearance cellAppearance;

        /// <summary>Kept only: the stand-in shows the drop-down button of a ValueList column always.</summary>
        public ButtonDisplayStyle ButtonDisplayStyle { get; set; }

        /// <summary>Format of the cells' values (as in ToString(format)).</summary>
        public string Format
        {
            get { return format; }
            set { format = value; band.Grid.RebuildView(); }
        }

        /// <summary>Kept only; the stand-in draws no cell buttons.</summary>
        public Appearance CellButtonAppearance
        {
            get { return cellButtonAppearance ?? (cellButtonAppearance = new Appearance()); }
        }

        /// <summary>Kept only; the stand-in has no filter row.</summary>
        public DefaultableBoolean AllowRowFiltering { get; set; }

        /// <summary>The value as the column shows it.</summary>
        internal string FormatValue(object value)
        {
            IFormattable formattable = value as IFormattable;
            return format != null && formattable != null ? formattable.ToString(format, null) : System.Convert.ToString(value);
        }

        /// <summary>NoEdit makes the column read-only.</summary>
        public Activation CellActivation
        {
            get { return cellActivation; }
            set { cellActivation = value; Apply(); }
        }

        /// <summary>Ascending or Descending sorts the rows by the column.</summary>
        public SortIndicator SortIndicator
        {
            get { return sortIndicator; }
            set
            {
                sortIndicator = value;
                band.SortedColumns.Set(this, value == SortIndicator.Ascending || value == SortIndicator.Descending);
            }
        }

        internal void StoreWidth(int value)
        {
            width = value;
        }

        internal DataGridViewColumn CreateViewColumn()
        {
            if (style == ColumnStyle.Button)
                ViewColumn = new DataGridViewButtonColumn { Text = "...", UseColumnTextForButtonValue = true };
            else if (style == ColumnStyle.Image)
                ViewColumn = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Normal, DefaultCellStyle = { NullValue = null } };
            else if (valueList != null)
            {
                DataGridViewComboBoxColumn combo = new DataGridViewComboBoxColumn { DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton, FlatStyle = FlatStyle.Flat };
                combo.Items.Add(string.Empty);
                foreach (ValueListItem item in valueList.ValueListItems)
                    combo.Items.Add(item.DisplayText);
                ViewColumn = combo;
            }
            else if (dataColumn.DataType == typeof(bool))
                ViewColumn = new DataGridViewCheckBoxColumn();
            else
                ViewColumn = new DataGridViewTextBoxColumn { ValueType = typeof(string) };
            ViewColumn.Name = Key;
            ViewColumn.Tag = this;
            ViewColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            Apply();
            return ViewColumn;
        }

        internal void Apply()
        {
            if (ViewColumn == null)
                return;
            ViewColumn.HeaderText = Header.Caption;
            ViewColumn.Width = width;
            ViewColumn.Visible = !hidden;
            ViewColumn.ReadOnly = cellActivation == Activation.NoEdit || band.Grid.DisplayLayout.Override.AllowUpdate == DefaultableBoolean.False;
        }

        internal int VisiblePosition
        {
            get { return band.PositionOf(this); }
            set { band.Move(this, value); }
        }
    }

    public class ColumnHeader
    {
        private readonly UltraGridColumn column;
        private string caption;

        internal ColumnHeader(UltraGridColumn column, string caption)
        {
            this.column = column;
            this.caption = caption;
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; column.Apply(); }
        }

        /// <summary>Place among all columns of the band, hidden ones counted; setting it moves the others along.</summary>
        public int VisiblePosition
        {
            get { return column.VisiblePosition; }
            set { column.VisiblePosition = value; }
        }
    }
}
