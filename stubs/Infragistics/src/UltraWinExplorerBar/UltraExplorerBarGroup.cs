// Stand-in for the Infragistics UltraExplorerBarGroup, written for this project.
namespace Infragistics.Win.UltraWinExplorerBar
{
    public class UltraExplorerBarGroup
    {
        public UltraExplorerBarGroup()
        {
            Items = new UltraExplorerBarItemsCollection(this);
            Settings = new UltraExplorerBarGroupSettings();
        }

        internal UltraExplorerBar Bar { get; set; }

        public UltraExplorerBarItemsCollection Items { get; private set; }

        public UltraExplorerBarGroupSettings Settings { get; private set; }

        /// <summary>Header text, shown unless Settings.HeaderVisible is False.</summary>
        public string Text { get; set; }
    }
}
