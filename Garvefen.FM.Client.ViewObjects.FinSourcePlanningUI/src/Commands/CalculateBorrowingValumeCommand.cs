/*
 * Asks the user for the calculation parameters in a modal form, then fills the active
 * borrowing-volume view with freshly computed rows. The form edits the local variables through ref
 * parameters, so the values it returns, not the starting ones, go to
 * BorrowingVolumeServer.VolumeHoldingResults together with the current source ID. Nothing is
 * calculated or cleared if the form does not return true.
 */
using System;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.VolumeHoldings;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.BorrowingVolume;
using Garvefen.FM.Client.Workplace.Gui;
using System.Windows.Forms;
using System.Data;
using Garvefen.FM.Common.ReportHelpers;
using Garvefen.FM.Common.Templates;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalculateBorrowingValumeCommand : AbstractCommand
    {
        public CalculateBorrowingValumeCommand()
            : base()
        {
            key = "CalculateBorrowingValume";
            caption = "Расчет необходимого объема заимствований";
        }

        public override void Run()
        {
            int financeYear = -1;
            int budgetLevelID = -1;
            // Any non-positive current variant ID is normalised to -1; with no variant, the form
            // gets an empty caption.
            int variantId = FinSourcePlanningNavigation.Instance.CurrentVariantID > 0 ? FinSourcePlanningNavigation.Instance.CurrentVariantID : -1;
            string variantCaption = variantId > 0 ? FinSourcePlanningNavigation.Instance.CurrentVariantCaption : String.Empty;
            BorrowingVolumeBudgetType budgetType = BorrowingVolumeBudgetType.bvbtConsolidated;
            // Both cut amounts start at zero and are only changed by the form.
            decimal cutAmount = 0;
            decimal healthyCutAmount = 0;
            if (BorrowingVolumeForm.ShowVariantForm(WorkplaceSingleton.Workplace.WindowHandle, true, variantCaption,
                ref financeYear, ref budgetLevelID, ref variantId, ref budgetType, ref cutAmount, ref healthyCutAmount)
                    == true)
            {
                WorkplaceSingleton.Workplace.OperationObj.Text = "Расчет необходимого объема заимствований";
                WorkplaceSingleton.Workplace.OperationObj.StartOperation();
                
                try
                {
                    BorrowingVolumeUI ui = (BorrowingVolumeUI)WorkplaceSingleton.Workplace.ActiveContent;
                    // Old rows are cleared first so the new result replaces the previous
                    // calculation instead of being appended to it.
                    ui.ClearData();
                    BorrowingVolumeServer server = new BorrowingVolumeServer(WorkplaceSingleton.Workplace.ActiveScheme);
                    // формирование результата расчета
                    DataRow[] rows = server.VolumeHoldingResults(FinSourcePlanningNavigation.Instance.CurrentSourceID,
                         variantId, financeYear, budgetLevelID, cutAmount, healthyCutAmount, budgetType);
                    // добавление расчеитанных строк
                    foreach (DataRow row in rows)
                    {
                        ui.AddData(row);
                    }

                    // The indicator is stopped before the modal success message so it does not
                    // stay active while the dialog is open.
                    WorkplaceSingleton.Workplace.OperationObj.StopOperation();
                    MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, 
                        "Расчет необходимого объема заимствований успешно завершен", "Определение необходимых заимствований",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                catch
                {
                    WorkplaceSingleton.Workplace.OperationObj.StopOperation();
                    throw;
                }
            }
        }
    }
}
