/*
 * Defines the "ShowHistory" command: when run, it takes the workplace's active content as a
 * reports classifier view, gets that view's active data row and asks the view to show the master
 * history for that row.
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
    class ShowHistoryCommand : AbstractCommand
    {
        internal ShowHistoryCommand()
        {
            key = "ShowHistory";
            caption = "История изменений";
        }

        /// <summary>
        /// Вызывает форму с историей изменений
        /// </summary>
        public override void Run()
        {          
            // The cast throws InvalidCastException if the active content is not a ReportsClsUI.
            ReportsClsUI ui = (ReportsClsUI)WorkplaceSingleton.Workplace.ActiveContent;            
            DataRow activeRow = ((BaseClsUI)ui).GetActiveDataRow();
            // With no active row, the command does nothing.
            if(activeRow == null)
                return;            
            // Owner must be a StateButtonTool, and its Checked state is passed through as the
            // second argument.
            ui.ShowMasterHistory(activeRow, ((StateButtonTool)(Owner)).Checked);
        }
    }
}
