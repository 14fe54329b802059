// Stand-in for the Infragistics UltraMaskedEdit control, written for this project.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinMaskedEdit
{
    /// <summary>A masked text box; Value is the entered number (DBNull when empty), at most MaxValue.</summary>
    public class UltraMaskedEdit : MaskedTextBox
    {
        public UltraMaskedEdit()
        {
            Appearance = new Appearance();
            Appearance.Changed += delegate
            {
                HAlign align = Appearance.TextHAlign;
                TextAlign = align == HAlign.Right ? HorizontalAlignment.Right : align == HAlign.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
            };
        }

        public Appearance Appearance { get; private set; }

        public object MaxValue { get; set; }

        /// <summary>The mask, in the characters of MaskedTextBox ("9" an optional digit, "0" a required one).</summary>
        public string InputMask
        {
            get { return Mask; }
            set
            {
                object current = Value;
                Mask = value ?? string.Empty;
                Value = current;
            }
        }

        public object Value
        {
            get
            {
                MaskFormat format = TextMaskFormat;
                TextMaskFormat = MaskFormat.ExcludePromptAndLiterals;
                string text = Text.Trim();
                TextMaskFormat = format;
                int number;
                if (text.Length == 0)
                    return DBNull.Value;
                return int.TryParse(text, out number) ? (object)number : text;
            }
            set { Text = value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value); }
        }

        protected override void OnLeave(EventArgs e)
        {
            decimal number;
            if (MaxValue != null && decimal.TryParse(Convert.ToString(Value), out number) && number > Convert.ToDecimal(MaxValue))
                Value = MaxValue;
            base.OnLeave(e);
        }
    }
}
