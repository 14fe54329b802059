// Stand-in for the Infragistics UltraTextEditor control, written for this project.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraTextEditor : TextBox
    {
    }
}
