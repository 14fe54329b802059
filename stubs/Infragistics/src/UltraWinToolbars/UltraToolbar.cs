// Stand-in for the Infragistics UltraToolbar, written for this project.
using System.Collections.ObjectModel;

namespace Infragistics.Win.UltraWinToolbars
{
    public class UltraToolbar
    {
        public UltraToolbar(string key)
        {
            Key = key;
            Tools = new ToolsCollection(this);
        }

        internal UltraToolbarsManager Manager { get; set; }

        public string Key { get; private set; }

        public string Text { get; set; }

        /// <summary>The manager's tools shown on this toolbar, in order.</summary>
        public ToolsCollection Tools { get; private set; }

        internal void Refresh()
        {
            if (Manager != null)
                Manager.RefreshToolbar(this);
        }
    }

    public class ToolsCollection : Collection<ToolBase>
    {
        private readonly UltraToolbar toolbar;

        internal ToolsCollection(UltraToolbar toolbar)
        {
            this.toolbar = toolbar;
        }

        /// <summary>Puts the manager's tool with this key at the end of the toolbar.</summary>
        public ToolBase AddTool(string key)
        {
            ToolBase tool = toolbar.Manager.Tools[key];
            Add(tool);
            return tool;
        }

        protected override void InsertItem(int index, ToolBase item)
        {
            base.InsertItem(index, item);
            toolbar.Refresh();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            toolbar.Refresh();
        }
    }
}
