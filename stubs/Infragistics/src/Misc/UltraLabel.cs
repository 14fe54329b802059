// Stand-in for the Infragistics UltraLabel control, written for this project.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>A label; its Appearance gives the back colour and the alignment of the text.</summary>
    public class UltraLabel : Label
    {
        private Appearance appearance;

        public UltraLabel()
        {
            Appearances = new List<Appearance>();
        }

        public Appearance Appearance
        {
            get { return appearance; }
            set
            {
                appearance = value;
                if (value == null)
                    return;
                if (value.BackColor != Color.Empty)
                    BackColor = value.BackColor;
                int column = value.TextHAlign == HAlign.Right ? 2 : value.TextHAlign == HAlign.Center ? 1 : 0;
                int row = value.TextVAlign == VAlign.Bottom ? 2 : value.TextVAlign == VAlign.Middle ? 1 : 0;
                TextAlign = (ContentAlignment)(1 << (row * 4 + column));
            }
        }

        /// <summary>Named appearances of the label; the stand-in keeps them only.</summary>
        public List<Appearance> Appearances { get; private set; }

        /// <summary>Kept only: the label shows no image.</summary>
        public Color ImageTransparentColor { get; set; }
    }
}
