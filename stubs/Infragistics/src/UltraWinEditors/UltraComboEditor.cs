// Stand-in for the Infragistics UltraComboEditor control, written for this project.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>A combo box whose items are ValueListItems, shown by their DisplayText.</summary>
    public class UltraComboEditor : ComboBox, System.ComponentModel.ISupportInitialize
    {
        public UltraComboEditor()
        {
            DisplayMember = "DisplayText";
            Items = new ComboEditorItems(base.Items);
        }

        /// <summary>The selected item changed.</summary>
        public event EventHandler SelectionChanged;

        /// <summary>The value (the selected item) changed.</summary>
        public event EventHandler ValueChanged;

        /// <summary>DropDownList allows only picking an item; any other style also allows typing.</summary>
        public new DropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? Infragistics.Win.DropDownStyle.DropDownList : Infragistics.Win.DropDownStyle.DropDown; }
            set { base.DropDownStyle = value == Infragistics.Win.DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public new ComboEditorItems Items { get; private set; }

        public new ValueListItem SelectedItem
        {
            get { return (ValueListItem)base.SelectedItem; }
            set { base.SelectedItem = value; }
        }

        /// <summary>The DataValue of the selected item, or null; setting it selects the item of that value.</summary>
        public object Value
        {
            get { return SelectedIndex < 0 ? null : Items[SelectedIndex].DataValue; }
            set
            {
                for (int i = 0; i < Items.Count; i++)
                    if (Equals(Items[i].DataValue, value))
                        SelectedIndex = i;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        /// <summary>The items of the combo box; a value added alone is its own text.</summary>
        public class ComboEditorItems : System.Collections.IEnumerable
        {
            private readonly ComboBox.ObjectCollection items;

            internal ComboEditorItems(ComboBox.ObjectCollection items)
            {
                this.items = items;
            }

            public ValueListItem this[int index]
            {
                get { return (ValueListItem)items[index]; }
            }

            public int Count
            {
                get { return items.Count; }
            }

            public ValueListItem Add(object dataValue)
            {
                return Add(dataValue, Convert.ToString(dataValue));
            }

            public ValueListItem Add(object dataValue, string displayText)
            {
                ValueListItem item = new ValueListItem(dataValue, displayText);
                items.Add(item);
                return item;
            }

            public void AddRange(ValueListItem[] valueListItems)
            {
                items.AddRange(valueListItems);
            }

            public void Clear()
            {
                items.Clear();
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return items.GetEnumerator();
            }
        }
    }
}
