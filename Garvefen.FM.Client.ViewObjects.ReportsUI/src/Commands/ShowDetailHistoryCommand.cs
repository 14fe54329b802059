/*
 * Reads the active workplace content as a reports view, fetches its selected detail row and passes
 * that row to the view's detail-history display together with the checked state of the toolbar
 * button that owns the command.
 */
using System.Windows.Forms;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.ReportsUI.Gui;
using Garvefen.FM.Client.Common;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Common;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using System.Data.Common;
using Garvefen.FM.Client.Reports.Common.Commands;
using Garvefen.FM.Client.Reports;
using System.Data;
using System.Data.OleDb;
using Garvefen.FM.ServerLibrary;
namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Commands
{
    /// <summary>
    /// Toggle command that opens the change history for the selected detail record.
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
            // Throws InvalidCastException unless the active content is a ReportsClsUI.
            ReportsClsUI ui = (ReportsClsUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow activeRow = ((BaseClsUI)ui).GetActiveDetailRow();
            // With no detail row selected, the command returns without calling the view.
            if (activeRow == null)
                return;
            // Owner must be a StateButtonTool, or this cast throws InvalidCastException; its
            // Checked value is passed as the second argument.
            ui.ShowDetailHistory(activeRow, ((StateButtonTool)(Owner)).Checked);
        }
    }
}
