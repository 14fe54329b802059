// Stand-in for the Infragistics explorer bar group and item collections, written for this project.
using System.Collections.ObjectModel;

namespace Infragistics.Win.UltraWinExplorerBar
{
    /// <summary>
    /// Removal is not overridden here, so in this stub a removed group or item stays drawn until
    /// the next Rebuild, whereas Infragistics updates the bar at once.
    /// </summary>
    public class UltraExplorerBarGroupsCollection : Collection<UltraExplorerBarGroup>
    {
        private readonly UltraExplorerBar bar;

        internal UltraExplorerBarGroupsCollection(UltraExplorerBar bar)
        {
            this.bar = bar;
        }

        public void AddRange(UltraExplorerBarGroup[] groups)
        {
            foreach (UltraExplorerBarGroup group in groups)
                Items.Add(group);
            foreach (UltraExplorerBarGroup group in groups)
                group.Bar = bar;
            bar.Rebuild();
        }

        protected override void InsertItem(int index, UltraExplorerBarGroup item)
        {
            base.InsertItem(index, item);
            item.Bar = bar;
            bar.Rebuild();
        }
    }

    /// <summary>Items of a group, reachable by index or by key.</summary>
    public class UltraExplorerBarItemsCollection : KeyedCollection<string, UltraExplorerBarItem>
    {
        private readonly UltraExplorerBarGroup group;

        internal UltraExplorerBarItemsCollection(UltraExplorerBarGroup group)
        {
            this.group = group;
        }

        public bool Exists(string key)
        {
            return key != null && Contains(key);
        }

        public void AddRange(UltraExplorerBarItem[] items)
        {
            foreach (UltraExplorerBarItem item in items)
                Add(item);
        }

        protected override string GetKeyForItem(UltraExplorerBarItem item)
        {
            return item.Key;
        }

        protected override void InsertItem(int index, UltraExplorerBarItem item)
        {
            base.InsertItem(index, item);
            item.Group = group;
            if (group.Bar != null)
                group.Bar.Rebuild();
        }
    }
}
