/*
 * Opens the principal debt penalty wizard for the active guarantee after the principal contract
 * check. It then refreshes the detail whose key CalculateDebtPenaltyCommand also refreshes.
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
    /// Вызывает мастер заполнения пени по основному долгу
    /// </summary>
    public class GuaranteeDebtPenaltyWizardCommand : AbstractCommand
    {
        public GuaranteeDebtPenaltyWizardCommand()
        {
            key = "GuaranteeDebtPenaltyWizardCommand";
            caption = @"Мастер расчета пени по основному долгу";
        }

        public override void Run()
        {
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row != null)
            {
                if (!GuaranteeServer.PrincipalContractFilled(Convert.ToInt32(row["ID"])))
                {
                    MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Деталь 'Гарантируемый договор' не заполнена", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The variable is typed as the GuaranteePenaltyWizard base, while the instance is
                // a GuaranteeDebtPenaltyWizard built from the guarantee row.
                // GuaranteePercentPenaltyWizardCommand uses the same pattern with its own
                // subclass.
                GuaranteePenaltyWizard wizard = new GuaranteeDebtPenaltyWizard(row);
                // This call is modal and its result is not checked, so the refresh always follows
                // once the wizard closes.
                wizard.ShowDialog();
                ui.RefreshDetail("119dbf65-1e35-4e0c-9b4a-43e63e1f34c5");
            }
        }
    }
}
