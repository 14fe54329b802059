/*
 * Opens the interest penalty wizard for the active guarantee after the principal contract check.
 * It then refreshes the detail whose key CalculatePercentPenaltyCommand also refreshes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.Wizards;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// Вызывает мастер заполнения пени по процентам
    /// </summary>
    public class GuaranteePercentPenaltyWizardCommand : AbstractCommand
    {
        public GuaranteePercentPenaltyWizardCommand()
        {
            key = "GuaranteePercentPenaltyWizardCommand";
            caption = @"Мастер расчета пени по процентам";
        }

        public override void Run()
        {
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row != null)
            {
                // An unfilled principal contract ends the command with an information box. No
                // exception handling surrounds the wizard.
                if (!GuaranteeServer.PrincipalContractFilled(Convert.ToInt32(row["ID"])))
                {
                    MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Деталь 'Гарантируемый договор' не заполнена", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The variable is declared as the GuaranteePenaltyWizard base but built as a
                // GuaranteePercentPenaltyWizard from the guarantee row.
                GuaranteePenaltyWizard wizard = new GuaranteePercentPenaltyWizard(row);
                // ShowDialog blocks until the wizard closes and its result is ignored, so the
                // refresh runs after either finishing or cancelling.
                wizard.ShowDialog();
                ui.RefreshDetail("86654a00-5dfc-430e-8b69-da3e62d8b21a");
            }
        }
    }
}
