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
