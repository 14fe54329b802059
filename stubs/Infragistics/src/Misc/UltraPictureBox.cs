// Stand-in for the Infragistics UltraPictureBox control, written for this project.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraPictureBox : PictureBox
    {
        public UltraPictureBox()
        {
            SizeMode = PictureBoxSizeMode.CenterImage;
        }
    }
}
