/*
 * Builds the borrowing-volume report: it reads the rows shown in the active borrowing-volume view,
 * finds the report template whose code is "VolumeHoldings", turns the rows into report tables
 * through VolumeHoldingsReport, saves a copy of the template document under a new name and fills
 * and opens it with the Excel report helper. A busy indicator is started first and stopped in a
 * finally block, so it ends on every return and on any exception.
 */
using System;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.BorrowingVolume;
using Garvefen.FM.Client.Workplace.Gui;
using System.Data;
using Garvefen.FM.Common.ReportHelpers;
using Garvefen.FM.Common.Templates;
using System.IO;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Garvefen.FM.ServerLibrary.TemplatesService;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.VolumeHoldings;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class BorrowingValumeReportCommand : AbstractCommand
    {
        public BorrowingValumeReportCommand()
            : base()
        {
            key = "BorrowingValumeReport";
            caption = "Отчет по необходимым заимствованиям";
        }

        public override void Run()
        {
            FinSourcePlanningNavigation.Instance.Workplace.OperationObj.Text = "Получение и обработка данных";
            FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StartOperation();
            try
            {
                BorrowingVolumeUI ui = (BorrowingVolumeUI)WorkplaceSingleton.Workplace.ActiveContent;
                // The active content is cast to BorrowingVolumeUI, so the command only works while
                // that view is open; any other view throws InvalidCastException.
                DataTable dtVolume = ui.GetBorrowingData();

                // With no computed rows there is nothing to report, so the command returns without
                // a message.
                if (dtVolume.Rows.Count == 0)
                {
                    return;
                }
                // получение шаблона
                // получение списка шаблонов
                DataTable templates = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.TemplatesService.Repository.GetTemplatesInfo(TemplateTypes.Report);
                // Templates are matched by their code, not by ID; if several share the code, the
                // first one is used, and if none does, the command returns without a message.
                DataRow[] foundTemplates = templates.Select(string.Format("Code = '{0}'", "VolumeHoldings"));
                if (foundTemplates.Length == 0)
                {
                    return;
                }
                DataRow template = foundTemplates[0];
                string templateFileName = template["DocumentFileName"].ToString();
                int templateId = Convert.ToInt32(template["ID"]);

                VolumeHoldingsReport report = new VolumeHoldingsReport(WorkplaceSingleton.Workplace.ActiveScheme);
                DataTable[] reportData = report.GetReportData(dtVolume);

                using (OfficeReportsHelper helper = new ExcelReportHelper(FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme))
                {
                    TemplatesDocumentsHelper h = new TemplatesDocumentsHelper(FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.TemplatesService.Repository);

                    // формирование имени файла шаблона
                    string newFileName = string.Format("{0}{1}{2}_", DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day) +
                        Path.GetFileNameWithoutExtension(caption) + Path.GetExtension(caption);
                    string newDocFileName = h.SaveDocument(templateId, newFileName, templateFileName);

                    // The report helper is disposed by the using block only after ShowReport
                    // returns.
                    helper.CreateReport(newDocFileName, reportData);
                    helper.ShowReport();
                }
            }
            finally
            {
                FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
            }
        }
    }
}
