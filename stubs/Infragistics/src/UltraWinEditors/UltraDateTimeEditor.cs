// Stand-in for the Infragistics UltraDateTimeEditor, written for this project.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>
    /// A date (or, with a time mask, time) editor over a DateTimePicker; ValueChanged fires as the
    /// value changes; the calendar's drop-down raises BeforeDropDown and AfterCloseUp.
    /// </summary>
    public class UltraDateTimeEditor : DateTimePicker, ISupportInitialize
    {
        public UltraDateTimeEditor()
        {
            Format = DateTimePickerFormat.Short;
            DropDown += delegate { if (BeforeDropDown != null) BeforeDropDown(this, new CancelEventArgs()); };
            CloseUp += delegate { if (AfterCloseUp != null) AfterCloseUp(this, EventArgs.Empty); };
        }

        /// <summary>The calendar is about to drop down.</summary>
        public event CancelEventHandler BeforeDropDown;

        /// <summary>The calendar has closed.</summary>
        public event EventHandler AfterCloseUp;

        /// <summary>The value; setting null or DBNull gives today.</summary>
        public new object Value
        {
            get { return base.Value; }
            set { base.Value = value == null || value == DBNull.Value ? DateTime.Today : Convert.ToDateTime(value); }
        }

        public DateTime DateTime
        {
            get { return base.Value; }
            set { base.Value = value < MinDate ? MinDate : value; }
        }

        /// <summary>"{time}" edits the time (up and down buttons), anything else the date.</summary>
        public string MaskInput
        {
            get { return Format == DateTimePickerFormat.Time ? "{time}" : "{date}"; }
            set
            {
                Format = value != null && value.Contains("{time}") && !value.Contains("{date}") ? DateTimePickerFormat.Time : DateTimePickerFormat.Short;
                ShowUpDown = Format == DateTimePickerFormat.Time;
            }
        }

        /// <summary>Kept only; the stand-in has the look of the system.</summary>
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }

        /// <summary>Kept only; the stand-in has the look of the system.</summary>
        public UIElementButtonStyle ButtonStyle { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
