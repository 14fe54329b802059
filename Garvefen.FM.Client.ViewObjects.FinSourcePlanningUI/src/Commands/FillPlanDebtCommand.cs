/*
 * Opens the principal debt repayment plan wizard for the active guarantee once its principal
 * contract detail is confirmed filled. When the wizard closes, the plan detail is refreshed.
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
    /// <summary>
    /// Заполняет план по основному долгу
    /// </summary>
    public class FillPlanDebtCommand : AbstractCommand
    {
        public FillPlanDebtCommand()
        {
            key = "FillPlanDebtCommand";
            caption = @"План погашения основного долга";
        }

        public override void Run()
        {
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row != null)
            {
                // A failed check returns after an information box. Nothing in the method catches
                // exceptions.
                if (!GuaranteeServer.PrincipalContractFilled(Convert.ToInt32(row["ID"])))
                {
                    MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Деталь 'Гарантируемый договор' не заполнена", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The wizard receives the guarantee row itself.
                GuaranteeMainPlanWizard wizard = new GuaranteeMainPlanWizard(row);
                // ShowDialog blocks until the wizard closes, and its result is ignored. The detail
                // is therefore refreshed whether the wizard was finished or cancelled.
                wizard.ShowDialog();
                ui.RefreshDetail("de44ff85-dc5f-4118-9e84-a86b1c9cc1d3");
            }
        }
    }
}
