// Stand-in for the Infragistics UltraToolbarsManager component, written for this project.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// Holds the tools and toolbars. Each toolbar is shown as a ToolStrip (Name = toolbar key) docked at
    /// the top of DockWithinContainer; each of its tools is a ToolStripButton (Name = tool key, Tag = tool)
    /// kept in step with the tool's SharedProps, whose click raises ToolClick.
    /// </summary>
    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly Dictionary<UltraToolbar, ToolStrip> strips = new Dictionary<UltraToolbar, ToolStrip>();
        private Control container;

        public UltraToolbarsManager()
        {
            Tools = new RootToolsCollection(this);
            Toolbars = new UltraToolbarsCollection(this);
        }

        public UltraToolbarsManager(IContainer container) : this()
        {
            container.Add(this);
        }

        /// <summary>Kept only; the stand-in's toolbars have the look of the system.</summary>
        public Appearance Appearance { get; set; }

        /// <summary>Kept only.</summary>
        public int DesignerFlags { get; set; }

        /// <summary>Kept only.</summary>
        public Color ImageTransparentColor { get; set; }

        /// <summary>Kept only; the stand-in's toolbars cannot be moved.</summary>
        public bool LockToolbars { get; set; }

        /// <summary>Kept only; the stand-in has no menus.</summary>
        public DefaultableBoolean RightAlignedMenus { get; set; }

        /// <summary>Kept only; the stand-in cannot be customized at run time.</summary>
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }

        /// <summary>Kept only; the stand-in has no menus.</summary>
        public int ShowFullMenusDelay { get; set; }

        /// <summary>Kept only; the stand-in has no customize button.</summary>
        public bool ShowQuickCustomizeButton { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public RootToolsCollection Tools { get; private set; }

        public UltraToolbarsCollection Toolbars { get; private set; }

        /// <summary>The control whose top edge shows the toolbars.</summary>
        public Control DockWithinContainer
        {
            get { return container; }
            set
            {
                if (container != null)
                {
                    container.ControlAdded -= Container_ControlAdded;
                    foreach (ToolStrip strip in strips.Values)
                        container.Controls.Remove(strip);
                }
                container = value;
                if (container != null)
                {
                    container.ControlAdded += Container_ControlAdded;
                    foreach (UltraToolbar toolbar in Toolbars)
                        RefreshToolbar(toolbar);
                }
            }
        }

        public event ToolClickEventHandler ToolClick;

        /// <summary>The value of a tool (a combo's selection) changed.</summary>
        public event ToolEventHandler ToolValueChanged;

        internal void OnToolValueChanged(ToolBase tool)
        {
            if (ToolValueChanged != null)
                ToolValueChanged(this, new ToolEventArgs(tool));
        }

        /// <summary>Shows or hides all toolbars of the manager.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                foreach (UltraToolbar toolbar in Toolbars)
                    RefreshToolbar(toolbar);
            }
        }

        private bool visible = true;

        internal void RefreshToolbar(UltraToolbar toolbar)
        {
            if (container == null)
                return;
            ToolStrip strip;
            if (!strips.TryGetValue(toolbar, out strip))
            {
                strip = new ToolStrip { Name = toolbar.Key, Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.Flow };
                strips.Add(toolbar, strip);
            }
            strip.Text = toolbar.Text;
            strip.Items.Clear();
            strip.Visible = visible && toolbar.Visible;
            foreach (ToolBase instance in toolbar.Tools)
                // A toolbar's own instance of a tool shows the manager's tool of the same key.
                strip.Items.Add(CreateItem(Tools.Exists(instance.Key) ? Tools[instance.Key] : instance));
            if (strip.Parent != container)
                container.Controls.Add(strip);
        }

        /// <summary>A button for a tool; a drop-down button with the menu's items for a popup menu.</summary>
        private ToolStripItem CreateItem(ToolBase tool)
        {
            PopupMenuTool menu = tool as PopupMenuTool;
            ToolStripItem item;
            ComboBoxTool combo = tool as ComboBoxTool;
            if (combo != null)
            {
                ToolStripComboBox box = new ToolStripComboBox();
                box.DropDownStyle = ComboBoxStyle.DropDownList;
                box.Width = tool.SharedProps.Width > 0 ? tool.SharedProps.Width : 150;
                foreach (Infragistics.Win.ValueListItem listItem in combo.ValueList.ValueListItems)
                    box.Items.Add(listItem.DisplayText);
                box.SelectedIndex = combo.SelectedIndex < box.Items.Count ? combo.SelectedIndex : -1;
                box.SelectedIndexChanged += delegate
                {
                    if (!fillingCombo && box.SelectedIndex != combo.SelectedIndex)
                        combo.SelectedIndex = box.SelectedIndex;
                };
                item = box;
            }
            else if (menu != null)
            {
                ToolStripDropDownButton dropDown = new ToolStripDropDownButton();
                foreach (ToolBase child in menu.Tools)
                {
                    ToolStripItem childItem = CreateItem(child);
                    dropDown.DropDownItems.Add(childItem);
                    childItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                }
                item = dropDown;
            }
            else
            {
                ToolStripButton button = new ToolStripButton();
                StateButtonTool state = tool as StateButtonTool;
                if (state != null)
                {
                    // The button turns its check before its Click, so the tool is checked when ToolClick comes.
                    button.CheckOnClick = true;
                    button.Checked = state.Checked;
                    button.CheckedChanged += delegate { state.Checked = button.Checked; };
                }
                item = button;
                item.Click += delegate { OnToolClick(tool); };
            }
            item.Name = tool.Key;
            item.Tag = tool;
            item.AutoToolTip = false;
            UpdateButton(item);
            return item;
        }

        /// <summary>Images of the tools whose Appearance.Image is a key.</summary>
        public ImageList ImageListSmall { get; set; }

        internal void RefreshToolbars()
        {
            foreach (UltraToolbar toolbar in Toolbars)
                RefreshToolbar(toolbar);
        }

        internal void RefreshTool(ToolBase tool)
        {
            foreach (ToolStrip strip in strips.Values)
                foreach (ToolStripItem item in AllItems(strip.Items))
                    if (item.Tag == tool)
                        UpdateButton(item);
        }

        private static IEnumerable<ToolStripItem> AllItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
                if (dropDown != null)
                    foreach (ToolStripItem child in AllItems(dropDown.DropDownItems))
                        yield return child;
            }
        }

        private bool fillingCombo;

        private void UpdateButton(ToolStripItem button)
        {
            ToolStripComboBox box = button as ToolStripComboBox;
            if (box != null)
            {
                ComboBoxTool combo = (ComboBoxTool)button.Tag;
                fillingCombo = true;
                box.Items.Clear();
                foreach (Infragistics.Win.ValueListItem listItem in combo.ValueList.ValueListItems)
                    box.Items.Add(listItem.DisplayText);
                box.SelectedIndex = combo.SelectedIndex < box.Items.Count ? combo.SelectedIndex : -1;
                fillingCombo = false;
                box.Visible = combo.SharedProps.Visible;
                return;
            }
            SharedProps props = ((ToolBase)button.Tag).SharedProps;
            object image = props.AppearancesSmall.Appearance.Image;
            button.Image = image is string && ImageListSmall != null ? ImageListSmall.Images[(string)image] : image as Image;
            button.Text = string.IsNullOrEmpty(props.Caption) && button.Image == null ? button.Name : props.Caption;
            button.DisplayStyle = button.Image == null ? ToolStripItemDisplayStyle.Text
                : props.DisplayStyle == ToolDisplayStyle.ImageAndText || button.IsOnDropDown ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
            button.ToolTipText = string.IsNullOrEmpty(props.ToolTipText) ? props.Caption : props.ToolTipText;
            button.Enabled = props.Enabled;
            button.Visible = props.Visible;
            button.BackColor = props.AppearancesSmall.Appearance.EffectiveBackColor;
        }

        private void OnToolClick(ToolBase tool)
        {
            if (ToolClick != null)
                ToolClick(this, new ToolClickEventArgs(tool));
        }

        private void Container_ControlAdded(object sender, ControlEventArgs e)
        {
            // Docking goes from the back of the z-order: the toolbars are kept at the back, the first
            // one last, so that they take the top edge before any filled control.
            for (int i = Toolbars.Count - 1; i >= 0; i--)
            {
                ToolStrip strip;
                if (strips.TryGetValue(Toolbars[i], out strip) && strip.Parent == container)
                    container.Controls.SetChildIndex(strip, container.Controls.Count - 1);
            }
        }
    }
}
