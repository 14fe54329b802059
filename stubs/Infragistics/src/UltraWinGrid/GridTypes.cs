// Stand-in for the Infragistics grid enumerations, event arguments and delegates, written for this project.
using System;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>Button shows each cell as a button that raises ClickCellButton.</summary>
    public enum ColumnStyle { Default, Image, DropDownList, DateTime, Edit, Button, CheckBox, Date }

    public enum UltraGridAction { ExitEditMode }

    public enum AllowAddNew { Default, No, Yes }

    public enum AllowColMoving { Default, NotAllowed, WithinBand, WithinGroup }

    /// <summary>When a cell shows its drop-down button; the stand-in always shows it for a column with a ValueList.</summary>
    public enum ButtonDisplayStyle { Default, Always, OnMouseEnter }

    public enum ColumnAutoSizeMode { Default, None }

    public enum Activation { AllowEdit, NoEdit, Disabled, ActivateOnly }

    public enum SelectType { Default, None, Single, Extended }

    public enum RefreshRow { RefreshDisplay, FireInitializeRow }

    /// <summary>The rows about to be deleted; Cancel keeps them.</summary>
    public class BeforeRowsDeletedEventArgs : System.ComponentModel.CancelEventArgs
    {
        public BeforeRowsDeletedEventArgs(UltraGridRow[] rows, bool displayPromptMsg)
        {
            Rows = rows;
            DisplayPromptMsg = displayPromptMsg;
        }

        public UltraGridRow[] Rows { get; private set; }

        public bool DisplayPromptMsg { get; set; }
    }

    public delegate void BeforeRowsDeletedEventHandler(object sender, BeforeRowsDeletedEventArgs e);

    public enum EventGroups { AllEvents }

    public enum SortIndicator { None, Ascending, Descending, Disabled }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(UltraGridCell cell)
        {
            Cell = cell;
        }

        public UltraGridCell Cell { get; private set; }
    }

    public delegate void CellEventHandler(object sender, CellEventArgs e);

    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(UltraGridRow row)
        {
            Row = row;
        }

        public UltraGridRow Row { get; private set; }
    }

    public delegate void RowEventHandler(object sender, RowEventArgs e);

    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(UltraGridLayout layout)
        {
            Layout = layout;
        }

        public UltraGridLayout Layout { get; private set; }
    }

    public class InitializeRowEventArgs : EventArgs
    {
        public InitializeRowEventArgs(UltraGridRow row)
        {
            Row = row;
        }

        public UltraGridRow Row { get; private set; }
    }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

    public delegate void InitializeRowEventHandler(object sender, InitializeRowEventArgs e);

    /// <summary>The filter drop-down of a column is about to open; ValueList holds its items.</summary>
    public class BeforeRowFilterDropDownEventArgs : EventArgs
    {
        public BeforeRowFilterDropDownEventArgs(UltraGridColumn column, ValueList valueList)
        {
            Column = column;
            ValueList = valueList;
        }

        public UltraGridColumn Column { get; private set; }

        public ValueList ValueList { get; private set; }
    }

    public delegate void BeforeRowFilterDropDownEventHandler(object sender, BeforeRowFilterDropDownEventArgs e);

    /// <summary>The items of the filter drop-down of a column are being filled.</summary>
    public class BeforeRowFilterDropDownPopulateEventArgs : EventArgs
    {
        public BeforeRowFilterDropDownPopulateEventArgs(UltraGridColumn column, ValueList valueList)
        {
            Column = column;
            ValueList = valueList;
        }

        public UltraGridColumn Column { get; private set; }

        public ValueList ValueList { get; private set; }
    }

    public delegate void BeforeRowFilterDropDownPopulateEventHandler(object sender, BeforeRowFilterDropDownPopulateEventArgs e);
    public enum SummaryType { Sum, Average, Count, Minimum, Maximum }

    public enum SummaryDisplayAreas { Default, Bottom, Top, None, TopFixed }

    /// <summary>A total of a column; kept only.</summary>
    public class SummarySettings
    {
        internal SummarySettings(string key, SummaryType type, UltraGridColumn column)
        {
            Key = key;
            SummaryType = type;
            SourceColumn = column;
            Appearance = new Appearance();
        }

        public string Key { get; private set; }

        public SummaryType SummaryType { get; private set; }

        public UltraGridColumn SourceColumn { get; private set; }

        public string DisplayFormat { get; set; }

        public Appearance Appearance { get; private set; }
    }

    /// <summary>The value of a column total; the stand-in shows no totals, so none changes.</summary>
    public class SummaryValue
    {
        internal SummaryValue(string key)
        {
            Key = key;
            Appearance = new Appearance();
        }

        public string Key { get; private set; }

        public Appearance Appearance { get; private set; }
    }

    public class SummaryValueChangedEventArgs : EventArgs
    {
        public SummaryValueChangedEventArgs(SummaryValue summaryValue)
        {
            SummaryValue = summaryValue;
        }

        public SummaryValue SummaryValue { get; private set; }
    }

    public delegate void SummaryValueChangedEventHandler(object sender, SummaryValueChangedEventArgs e);

    public class SummarySettingsCollection : System.Collections.ObjectModel.Collection<SummarySettings>
    {
        public SummarySettings Add(SummaryType type, UltraGridColumn column)
        {
            return Add(null, type, column);
        }

        public SummarySettings Add(string key, SummaryType type, UltraGridColumn column)
        {
            SummarySettings summary = new SummarySettings(key, type, column);
            Add(summary);
            return summary;
        }

        public bool Exists(string key)
        {
            foreach (SummarySettings summary in this)
                if (summary.Key == key)
                    return true;
            return false;
        }
    }
}
