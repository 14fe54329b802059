// Stand-in for the Infragistics UltraComboEditor control, written for this project.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraComboEditor : ComboBox
    {
        /// <summary>DropDownList allows only picking an item; any other style also allows typing.</summary>
        public new DropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? Infragistics.Win.DropDownStyle.DropDownList : Infragistics.Win.DropDownStyle.DropDown; }
            set { base.DropDownStyle = value == Infragistics.Win.DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }
    }
}
