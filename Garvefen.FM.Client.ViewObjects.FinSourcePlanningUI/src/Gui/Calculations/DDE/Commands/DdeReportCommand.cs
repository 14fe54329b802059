/*
 * Builds the DDE report from the active DDEIndicatorsUI's report data. It copies the template
 * registered under code DdeReport into a date-prefixed file, fills that file through the Excel
 * helper and opens it. An empty report or a missing template ends the command without a message.
 * The progress indicator is stopped in finally on every path.
 */
using System.IO;
using Garvefen.FM.Common.ReportHelpers;
using Garvefen.FM.Common.Templates;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.TemplatesService;
using System;
using System.Data;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DDE.Commands
{
	/// <summary>
	/// Построить отчет
	/// </summary>
	public class DdeReportCommand : AbstractCommand
	{
        public DdeReportCommand()
		{
            key = "DdeReport";
            caption = "Построить отчет";
		}

		public override void Run()
		{
            FinSourcePlanningNavigation.Instance.Workplace.OperationObj.Text = "Получение и обработка данных";
            FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StartOperation();

            try
            {
                //Читаем данные
                DDEIndicatorsUI indicators = (DDEIndicatorsUI)Garvefen.FM.Client.Workplace.Gui.WorkplaceSingleton.Workplace.ActiveContent;
                // Requires a DDEIndicatorsUI to be the active content; the cast above throws
                // otherwise.
                DataTable reportTable = indicators.GetReportData();
                if (reportTable.Rows.Count == 0)
                    return;

                DataTable dtTemplates = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.TemplatesService.Repository.GetTemplatesInfo(TemplateTypes.TemplateFile);
                // Only the first template with this code is used.
                DataRow[] rows = dtTemplates.Select(string.Format("Code = '{0}'", "DdeReport"));
                if (rows.Length == 0) return;
                DataRow templateRow = rows[0];
                string templateName = templateRow["DocumentFileName"].ToString();
                int templateID = Convert.ToInt32(templateRow["ID"]);

                DataTable[] tables = new DataTable[1] 
                {
                    reportTable
                };
                using (OfficeReportsHelper excelHelper = new ExcelReportHelper(FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme))
                {
                    TemplatesDocumentsHelper tempRep = new TemplatesDocumentsHelper(FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.TemplatesService.Repository);
                    string outputFileName = string.Empty;
                    // Year, month and day are joined without zero padding, so single-digit months
                    // and days take one character. The caption has no dot, so the two Path calls
                    // return the caption whole and add no extension.
                    outputFileName = System.DateTime.Today.Year.ToString() + System.DateTime.Today.Month.ToString() + System.DateTime.Today.Day.ToString() + "_" + Path.GetFileNameWithoutExtension(this.caption) + Path.GetExtension(this.caption);

                    // The path returned here, not outputFileName, is the file the Excel helper
                    // fills.
                    string saveFileName = tempRep.SaveDocument(templateID, outputFileName, templateName);
                    excelHelper.CreateReport(saveFileName, tables);
                    excelHelper.ShowReport();
                }
            }
            finally
            {
                FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
            }
		}
	}
}
