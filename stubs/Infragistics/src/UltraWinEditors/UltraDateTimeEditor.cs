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
            MouseEnter += delegate { if (MouseEnterElement != null) MouseEnterElement(this, new UIElementEventArgs(UIElement)); };
        }

        private bool empty;
        private DateTimePickerFormat shownFormat;

        /// <summary>The pointer entered the editor (the stand-in's one element).</summary>
        public event UIElementEventHandler MouseEnterElement;

        /// <summary>The editor's element: its client area.</summary>
        public UIElement UIElement
        {
            get { return new UIElement { Rect = ClientRectangle }; }
        }

        /// <summary>The calendar is about to drop down.</summary>
        public event CancelEventHandler BeforeDropDown;

        /// <summary>The calendar has closed.</summary>
        public event EventHandler AfterCloseUp;

        /// <summary>The date, or null: null or DBNull empties the editor until a date is set or picked.</summary>
        public new object Value
        {
            get { return empty ? null : (object)base.Value; }
            set
            {
                if (value == null || value == DBNull.Value)
                {
                    if (empty)
                        return;
                    shownFormat = Format;
                    empty = true;
                    Format = DateTimePickerFormat.Custom;
                    CustomFormat = " ";
                    base.OnValueChanged(EventArgs.Empty);
                    return;
                }
                DateTime date = Convert.ToDateTime(value);
                date = date < MinDate ? MinDate : date;
                if (empty && base.Value == date)
                    OnValueChanged(EventArgs.Empty);
                else
                    base.Value = date;
            }
        }

        /// <summary>A date set or picked fills an empty editor again.</summary>
        protected override void OnValueChanged(EventArgs eventargs)
        {
            if (empty)
            {
                empty = false;
                Format = shownFormat;
            }
            base.OnValueChanged(eventargs);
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
