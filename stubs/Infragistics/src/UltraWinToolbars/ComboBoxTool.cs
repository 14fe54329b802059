// Stand-in for the Infragistics ComboBoxTool, written for this project.
using Infragistics.Win;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// A drop-down list of the items of ValueList on a toolbar (a ToolStripComboBox); a change of
    /// the selection, by the user or by code, raises the manager's ToolValueChanged.
    /// </summary>
    public class ComboBoxTool : ToolBase
    {
        private int selectedIndex = -1;

        public ComboBoxTool(string key) : base(key)
        {
            ValueList = new ValueList(key);
            ValueList.SelectedIndex = -1;
        }

        public DropDownStyle DropDownStyle { get; set; }

        public ValueList ValueList { get; private set; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                ValueList.SelectedIndex = value;
                if (Manager != null)
                {
                    Manager.RefreshTool(this);
                    Manager.OnToolValueChanged(this);
                }
            }
        }

        /// <summary>The selected ValueListItem, or null.</summary>
        public object SelectedItem
        {
            get { return selectedIndex < 0 || selectedIndex >= ValueList.ValueListItems.Count ? null : ValueList.ValueListItems[selectedIndex]; }
            set { SelectedIndex = ValueList.ValueListItems.IndexOf(value as ValueListItem); }
        }

        /// <summary>The selected item's value, or null.</summary>
        public object Value
        {
            get { return SelectedItem == null ? null : ((ValueListItem)SelectedItem).DataValue; }
        }
    }
}
