// Stand-in for the Infragistics UltraGridExcelExporter, written for this project over NPOI.
using System;
using System.Linq;
using Infragistics.Excel;
using NPOI.SS.UserModel;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
    public class UltraGridExcelExporter
    {
        /// <summary>
        /// Writes the visible columns of the grid (captions in the first row) and its visible rows
        /// to the worksheet from (startRow, startColumn), zero-based; numbers and flags keep their type.
        /// </summary>
        public Workbook Export(UltraGrid grid, Worksheet worksheet, int startRow, int startColumn)
        {
            UltraGridColumn[] columns = grid.DisplayLayout.Bands.Count == 0 ? new UltraGridColumn[0]
                : grid.DisplayLayout.Bands[0].ShownOrder.Where(c => !c.Hidden).ToArray();
            IRow header = worksheet.Sheet.CreateRow(startRow);
            for (int i = 0; i < columns.Length; i++)
                header.CreateCell(startColumn + i).SetCellValue(columns[i].Header.Caption);
            int rowIndex = startRow;
            foreach (UltraGridRow row in grid.Rows.Where(r => !r.Hidden))
            {
                IRow sheetRow = worksheet.Sheet.CreateRow(++rowIndex);
                for (int i = 0; i < columns.Length; i++)
                {
                    object value = row.Cells[columns[i].Key].Value;
                    ICell cell = sheetRow.CreateCell(startColumn + i);
                    if (value is bool)
                        cell.SetCellValue((bool)value);
                    else if (value is IConvertible && !(value is string) && !(value is DateTime) && value != DBNull.Value)
                        cell.SetCellValue(Convert.ToDouble(value));
                    else if (value != DBNull.Value)
                        cell.SetCellValue(Convert.ToString(value));
                }
            }
            return worksheet.Workbook;
        }
    }
}
