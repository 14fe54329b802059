// Stand-in for the Infragistics UltraExplorerBarGroup, written for this project.
namespace Infragistics.Win.UltraWinExplorerBar
{
    public class UltraExplorerBarGroup
    {
        private bool expanded = true;

        public UltraExplorerBarGroup()
        {
            Items = new UltraExplorerBarItemsCollection(this);
            Settings = new UltraExplorerBarGroupSettings();
        }

        internal UltraExplorerBar Bar { get; set; }

        public UltraExplorerBarItemsCollection Items { get; private set; }

        public UltraExplorerBarGroupSettings Settings { get; private set; }

        public string Key { get; set; }

        /// <summary>A hidden group shows neither its header nor its items.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (Bar != null)
                    Bar.Rebuild();
            }
        }

        private bool visible = true;

        /// <summary>A collapsed group shows no items.</summary>
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value)
                    return;
                expanded = value;
                if (Bar != null)
                    Bar.Rebuild();
            }
        }

        /// <summary>Header text, shown unless Settings.HeaderVisible is False.</summary>
        public string Text { get; set; }
    }
}
