// Stand-in for the Infragistics UltraGridLayout, UltraGridOverride and BandsCollection, written for this project.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridLayout
    {
        internal UltraGridLayout(UltraGrid grid)
        {
            Bands = new BandsCollection();
            Override = new UltraGridOverride(grid);
            ValueLists = new ValueListsCollection();
            AddNewBox = new AddNewBox();
            GroupByBox = new GroupByBox();
            UIElement = new GridUIElement(grid);
        }

        /// <summary>The grid's main element; ElementFromPoint gives the cell at a point.</summary>
        public UIElement UIElement { get; private set; }

        /// <summary>The add-new box; the stand-in shows none.</summary>
        public AddNewBox AddNewBox { get; private set; }

        /// <summary>The group-by box; the stand-in shows none.</summary>
        public GroupByBox GroupByBox { get; private set; }

        /// <summary>Writes the columns of band 0: key, caption, hidden, position, width, a line each.</summary>
        public void Save(Stream stream)
        {
            StreamWriter writer = new StreamWriter(stream);
            if (Bands.Count > 0)
                foreach (UltraGridColumn column in Bands[0].Columns)
                    writer.WriteLine(string.Join("\t", column.Key, column.Header.Caption, column.Hidden, column.Header.VisiblePosition, column.Width));
            writer.Flush();
        }

        /// <summary>Applies a layout written by Save to the columns of band 0 that have those keys.</summary>
        public void Load(Stream stream)
        {
            StreamReader reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Split('\t');
                if (Bands.Count == 0 || !Bands[0].Columns.Exists(parts[0]))
                    continue;
                UltraGridColumn column = Bands[0].Columns[parts[0]];
                column.Header.Caption = parts[1];
                column.Hidden = bool.Parse(parts[2]);
                column.Header.VisiblePosition = int.Parse(parts[3]);
                column.Width = int.Parse(parts[4]);
            }
        }

        /// <summary>Lists of values that columns show by their texts.</summary>
        public ValueListsCollection ValueLists { get; private set; }

        /// <summary>Band 0 describes the bound table; empty while nothing is bound.</summary>
        public BandsCollection Bands { get; private set; }

        public UltraGridOverride Override { get; private set; }
    }

    public class AddNewBox
    {
        public bool Hidden { get; set; }
    }

    public class GroupByBox
    {
        public bool Hidden { get; set; }
    }

    public class BandsCollection : ReadOnlyCollection<UltraGridBand>
    {
        internal BandsCollection() : base(new List<UltraGridBand>())
        {
        }

        internal void Add(UltraGridBand band)
        {
            Items.Add(band);
        }

        internal void Set(UltraGridBand band)
        {
            Items.Clear();
            if (band != null)
                Items.Add(band);
        }
    }

    public class UltraGridOverride
    {
        private readonly UltraGrid grid;
        private DefaultableBoolean allowUpdate;
        private DefaultableBoolean rowSelectors;

        internal UltraGridOverride(UltraGrid grid)
        {
            this.grid = grid;
        }

        /// <summary>Kept only: the stand-in deletes rows by code only.</summary>
        public DefaultableBoolean AllowDelete { get; set; }

        /// <summary>Kept only: the stand-in's columns are not moved by the user.</summary>
        public AllowColMoving AllowColMoving { get; set; }

        /// <summary>Kept only: the stand-in adds no rows from the grid.</summary>
        public AllowAddNew AllowAddNew { get; set; }

        /// <summary>False makes every cell read-only.</summary>
        public DefaultableBoolean AllowUpdate
        {
            get { return allowUpdate; }
            set { allowUpdate = value; grid.RebuildView(); }
        }

        /// <summary>False hides the row selectors (the column marking the active and the edited row).</summary>
        /// <summary>Single: one row at a time can be selected.</summary>
        public SelectType SelectTypeRow { get; set; }

        /// <summary>Where column totals are shown; kept only.</summary>
        public SummaryDisplayAreas SummaryDisplayArea { get; set; }

        /// <summary>Kept only: the stand-in has no filter row.</summary>
        public DefaultableBoolean AllowRowFiltering { get; set; }

        public DefaultableBoolean RowSelectors
        {
            get { return rowSelectors; }
            set { rowSelectors = value; grid.RebuildView(); }
        }
    }

    internal class GridUIElement : UIElement
    {
        private readonly UltraGrid grid;

        public GridUIElement(UltraGrid grid)
        {
            this.grid = grid;
        }

        public override UIElement ElementFromPoint(System.Drawing.Point point)
        {
            return grid.CellElementFromPoint(point);
        }
    }
}
