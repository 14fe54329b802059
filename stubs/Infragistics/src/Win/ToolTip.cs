// Stand-in for the Infragistics ToolTip, written for this project.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>A tooltip of a control, shown and hidden by code.</summary>
    public class ToolTip
    {
        private readonly Control owner;
        private readonly System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip();

        public ToolTip(Control owner)
        {
            this.owner = owner;
        }

        public string ToolTipText { get; set; }

        /// <summary>Kept only; the stand-in has the look of the system.</summary>
        public bool DisplayShadow { get; set; }

        /// <summary>Milliseconds the tip stays (0 - until hidden).</summary>
        public int AutoPopDelay
        {
            get { return toolTip.AutoPopDelay; }
            set { toolTip.AutoPopDelay = value == 0 ? 32767 : value; }
        }

        public int InitialDelay
        {
            get { return toolTip.InitialDelay; }
            set { toolTip.InitialDelay = value; }
        }

        public bool IsVisible { get; private set; }

        /// <summary>Shows the text at a point of the screen.</summary>
        public void Show(Point screenPoint)
        {
            Point point = owner.PointToClient(screenPoint);
            toolTip.Show(ToolTipText, owner, point.X, point.Y);
            IsVisible = true;
        }

        public void Hide()
        {
            toolTip.Hide(owner);
            IsVisible = false;
        }
    }
}
