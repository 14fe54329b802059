// Stand-in for the Infragistics UltraProgressBar control, written for this project.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinProgressBar
{
    /// <summary>
    /// A progress bar that draws its Text over the bar; the text "[Formatted]" shows the percent done.
    /// </summary>
    public class UltraProgressBar : Control
    {
        private int maximum = 100;
        private int value;

        public UltraProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Text = "[Formatted]";
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = Math.Max(0, value); this.value = Math.Min(this.value, maximum); Invalidate(); }
        }

        /// <summary>The position, from 0 to Maximum.</summary>
        public int Value
        {
            get { return value; }
            set
            {
                if (value < 0 || value > maximum)
                    throw new ArgumentOutOfRangeException("value");
                this.value = value;
                Invalidate();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle bounds = ClientRectangle;
            e.Graphics.FillRectangle(SystemBrushes.Window, bounds);
            if (maximum > 0)
                e.Graphics.FillRectangle(SystemBrushes.Highlight, 0, 0, bounds.Width * value / maximum, bounds.Height);
            string shown = Text == "[Formatted]" ? string.Format("{0}%", maximum > 0 ? value * 100 / maximum : 0) : Text;
            TextRenderer.DrawText(e.Graphics, shown, Font, bounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            ControlPaint.DrawBorder(e.Graphics, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
