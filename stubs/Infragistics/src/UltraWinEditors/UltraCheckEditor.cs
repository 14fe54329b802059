// Stand-in for the Infragistics UltraCheckEditor control, written for this project.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraCheckEditor : CheckBox
    {
    }
}
