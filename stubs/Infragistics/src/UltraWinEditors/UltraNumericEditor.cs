// Stand-in for the Infragistics UltraNumericEditor control, written for this project.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public enum NumericType { Integer, Double, Decimal }

    /// <summary>A spin editor; Text shows the value and TextChanged fires as it changes.</summary>
    public class UltraNumericEditor : NumericUpDown
    {
        private NumericType numericType;

        public UltraNumericEditor()
        {
            Appearance = new Appearance();
            Appearance.Changed += delegate { BackColor = Appearance.EffectiveBackColor; };
            MouseEnter += delegate { OnMouseEnterElement(); };
            foreach (Control part in Controls)
                part.MouseEnter += delegate { OnMouseEnterElement(); };
        }

        /// <summary>The look of the editor; its background color is shown.</summary>
        public Appearance Appearance { get; private set; }

        /// <summary>The pointer entered the editor (the stand-in's one element).</summary>
        public event UIElementEventHandler MouseEnterElement;

        /// <summary>The editor's element: its client area.</summary>
        public UIElement UIElement
        {
            get { return new UIElement { Rect = ClientRectangle }; }
        }

        private void OnMouseEnterElement()
        {
            if (MouseEnterElement != null)
                MouseEnterElement(this, new UIElementEventArgs(UIElement));
        }

        public NumericType NumericType
        {
            get { return numericType; }
            set { numericType = value; DecimalPlaces = value == NumericType.Integer ? 0 : 2; }
        }

        public object SpinIncrement
        {
            get { return Increment; }
            set { Increment = Convert.ToDecimal(value); }
        }

        public object MinValue
        {
            get { return Minimum; }
            set { Minimum = Convert.ToDecimal(value); }
        }

        public object MaxValue
        {
            get { return Maximum; }
            set { Maximum = Convert.ToDecimal(value); }
        }

        /// <summary>The mask; the digits after its point ("nn.nnnn": 4) are the decimals shown.</summary>
        public string MaskInput
        {
            get { return maskInput; }
            set
            {
                maskInput = value;
                int point = value == null ? -1 : value.IndexOf('.');
                if (point >= 0)
                    DecimalPlaces = value.Length - point - 1;
            }
        }

        private string maskInput;

        /// <summary>The value as int for NumericType.Integer, otherwise as decimal.</summary>
        public new object Value
        {
            get { return numericType == NumericType.Integer ? (object)Convert.ToInt32(base.Value) : base.Value; }
            set { base.Value = Math.Max(Minimum, Math.Min(Maximum, Convert.ToDecimal(value))); }
        }
    }
}
