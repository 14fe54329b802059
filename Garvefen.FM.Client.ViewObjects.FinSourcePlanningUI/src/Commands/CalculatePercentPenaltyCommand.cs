/*
 * Calculates penalties on interest for the active guarantee through CalculatePenaltiesPlanService.
 * It then refreshes the detail whose key GuaranteePercentPenaltyWizardCommand also refreshes.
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
    /// расчитывает пени для процента
    /// </summary>
    public class CalculatePercentPenaltyCommand : AbstractCommand
    {
        public CalculatePercentPenaltyCommand()
        {
            key = "CalculatePercentPenaltyCommand";
            caption = @"Расчет пени по процентам";
        }

        public override void Run()
        {
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row != null)
            {
                // An unfilled principal contract ends the command with an information box. A
                // DBNull ID makes Convert.ToInt32 throw instead.
                if (!GuaranteeServer.PrincipalContractFilled(Convert.ToInt32(row["ID"])))
                {
                    MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Деталь 'Гарантируемый договор' не заполнена", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Passes -1 where other commands pass RefOKV. Unlike CalculateDebtPenaltyCommand,
                // the server is requested only after the check passes.
                GuaranteeServer server = GuaranteeServer.GetGuaranteeServer(-1, FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
                // There is no try block, so a server exception skips the refresh and propagates to
                // the caller of Run.
                server.CalculatePenaltiesPlanService(new DataRow[] { row }, FinSourcePlanningNavigation.BaseYear);
                ui.RefreshDetail("86654a00-5dfc-430e-8b69-da3e62d8b21a");
            }
        }
    }
}
