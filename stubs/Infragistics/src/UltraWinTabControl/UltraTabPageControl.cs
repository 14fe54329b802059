// Stand-in for the Infragistics tab pages, written for this project.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>The page of one tab.</summary>
    public class UltraTabPageControl : TabPage
    {
    }

    /// <summary>The page of controls shared by all tabs; the stand-in does not show it.</summary>
    public class UltraTabSharedControlsPage : TabPage
    {
    }

    public enum UltraTabControlStyle { Default, Excel, Office2007Ribbon }
}
