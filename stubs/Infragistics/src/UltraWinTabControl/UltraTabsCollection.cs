// Stand-in for the Infragistics tabs collection, written for this project.
using System.Collections.ObjectModel;

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>The tabs of a tab control, by index or by key.</summary>
    public class UltraTabsCollection : KeyedCollection<string, UltraTab>
    {
        private readonly UltraTabControl control;

        internal UltraTabsCollection(UltraTabControl control)
        {
            this.control = control;
        }

        public bool Exists(string key)
        {
            return key != null && Contains(key);
        }

        public void AddRange(UltraTab[] tabs)
        {
            foreach (UltraTab tab in tabs)
                Add(tab);
        }

        protected override string GetKeyForItem(UltraTab item)
        {
            return item.Key;
        }

        protected override void InsertItem(int index, UltraTab item)
        {
            base.InsertItem(index, item);
            item.Control = control;
            control.SyncPages();
        }
    }
}
