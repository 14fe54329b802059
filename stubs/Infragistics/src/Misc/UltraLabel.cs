// Stand-in for the Infragistics UltraLabel control, written for this project.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraLabel : Label
    {
    }
}
