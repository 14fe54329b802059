// Stand-in for the Infragistics UltraToolbarsDockArea, written for this project.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// An edge of a form that holds toolbars. The stand-in's manager docks its toolbars in
    /// DockWithinContainer itself, so the dock area stays hidden.
    /// </summary>
    public class UltraToolbarsDockArea : Control
    {
        public UltraToolbarsDockArea()
        {
            Visible = false;
        }

        public DockedPosition DockedPosition { get; set; }

        public UltraToolbarsManager ToolbarsManager { get; set; }
    }
}
