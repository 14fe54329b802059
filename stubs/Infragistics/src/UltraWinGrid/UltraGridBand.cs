// Stand-in for the Infragistics UltraGridBand and ColumnsCollection, written for this project.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>The columns of the bound table; Columns keeps table order, Header.VisiblePosition the shown order.</summary>
    public class UltraGridBand
    {
        private readonly List<UltraGridColumn> order = new List<UltraGridColumn>();

        internal UltraGridBand(UltraGrid grid, DataTable table)
        {
            Grid = grid;
            this.table = table;
            Key = table.TableName;
            Header = new BandHeader();
            Columns = new ColumnsCollection(this);
            SortedColumns = new SortedColumnsCollection(this);
            ColumnFilters = new ColumnFiltersCollection(this);
            foreach (DataColumn dataColumn in table.Columns)
            {
                UltraGridColumn column = new UltraGridColumn(this, dataColumn);
                Columns.Add(column);
                order.Add(column);
            }
        }

        internal UltraGrid Grid { get; private set; }

        private readonly DataTable table;

        /// <summary>Добавляет в таблицу полосы новую строку; строка первой полосы становится активной.</summary>
        public UltraGridRow AddNew()
        {
            table.Rows.Add(table.NewRow());
            if (Grid.Rows.Count == 0 || Grid.Rows[0].Band != this)
                return null;
            Grid.ActiveRow = Grid.Rows[Grid.Rows.Count - 1];
            return Grid.ActiveRow;
        }

        private bool hidden;

        /// <summary>A hidden child band shows no list of child rows.</summary>
        public bool Hidden
        {
            get { return hidden; }
            set
            {
                hidden = value;
                Grid.ShowChildBand(this);
            }
        }

        private UltraGridOverride bandOverride;

        /// <summary>The table's name for band 0, the relation's name for a child band.</summary>
        public string Key { get; internal set; }

        public int Index
        {
            get { return Grid.DisplayLayout.Bands.IndexOf(this); }
        }

        /// <summary>The relation of a child band to band 0, or null.</summary>
        internal DataRelation Relation { get; set; }

        /// <summary>Kept only; the stand-in shows a band without a caption.</summary>
        public BandHeader Header { get; private set; }

        /// <summary>Kept only.</summary>
        public bool HeaderVisible { get; set; }

        /// <summary>Kept only: the stand-in shows the column headers always.</summary>
        public bool ColHeadersVisible { get; set; }

        /// <summary>Kept only: the stand-in shows the rows of a card view as rows.</summary>
        public bool CardView { get; set; }

        public CardSettings CardSettings
        {
            get { return cardSettings ?? (cardSettings = new CardSettings()); }
        }

        private CardSettings cardSettings;

        /// <summary>Settings of the band (kept apart from the grid's).</summary>
        public UltraGridOverride Override
        {
            get { return bandOverride ?? (bandOverride = new UltraGridOverride(Grid)); }
        }

        /// <summary>A column added to the bound table after binding.</summary>
        internal void AddColumn(DataColumn dataColumn)
        {
            UltraGridColumn column = new UltraGridColumn(this, dataColumn);
            Columns.Add(column);
            order.Add(column);
            Grid.RebuildView();
        }

        public ColumnsCollection Columns { get; private set; }

        /// <summary>Totals of columns; kept only, the stand-in shows no summary row.</summary>
        public SummarySettingsCollection Summaries
        {
            get { return summaries ?? (summaries = new SummarySettingsCollection()); }
        }

        private SummarySettingsCollection summaries;

        public SortedColumnsCollection SortedColumns { get; private set; }

        public ColumnFiltersCollection ColumnFilters { get; private set; }

        internal void AddToOrder(UltraGridColumn column)
        {
            order.Add(column);
            Grid.RebuildView();
        }

        internal int PositionOf(UltraGridColumn column)
        {
            return order.IndexOf(column);
        }

        internal void Move(UltraGridColumn column, int position)
        {
            order.Remove(column);
            order.Insert(System.Math.Max(0, System.Math.Min(position, order.Count)), column);
            Grid.RebuildView();
        }

        /// <summary>The columns in shown order.</summary>
        internal IEnumerable<UltraGridColumn> ShownOrder
        {
            get { return order; }
        }
    }

    /// <summary>The columns the rows are sorted by, in order; grouping is shown as sorting.</summary>
    /// <summary>Sizes of the cards of a card view; kept only.</summary>
    public class CardSettings
    {
        public int Width { get; set; }

        public int LabelWidth { get; set; }

        public int MaxCardAreaRows { get; set; }
    }

    public class SortedColumnsCollection : ReadOnlyCollection<UltraGridColumn>
    {
        private readonly UltraGridBand band;

        internal SortedColumnsCollection(UltraGridBand band) : base(new List<UltraGridColumn>())
        {
            this.band = band;
        }

        public UltraGridColumn Add(string key, bool descending, bool groupBy)
        {
            UltraGridColumn column = band.Columns[key];
            column.SortIndicator = descending ? SortIndicator.Descending : SortIndicator.Ascending;
            return column;
        }

        internal void Set(UltraGridColumn column, bool sorted)
        {
            Items.Remove(column);
            if (sorted)
                Items.Add(column);
            band.Grid.SortRows();
        }
    }

    public class ColumnsCollection : KeyedCollection<string, UltraGridColumn>
    {
        private UltraGridBand band;

        internal ColumnsCollection()
            : base(System.StringComparer.OrdinalIgnoreCase)
        {
        }

        internal ColumnsCollection(UltraGridBand band)
            : this()
        {
            this.band = band;
        }

        /// <summary>Adds an unbound column: its cells keep their values in the grid, not in the table.</summary>
        public UltraGridColumn Add(string key)
        {
            UltraGridColumn column = new UltraGridColumn(band, new DataColumn(key), true);
            Add(column);
            band.AddToOrder(column);
            return column;
        }

        public bool Exists(string key)
        {
            return Contains(key);
        }

        protected override string GetKeyForItem(UltraGridColumn item)
        {
            return item.Key;
        }
    }
}
