/*
 * Fills the attraction plan for the active guarantee. After the principal contract check it starts
 * the workplace operation indicator and selects a GuaranteeServer by the principal contract's
 * RefOKV. It then calls FillAttractPlan with a Guarantee, the base year and the active scheme,
 * stops the indicator, and reports the outcome in a message box.
 */
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee;
using Garvefen.FM.Client.Workplace.Gui;
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    class FillAttractPlanCommand : AbstractCommand
    {
        public FillAttractPlanCommand()
		{
			key = "CalcGuaranteeAttractPlanCommand";
			caption = @"План привлечения";
		}
		public override void Run()
		{
            GuaranteeUI ui = (GuaranteeUI) WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            // Without an active row the command ends silently, with no message.
            if (row == null)
                return;
            if (!GuaranteeServer.PrincipalContractFilled(Convert.ToInt32(row["ID"])))
            {
                MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Деталь 'Гарантируемый договор' не заполнена", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The caption is set before StartOperation here. Because this comes after the check,
            // the early returns never touch the indicator.
            FinSourcePlanningNavigation.Instance.Workplace.OperationObj.Text = "Заполнение плана привлечения";
            FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StartOperation();
            try
            {
                // If no principal contract is returned, indexing it throws NullReferenceException,
                // which the catch below shows as a message.
                DataRow principalContract = GuaranteeServer.GetPrincipalContract(row);
                GuaranteeServer server = GuaranteeServer.GetGuaranteeServer(Convert.ToInt32(principalContract["RefOKV"]), FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
                // The Guarantee is built from a fresh GetActiveDataRow call rather than from row,
                // and the active scheme is passed a second time for FillAttractPlan.
                server.FillAttractPlan(new Server.Guarantees.Guarantee(ui.GetActiveDataRow()), FinSourcePlanningNavigation.BaseYear, FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
                // The indicator is stopped here on success and in the catch on failure, each time
                // before the modal box. RefreshDetail runs only after a successful fill.
                FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
                MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "План привлечения успешно заполнен", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                ui.RefreshDetail("e564ffa6-40f8-4e37-9a9e-d18e6aed0e1c");
            }
            catch (Exception ex) 
            {
                FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
				MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, ex.Message, @"Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);		
            }
		}
    }
}
