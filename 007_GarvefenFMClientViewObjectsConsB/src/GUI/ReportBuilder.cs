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

        internal bool CreateReport(UltraGrid dataGrid)
        {
            MemoryStream stream = new MemoryStream();
            dataGrid.DisplayLayout.Save(stream);
            // Rewind so Load reads the saved layout from its start.
            stream.Position = 0;

            UltraGrid grid = new UltraGrid();
            grid.DisplayLayout.Load(stream);
            Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter uge = new Infragistics.Win.UltraWinGrid.ExcelExport.UltraGridExcelExporter();
            Workbook book = new Workbook();
            Worksheet sheet = book.Worksheets.Add("test");
            // Export starts at sheet row 5, column 0, both zero-based.
            uge.Export(dataGrid, sheet, 5,0);

            int i = 0;
            // TryParse leaves 0 when RefKD is not an integer, so such rows count as code 0.
            int.TryParse(dataGrid.Rows[0].Cells["RefKD"].Value.ToString(), out i);
            int num = 0;
            int startRow = 7;
            int endRow;
            foreach(UltraGridRow row in dataGrid.Rows)
            {
                int.TryParse(row.Cells["RefKD"].Value.ToString(), out endRow);
                if (i == endRow)
                {
                    num++;
                }
                else
                {
                    // When RefKD changes, the first two columns of the preceding run of equal
                    // codes are merged.
                    sheet.MergedCellsRegions.Add(startRow - num, 0, startRow, 0);
                    sheet.MergedCellsRegions.Add(startRow - num, 1, startRow, 1);
                    num = 0;
                }
                i = endRow;
                startRow++;
            }

            BIFF8Writer.WriteWorkbookToFile(book, @"d:\test.xls");

            return true;
            
        }
    }
}
