// Stand-in for the Infragistics ToolBase and ButtonTool, written for this project.
namespace Infragistics.Win.UltraWinToolbars
{
    public abstract class ToolBase
    {
        protected ToolBase(string key)
        {
            Key = key;
            SharedProps = new SharedProps();
        }

        public string Key { get; private set; }

        /// <summary>Caption, tooltip, image, enabled and visible state, shared by every place the tool shows.</summary>
        public SharedProps SharedProps { get; private set; }

        /// <summary>The same SharedProps (the designer's name for them).</summary>
        public SharedProps SharedPropsInternal
        {
            get { return SharedProps; }
        }

        internal UltraToolbarsManager Manager { get; set; }

        /// <summary>The manager the tool belongs to.</summary>
        public UltraToolbarsManager ToolbarsManager
        {
            get { return Manager; }
        }
    }

    /// <summary>
    /// A drop-down menu of tools: on a toolbar a ToolStripDropDownButton whose items are the
    /// menu's tools (Name = tool key).
    /// </summary>
    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key) : base(key)
        {
            Tools = new PopupToolsCollection(this);
        }

        public PopupToolsCollection Tools { get; private set; }
    }

    public class PopupToolsCollection : System.Collections.ObjectModel.Collection<ToolBase>
    {
        private readonly PopupMenuTool menu;

        internal PopupToolsCollection(PopupMenuTool menu)
        {
            this.menu = menu;
        }

        /// <summary>Adds the manager's tool of this key.</summary>
        public ToolBase AddTool(string key)
        {
            ToolBase tool = menu.Manager.Tools[key];
            Add(tool);
            return tool;
        }

        protected override void InsertItem(int index, ToolBase item)
        {
            base.InsertItem(index, item);
            if (menu.Manager != null)
                menu.Manager.RefreshToolbars();
        }
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key)
        {
        }
    }
}
