/*
 * Declares a view that derives from BaseView and adds nothing of its own beyond an empty
 * parameterless constructor.
 */
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.ServerLibrary;
using TextBox = System.Windows.Forms.TextBox;

namespace Garvefen.FM.Client.ViewObjects.MessagesUI
{
    public class MessageUIView : BaseView
    {
        public MessageUIView()
        {
        }
    }
}
