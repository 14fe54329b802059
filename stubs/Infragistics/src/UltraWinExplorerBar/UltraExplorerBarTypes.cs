// Stand-in for the Infragistics explorer bar enumerations, event arguments and delegate, written for this project.
using System;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum ItemDragStyle { Default, None, Allow, Disabled }

    public enum UltraExplorerBarStyle { Default, VisualStudio2005Toolbox, OutlookNavigationPane, Office2003, OutlookNavigationBar }

    public enum UltraExplorerBarViewStyle { Default, VisualStudio2005, Office2003, Outlook }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(UltraExplorerBarItem item)
        {
            Item = item;
        }

        public UltraExplorerBarItem Item { get; private set; }
    }

    public class CancelableItemEventArgs : System.ComponentModel.CancelEventArgs
    {
        public CancelableItemEventArgs(UltraExplorerBarItem item)
        {
            Item = item;
        }

        public UltraExplorerBarItem Item { get; private set; }
    }

    public delegate void ItemCheckStateChangedEventHandler(object sender, ItemEventArgs e);

    public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);

    public delegate void ItemCheckStateChangingEventHandler(object sender, CancelableItemEventArgs e);
}
