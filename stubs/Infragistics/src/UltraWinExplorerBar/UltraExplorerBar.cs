// Stand-in for the Infragistics UltraExplorerBar control, written for this project.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    /// <summary>
    /// Shows the groups' items as a list of flat buttons (Name = item key, Tag = item). A click on
    /// one checks it (the previously checked item of the bar is unchecked) and makes it active.
    /// </summary>
    public class UltraExplorerBar : Panel, ISupportInitialize
    {
        private bool initializing;
        private UIElementBorderStyle borderStyle;

        public UltraExplorerBar()
        {
            AutoScroll = true;
            BackColor = SystemColors.Window;
            Groups = new UltraExplorerBarGroupsCollection(this);
        }

        private UltraExplorerBarGroupSettings groupSettings;
        private UltraExplorerBarItemSettings itemSettings;

        public UltraExplorerBarGroupsCollection Groups { get; private set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        /// <summary>Kept only; the stand-in takes the focus as a control does.</summary>
        public DefaultableBoolean AcceptsFocus { get; set; }

        /// <summary>Settings of the groups that leave a setting Default.</summary>
        public UltraExplorerBarGroupSettings GroupSettings
        {
            get { return groupSettings ?? (groupSettings = new UltraExplorerBarGroupSettings()); }
        }

        /// <summary>Settings of all items (kept only).</summary>
        public UltraExplorerBarItemSettings ItemSettings
        {
            get { return itemSettings ?? (itemSettings = new UltraExplorerBarItemSettings()); }
        }

        /// <summary>The group's header is shown unless its settings, or else the bar's, say False.</summary>
        private bool HeaderVisible(UltraExplorerBarGroup group)
        {
            DefaultableBoolean visible = group.Settings.HeaderVisible == DefaultableBoolean.Default ? GroupSettings.HeaderVisible : group.Settings.HeaderVisible;
            return visible != DefaultableBoolean.False;
        }

        /// <summary>This color becomes transparent in the item images.</summary>
        public Color ImageTransparentColor { get; set; }

        /// <summary>Images of the items whose Appearance.Image is a key.</summary>
        public ImageList ImageListSmall { get; set; }

        /// <summary>Kept only; the stand-in has no context menu.</summary>
        public bool ShowDefaultContextMenu { get; set; }

        /// <summary>Kept only; the stand-in has one look.</summary>
        public UltraExplorerBarStyle Style { get; set; }

        /// <summary>Kept only; the stand-in has one look.</summary>
        public UltraExplorerBarViewStyle ViewStyle { get; set; }

        /// <summary>The checked item of the bar, or null.</summary>
        public UltraExplorerBarItem CheckedItem
        {
            get
            {
                foreach (UltraExplorerBarGroup group in Groups)
                    foreach (UltraExplorerBarItem item in group.Items)
                        if (item.Checked)
                            return item;
                return null;
            }
        }

        public UltraExplorerBarItem ActiveItem { get; set; }

        /// <summary>Raised for every item whose Checked changes, by a click or from code.</summary>
        public event ItemCheckStateChangedEventHandler ItemCheckStateChanged;

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            Rebuild();
        }

        /// <summary>Raised before an item's Checked changes; a cancel keeps it as it was.</summary>
        public event ItemCheckStateChangingEventHandler ItemCheckStateChanging;

        internal bool OnItemCheckStateChanging(UltraExplorerBarItem item)
        {
            CancelableItemEventArgs e = new CancelableItemEventArgs(item);
            if (ItemCheckStateChanging != null)
                ItemCheckStateChanging(this, e);
            return !e.Cancel;
        }

        /// <summary>Raised when an item is clicked, after it is checked.</summary>
        public event ItemClickEventHandler ItemClick;

        internal void OnItemClick(UltraExplorerBarItem item)
        {
            if (ItemClick != null)
                ItemClick(this, new ItemEventArgs(item));
        }

        internal void OnItemCheckStateChanged(UltraExplorerBarItem item)
        {
            item.UpdateButton();
            if (ItemCheckStateChanged != null)
                ItemCheckStateChanged(this, new ItemEventArgs(item));
        }

        internal void Rebuild()
        {
            if (initializing)
                return;
            SuspendLayout();
            while (Controls.Count > 0)
            {
                Control old = Controls[0];
                Controls.RemoveAt(0);
                old.Dispose();
            }
            foreach (UltraExplorerBarGroup group in Groups)
            {
                if (!group.Visible)
                    continue;
                UltraExplorerBarGroup clicked = group;
                if (HeaderVisible(group))
                {
                    Label header = new Label { Name = group.Key ?? string.Empty, Text = group.Text, Height = 22, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.Control, Font = new Font(Font, FontStyle.Bold) };
                    header.Click += delegate { clicked.Expanded = !clicked.Expanded; };
                    AddRow(header);
                }
                // A collapsed group shows its header only; a click on the header expands it.
                if (group.Expanded || !HeaderVisible(group))
                    foreach (UltraExplorerBarItem item in group.Items)
                        if (item.Visible)
                            AddRow(item.CreateButton(ImageTransparentColor));
            }
            ResumeLayout();
        }

        private void AddRow(Control control)
        {
            // Rows docked at the top: the first added must stay last in z-order to be on top.
            control.Dock = DockStyle.Top;
            Controls.Add(control);
            control.BringToFront();
        }
    }
}
