using System.Windows.Forms;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.ReportsUI.Gui;
using Garvefen.FM.Client.Common;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Common;
using Garvefen.FM.Client.ViewObjects.Event;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.ServerLibrary.ExceptionFactory;
using System.Data.Common;
using Garvefen.FM.Client.Reports.Common.Commands;
using Garvefen.FM.Client.Reports;
using System.Data;
using System.Data.OleDb;
using Garvefen.FM.ServerLibrary;
namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Commands
{
    /// <summary>
    /// Command behind the "ShowDetailHistory" key; it takes the active detail row of the current
    /// workplace content.
    /// </summary>
    class ShowDetailHistoryCommand : AbstractCommand
    {
        internal ShowDetailHistoryCommand()
        {
            key = "ShowDetailHistory";
            caption = "История изменений";
        }
        public override void Run()
        {
            // The active content must be an EgrulClsUI; any other content makes this cast throw
            // InvalidCastException.
            EgrulClsUI ui = (EgrulClsUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow activeRow = ((BaseClsUI)ui).GetActiveDetailRow();
        }
    }
}
