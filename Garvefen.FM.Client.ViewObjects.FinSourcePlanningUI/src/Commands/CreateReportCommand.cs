/*
 * Builds a report for the contract row selected in the active planning view. Run saves the report
 * template identified by reportID to a local file, picks an Excel or Word helper from that file's
 * extension, and has the helper fill the report for the selected row's ID. Each instance gets a
 * command key derived from its reportID.
 */
using System.IO;
using System.Windows.Forms;

using Garvefen.FM.Common;
using Garvefen.FM.Common.ReportHelpers;
using Garvefen.FM.Common.Templates;

using ExcelReport = Garvefen.FM.Common.ReportHelpers.ExcelReportHelper;
using WordReport = Garvefen.FM.Common.ReportHelpers.WordReportHelper;

using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
	public class CreateReportCommand : AbstractCommand
	{
		private int reportID;
		private string reportFullName;

		/// <summary>
		/// reportID selects the stored template, name becomes the caption and is also passed to
		/// SaveDocument, and documentFileName is kept for the same call.
		/// </summary>
		public CreateReportCommand(int reportID, string name, string documentFileName)
		{
			this.reportID = reportID;
            
            // For example, reportID 12 gives the key "ReportID_12".
            key = string.Format("ReportID_{0}", reportID);
            caption = name;
            
            reportFullName = documentFileName;
		}

		/// <summary>
		/// Выполнить
		/// </summary>
		public override void Run()
		{
            // The cast throws InvalidCastException if the active content is not a
            // FinSourcePlanningUI.
            FinSourcePlanningUI planningUI = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            int УчРегСчИД = UltraGridHelper.GetActiveID(((BaseClsView)planningUI.ViewCtrl).ugeCls.ugData);
            // A negative ID means no grid row is active: the user is told no contract is selected,
            // and nothing is saved.
            if (УчРегСчИД < 0)
            {
                MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Не выбрано ни одного договора", "Источники финансирования",
                                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
			TemplatesDocumentsHelper documentHelper = new TemplatesDocumentsHelper(WorkplaceSingleton.Workplace.ActiveScheme.TemplatesService.Repository);
			string localpath = documentHelper.SaveDocument(reportID, caption, reportFullName);
			ReportsHelper reportHelper = null;
			// ToLower makes the match case-insensitive, so ".XLSX" also picks Excel; any other
			// extension leaves reportHelper null, and Run ends with the template saved but no
			// report created.
			switch (Path.GetExtension(localpath).ToLower())
			{
				case ".xls":
				case ".xlt":
				case ".xlsx":
					reportHelper = new ExcelReport(WorkplaceSingleton.Workplace.ActiveScheme);
					break;
				case ".doc":
				case ".dot":
				case ".docx":
					reportHelper = new WordReport(WorkplaceSingleton.Workplace.ActiveScheme);
					break;
			}
			if (reportHelper != null)
			{
				// using disposes the helper once CreateReport returns, and also if it throws.
				using (reportHelper)
				{
					// передаю параметры
					reportHelper.CreateReport(УчРегСчИД, localpath);
				}
			}
		}
	}
}
