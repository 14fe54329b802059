// Stand-in for the Infragistics UltraButton control, written for this project.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraButton : Button
    {
        /// <summary>Its BackColor is the button's.</summary>
        public Appearance Appearance
        {
            get { return appearance; }
            set { appearance = value; if (value != null && !value.BackColor.IsEmpty) BackColor = value.BackColor; }
        }

        private Appearance appearance;
    }
}
