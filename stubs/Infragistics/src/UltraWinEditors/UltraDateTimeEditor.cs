// Stand-in for the Infragistics UltraDateTimeEditor, written for this project.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>A date (or, with a time mask, time) editor over a DateTimePicker; ValueChanged fires as the value changes.</summary>
    public class UltraDateTimeEditor : DateTimePicker
    {
        public UltraDateTimeEditor()
        {
            Format = DateTimePickerFormat.Short;
        }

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
    }
}
