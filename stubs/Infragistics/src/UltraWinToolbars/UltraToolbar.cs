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
            Settings = new UltraToolbarSettings();
        }

        /// <summary>Kept only; the stand-in's toolbars are docked at the top in the order added.</summary>
        public int DockedColumn { get; set; }

        /// <summary>Kept only.</summary>
        public int DockedRow { get; set; }

        /// <summary>The tools of this toolbar (the same collection as Tools).</summary>
        public ToolsCollection NonInheritedTools
        {
            get { return Tools; }
        }

        public UltraToolbarSettings Settings { get; private set; }

        /// <summary>A hidden toolbar's strip is not shown.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Refresh();
            }
        }

        private bool visible = true;

        internal UltraToolbarsManager Manager { get; set; }

        /// <summary>The manager that holds the toolbar.</summary>
        public UltraToolbarsManager ToolbarsManager
        {
            get { return Manager; }
        }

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

        public void AddRange(ToolBase[] tools)
        {
            foreach (ToolBase tool in tools)
                Add(tool);
        }

        /// <summary>Puts the manager's tool with this key at the end of the toolbar.</summary>
        public ToolBase this[string key]
        {
            get
            {
                foreach (ToolBase tool in this)
                    if (tool.Key == key)
                        return toolbar.Manager.Tools.Exists(key) ? toolbar.Manager.Tools[key] : tool;
                throw new System.Collections.Generic.KeyNotFoundException(key);
            }
        }

        public bool Exists(string key)
        {
            foreach (ToolBase tool in this)
                if (tool.Key == key)
                    return true;
            return false;
        }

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
