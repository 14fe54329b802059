/*
 * Calculates penalties on the principal debt of the active guarantee and then refreshes the detail
 * whose key GuaranteeDebtPenaltyWizardCommand also refreshes.
 */
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee;
using Garvefen.FM.Client.Workplace.Gui;
using System;
using System.Windows.Forms;
using System.Data;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// расчитывает пени для основного долга
    /// </summary>
    public class CalculateDebtPenaltyCommand : AbstractCommand
    {
        public CalculateDebtPenaltyCommand()
        {
            key = "CalculateDebtPenaltyCommand";
            caption = @"Расчет пени по основному долгу";
        }

        public override void Run()
        {
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row != null)
            {
                // Passes -1 where other commands pass a RefOKV value. The server is obtained
                // before the principal contract check, so it is created even when that check
                // fails.
                GuaranteeServer server = GuaranteeServer.GetGuaranteeServer(-1, FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
                if (!GuaranteeServer.PrincipalContractFilled(Convert.ToInt32(row["ID"])))
                {
                    MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Деталь 'Гарантируемый договор' не заполнена", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The single guarantee row is sent as a one-element array together with the base
                // year. Nothing is caught, so a server exception skips the refresh and reaches the
                // caller.
                server.CalculatePenaltiesMainDebt(new DataRow[] { row }, FinSourcePlanningNavigation.BaseYear);
                ui.RefreshDetail("119dbf65-1e35-4e0c-9b4a-43e63e1f34c5");
            }
        }
    }
}
