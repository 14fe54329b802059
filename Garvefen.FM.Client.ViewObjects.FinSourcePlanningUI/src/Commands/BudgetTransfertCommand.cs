/*
 * Command that transfers data from the Budget system into the borrowing volume calculation. It
 * asks for variants, budget type and currency rates in a modal form. It then runs the server-side
 * transfer under the workplace operation indicator and reports completion.
 */
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// Перенос данных из системы "Бюджет" для расчета объема заимствований текущего варианта:
    /// варианты доходов и расходов и курсы валют задаются в параметрах расчета.
    /// </summary>
    public class BudgetTransfertCommand : AbstractCommand
    {
        public BudgetTransfertCommand()
        {
            key = "BudgetTransfert";
            caption = "Перенос данных из системы \"Бюджет\"";
        }

        public override void Run()
        {
            FinSourcePlanningNavigation navigation = FinSourcePlanningNavigation.Instance;
            // Starting values for the form are variants of -1, the current variant for borrowing,
            // the consolidated budget and zero rates. The form edits all of them by reference.
            int incomesVariant = -1;
            int outcomesVariant = -1;
            int borrowVariant = navigation.CurrentVariantID;
            BorrowingVolumeBudgetType budgetType = BorrowingVolumeBudgetType.bvbtConsolidated;
            decimal euroRate = 0;
            decimal dollarRate = 0;
            // False from the form means the user cancelled, and nothing is transferred.
            if (!BorrowingVolumeForm.ShowVariantForm(WorkplaceSingleton.Workplace.WindowHandle, true, navigation.CurrentVariantCaption,
                ref incomesVariant, ref outcomesVariant, ref borrowVariant, ref budgetType, ref euroRate, ref dollarRate))
                return;
            IScheme scheme = WorkplaceSingleton.Workplace.ActiveScheme;
            WorkplaceSingleton.Workplace.OperationObj.Text = caption;
            WorkplaceSingleton.Workplace.OperationObj.StartOperation();
            try
            {
                new BudgetTransfert(scheme).TransfertData(incomesVariant, outcomesVariant, borrowVariant, navigation.CurrentSourceID,
                    Utils.GetBudgetLevel(scheme), euroRate, dollarRate, BudgetTransfertOption.VolumeHoldings,
                    (IClassifiersProtocol)scheme.GetProtocol("Workplace.exe"));
            }
            finally
            {
                // The indicator stops even if the transfer throws. The exception then propagates
                // past the completion message, so that message appears only after success.
                WorkplaceSingleton.Workplace.OperationObj.StopOperation();
            }
            MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Перенос данных завершен", caption,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
