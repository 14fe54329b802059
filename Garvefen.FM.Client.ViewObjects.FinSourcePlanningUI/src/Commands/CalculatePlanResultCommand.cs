/*
 * Runs the budget-balance calculation wizard modally and then refreshes the active balance view.
 * The refresh happens however the wizard was closed, and the view must be a BalanceUI or the cast
 * throws.
 */
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Balance;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.BorrowingVolume;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalculatePlanResultCommand : AbstractCommand
    {
        public CalculatePlanResultCommand() : base()
        {
            key = "btnCalculatePlanResult";
            caption = "Расчет остатков средств бюджета";
        }

        public override void Run()
        {
            CalculatePlanResultWizard wizard = new CalculatePlanResultWizard();
            wizard.ShowDialog(WorkplaceSingleton.Workplace.WindowHandle);
            BalanceUI ui = (BalanceUI)WorkplaceSingleton.Workplace.ActiveContent;
            ui.Refresh();
        }
    }
}
