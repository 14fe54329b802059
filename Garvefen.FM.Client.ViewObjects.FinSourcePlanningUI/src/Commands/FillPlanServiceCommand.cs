/*
 * Opens the debt service plan wizard for the active guarantee after checking that the principal
 * contract detail is filled. The plan detail is refreshed once the wizard closes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.Wizards;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;


namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// Заполняет план по процентам
    /// </summary>
    public class FillPlanServiceCommand : AbstractCommand
    {
        public FillPlanServiceCommand()
        {
            key = "FillPlanServiceCommand";
            caption = @"План обслуживания долга";
        }

        public override void Run()
        {
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row != null)
            {
                // The ID is converted once and used only for the check; a DBNull value makes
                // Convert.ToInt32 throw.
                int id = Convert.ToInt32(row["ID"]);
                if (!GuaranteeServer.PrincipalContractFilled(id))
                {
                    MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Деталь 'Гарантируемый договор' не заполнена", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The wizard is given only PayPeriodicity.Other, not the guarantee row or its ID.
                GuaranteePercentsWizard wizard = new GuaranteePercentsWizard(PayPeriodicity.Other);
                // The dialog result is ignored, so the refresh below runs after either finishing
                // or cancelling. Exceptions from the wizard propagate to the caller.
                wizard.ShowDialog();
                ui.RefreshDetail("f48a80f6-5d8b-4710-8d24-bec84470f9be");
            }
        }
    }
}
