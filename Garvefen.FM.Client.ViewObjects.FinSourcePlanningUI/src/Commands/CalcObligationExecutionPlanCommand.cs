/*
 * Fills the obligation execution plan for the active guarantee. The guarantee row's own RefOKV
 * selects a GuaranteeServer, which receives a Guarantee built from the active row and the base
 * year. On success it reports and refreshes a detail; any exception is shown in a message box
 * instead.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    class CalcObligationExecutionPlanCommand : AbstractCommand
    {
        public CalcObligationExecutionPlanCommand()
        {
            key = "ObligationExecutionPlanCommand";
            caption = @"План исполнения обязательств";
        }

        public override void Run()
        {
            GuaranteeUI ui = (GuaranteeUI)WorkplaceSingleton.Workplace.ActiveContent;
            try
            {
                DataRow row = ui.GetActiveDataRow();
                if (row != null)
                {
                    GuaranteeServer server = GuaranteeServer.GetGuaranteeServer(Convert.ToInt32(row["RefOKV"]), FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
                    // The Guarantee is built from a second GetActiveDataRow call, not from row. No
                    // principal contract check is made before the calculation.
                    server.CalcObligationExecutionPlan(new Server.Guarantees.Guarantee(ui.GetActiveDataRow()), FinSourcePlanningNavigation.BaseYear);
                    MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "План исполнения по гарантии успешно заполнен", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The refresh runs only after the success box has been closed, so a failure in
                    // the server call skips it.
                    ui.RefreshDetail("b53d5d80-9864-46e3-a2f6-624ef8768754");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, ex.Message, @"Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }
    }
}
