/*
 * Checks the contract in the active row of the current FinSourcePlanningUI grid and shows the
 * outcome. Run reads the row's ID and selects the matching DataRow from a table copy of the grid's
 * DataView. It then runs the guarantee or credit validations with the configuration given at
 * construction. The result replaces the screen's message visualizator, the row's validate cell
 * gets an image and tooltip, and on errors the user may save a report.
 */
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations.Visualizations;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CreditIncomes;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.GuaranteeIssued;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.ServerLibrary.Validations;
using System.Data;
using System.Windows.Forms;
using System.Xml;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
	public class ValidateCommand : AbstractCommand
	{
		private readonly XmlDocument configuration;

		public ValidateCommand(XmlDocument configuration)
		{
			key = "ValidateCommand";
			caption = "Контроль";
			this.configuration = configuration;
		}

		public override void Run()
		{
			FinSourcePlanningUI ui = (WorkplaceSingleton.Workplace.ActiveContent as FinSourcePlanningUI);
			BaseClsView view = (ui.ViewCtrl as BaseClsView);

			var id = System.Convert.ToInt32(view.ugeCls.ugData.ActiveRow.Cells["ID"].Value);
			var _dv = (view.ugeCls.ugData.DataSource as BindingSource).DataSource as DataView;
			// Select works on a table copy made by ToTable; rows[0] below takes the first row
			// whose ID matches.
			var rows = _dv.ToTable().Select(string.Format("ID = {0}", id));
			// The guarantee screen runs the guarantee validations, the credit screens the credit ones.
			IValidatorMessageHolder messages = ui is GuaranteeUI
				? GuaranteeIssuedValidation.Validate(configuration, rows[0])
				: CreditIncomeValidations.Validate(configuration, rows[0]);
			// Any earlier visualizator is hidden before the new one replaces it.
			if (ui.MessagesVisualizator != null)
			{
				ui.MessagesVisualizator.Hide();
			}
			ui.MessagesVisualizator = new MessagesVisualizator(messages);

			if (messages.HasError)
			{
				// Image 3 of ui.il marks a failed check here, and image 2 marks a passed one in
				// the else branch.
				view.ugeCls.ugData.ActiveRow.Cells["clmnValidate"].Appearance.Image = ui.il.Images[3];
				view.ugeCls.ugData.ActiveRow.Cells["clmnValidate"].ToolTipText = "кредитный договор не прошел контроль";
				if (System.Windows.Forms.MessageBox.Show(ui.Workplace.WindowHandle, "Кредитный договор не прошел контроль. Сохранить отчет об ошибках?",
						"Контроль", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					ui.MessagesVisualizator.GetReport(ui.Workplace.WindowHandle, "Протокол контроля договора");
				}
			}
			else
			{
				view.ugeCls.ugData.ActiveRow.Cells["clmnValidate"].Appearance.Image = ui.il.Images[2];
				view.ugeCls.ugData.ActiveRow.Cells["clmnValidate"].ToolTipText = "кредитный договор контроль прошел";
			}
		}
	}
}
