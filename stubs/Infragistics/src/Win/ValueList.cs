// Stand-in for the Infragistics ValueList, ValueListItem and their collections, written for this project.
using System;
using System.Collections.ObjectModel;

namespace Infragistics.Win
{
    /// <summary>A list of values shown by their texts (a column's drop-down).</summary>
    public class ValueList
    {
        public ValueList(string key)
        {
            Key = key;
            ValueListItems = new ValueListItemsCollection();
        }

        public string Key { get; private set; }

        public ValueListItemsCollection ValueListItems { get; private set; }

        /// <summary>The selected item's index (a combo tool's list); -1 - none.</summary>
        public int SelectedIndex { get; set; }

        /// <summary>The index of the first item with this text, or -1.</summary>
        public int FindString(string text)
        {
            for (int i = 0; i < ValueListItems.Count; i++)
                if (ValueListItems[i].DisplayText == text)
                    return i;
            return -1;
        }

        /// <summary>The first item holding this value, or null.</summary>
        public ValueListItem FindByDataValue(object dataValue)
        {
            foreach (ValueListItem item in ValueListItems)
                if (Equals(item.DataValue, dataValue))
                    return item;
            return null;
        }

        /// <summary>The text of the item holding this value, or the value itself as text.</summary>
        internal string TextOf(object value)
        {
            foreach (ValueListItem item in ValueListItems)
                if (Equals(Convert.ToString(item.DataValue), Convert.ToString(value)))
                    return item.DisplayText;
            return Convert.ToString(value);
        }

        /// <summary>The value of the item with this text, or the text itself.</summary>
        internal object ValueOf(object text)
        {
            foreach (ValueListItem item in ValueListItems)
                if (Equals(item.DisplayText, text))
                    return item.DataValue;
            return text;
        }
    }

    public class ValueListItem
    {
        public ValueListItem()
        {
        }

        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            DisplayText = displayText;
        }

        public object DataValue { get; set; }

        public string DisplayText { get; set; }
    }

    public class ValueListItemsCollection : Collection<ValueListItem>
    {
        /// <summary>Adds an item with this value and text.</summary>
        public ValueListItem Add(object dataValue, string displayText)
        {
            ValueListItem item = new ValueListItem(dataValue, displayText);
            base.Add(item);
            return item;
        }

        /// <summary>Adds an item whose value is dataValue (until set otherwise) and whose text is its text.</summary>
        public ValueListItem Add(object dataValue)
        {
            ValueListItem item = new ValueListItem(dataValue, Convert.ToString(dataValue));
            base.Add(item);
            return item;
        }

        /// <summary>Removes the item (a ValueListItem, as a combo's SelectedItem gives it).</summary>
        public bool Remove(object item)
        {
            return base.Remove(item as ValueListItem);
        }
    }

    public class ValueListsCollection : KeyedCollection<string, ValueList>
    {
        public bool Exists(string key)
        {
            return Contains(key);
        }

        public ValueList Add(string key)
        {
            ValueList list = new ValueList(key);
            base.Add(list);
            return list;
        }

        protected override string GetKeyForItem(ValueList item)
        {
            return item.Key;
        }
    }
}
