// Stand-in for the Infragistics UltraGridLayout, UltraGridOverride and BandsCollection, written for this project.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridLayout
    {
        internal UltraGridLayout(UltraGrid grid)
        {
            Bands = new BandsCollection();
            Override = new UltraGridOverride(grid);
            ValueLists = new ValueListsCollection();
        }

        /// <summary>Lists of values that columns show by their texts.</summary>
        public ValueListsCollection ValueLists { get; private set; }

        /// <summary>Band 0 describes the bound table; empty while nothing is bound.</summary>
        public BandsCollection Bands { get; private set; }

        public UltraGridOverride Override { get; private set; }
    }

    public class BandsCollection : ReadOnlyCollection<UltraGridBand>
    {
        internal BandsCollection() : base(new List<UltraGridBand>())
        {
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

        /// <summary>False makes every cell read-only.</summary>
        public DefaultableBoolean AllowUpdate
        {
            get { return allowUpdate; }
            set { allowUpdate = value; grid.RebuildView(); }
        }

        /// <summary>False hides the row selectors (the column marking the active and the edited row).</summary>
        public DefaultableBoolean RowSelectors
        {
            get { return rowSelectors; }
            set { rowSelectors = value; grid.RebuildView(); }
        }
    }
}
