// Stand-in for the Infragistics root tools and toolbars collections, written for this project.
using System.Collections.ObjectModel;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>All tools of a manager, by key.</summary>
    public class RootToolsCollection : KeyedCollection<string, ToolBase>
    {
        private readonly UltraToolbarsManager manager;

        internal RootToolsCollection(UltraToolbarsManager manager)
        {
            this.manager = manager;
        }

        public bool Exists(string key)
        {
            return Contains(key);
        }

        public void AddRange(ToolBase[] tools)
        {
            foreach (ToolBase tool in tools)
                Add(tool);
        }

        protected override string GetKeyForItem(ToolBase item)
        {
            return item.Key;
        }

        protected override void InsertItem(int index, ToolBase item)
        {
            base.InsertItem(index, item);
            item.Manager = manager;
            item.SharedProps.Changed += delegate { manager.RefreshTool(item); };
            manager.RefreshToolbars();
        }
    }

    /// <summary>The toolbars of a manager, by key.</summary>
    public class UltraToolbarsCollection : KeyedCollection<string, UltraToolbar>
    {
        private readonly UltraToolbarsManager manager;

        internal UltraToolbarsCollection(UltraToolbarsManager manager)
        {
            this.manager = manager;
        }

        public void AddRange(UltraToolbar[] toolbars)
        {
            foreach (UltraToolbar toolbar in toolbars)
                Add(toolbar);
        }

        public UltraToolbar AddToolbar(string key)
        {
            UltraToolbar toolbar = new UltraToolbar(key);
            Add(toolbar);
            return toolbar;
        }

        protected override string GetKeyForItem(UltraToolbar item)
        {
            return item.Key;
        }

        protected override void InsertItem(int index, UltraToolbar item)
        {
            base.InsertItem(index, item);
            item.Manager = manager;
            item.Refresh();
        }
    }
}
