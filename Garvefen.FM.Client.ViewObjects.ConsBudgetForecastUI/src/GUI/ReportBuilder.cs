/*
 * Exports a grid to an Excel file and merges the first two columns over each run of consecutive
 * rows that share the same RefKD value. The constructor ignores its dataset. FileName must be set
 * before CreateReport, which writes the workbook there in BIFF8 format.
 */
using System.IO;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Excel;


namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI
{
    class ReportBuilder
    {
        internal ReportBuilder(DataSet dsData)
	    {
	    }

        /// <summary>
        /// Файл отчета (.xls); задает вызывающий
        /// </summary>
        internal string FileName { get; set; }

        internal bool CreateReport(UltraGrid dataGrid)
        {
            MemoryStream stream = new MemoryStream();
            dataGrid.DisplayLayout.Save(stream);
            stream.Position = 0;

            UltraGrid grid = new UltraGrid();
            grid.DisplayLayout.Load(stream);
            Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter uge = new Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter();
            Workbook book = new Workbook();
            Worksheet sheet = book.Worksheets.Add("test");
            uge.Export(dataGrid, sheet, 5,0);

            int i = 0;
            // Reads the first row's RefKD, so the grid needs at least one row. A value that does
            // not parse counts as 0, as it does in the loop.
            int.TryParse(dataGrid.Rows[0].Cells["RefKD"].Value.ToString(), out i);
            int num = 0;
            // The data rows start under the header row 5.
            int startRow = 6;
            int endRow;
            foreach(UltraGridRow row in dataGrid.Rows)
            {
                int.TryParse(row.Cells["RefKD"].Value.ToString(), out endRow);
                // num counts the rows of the current run, and startRow is the sheet row of the
                // current grid row, so a finished run ends at startRow - 1. For RefKD 10, 10, 20,
                // at the third row startRow is 8 and num is 2, so rows 6..7 merge. The final call
                // then gets 8..8 and merges nothing.
                if (i != endRow)
                {
                    MergeRun(sheet, startRow - num, startRow - 1);
                    num = 0;
                }
                num++;
                i = endRow;
                startRow++;
            }
            MergeRun(sheet, startRow - num, startRow - 1);

            BIFF8Writer.WriteWorkbookToFile(book, FileName);

            return true;
            
        }

        /// <summary>
        /// Объединяет ячейки двух первых колонок строк firstRow..lastRow, если строк больше одной
        /// </summary>
        private static void MergeRun(Worksheet sheet, int firstRow, int lastRow)
        {
            if (lastRow > firstRow)
            {
                sheet.MergedCellsRegions.Add(firstRow, 0, lastRow, 0);
                sheet.MergedCellsRegions.Add(firstRow, 1, lastRow, 1);
            }
        }
    }
}
