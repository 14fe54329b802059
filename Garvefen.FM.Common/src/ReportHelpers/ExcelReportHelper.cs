/*
 * Fills Excel workbook templates, opened through NPOI's WorkbookFactory, for the FillDocument and
 * ReplaceFields steps of the OfficeReportsHelper base class. Each step reads the whole file into
 * memory, edits the workbook and then overwrites the same file. Each table is placed at the string
 * cell whose text equals that table's mark, and the rows below are pushed down. Field marks
 * matching FieldMark inside string cells are replaced with whatever the supplied function returns
 * for them.
 */
using System;
using System.Data;
using System.IO;
using Garvefen.FM.ServerLibrary;
using NPOI.SS.UserModel;

namespace Garvefen.FM.Common.ReportHelpers
{
    /// <summary>
    /// Отчет в книге Excel (xls, xlsx), через NPOI: строки таблицы вставляются на место строки с
    /// меткой, ячейки берут стиль ячеек этой строки; метки полей заменяются в текстах ячеек.
    /// </summary>
    public class ExcelReportHelper : OfficeReportsHelper
    {
        public ExcelReportHelper(IScheme scheme)
            : base(scheme)
        {
        }

        protected override void FillDocument(string fileName, DataTable[] tables)
        {
            IWorkbook workbook;
            // Reading all the bytes first closes the file before File.Create rewrites it below.
            using (MemoryStream template = new MemoryStream(File.ReadAllBytes(fileName)))
                workbook = WorkbookFactory.Create(template);
            for (int i = 0; i < tables.Length; i++)
            {
                // Table i goes only to the first cell holding its exact mark text, searched sheet
                // by sheet, and a table without a mark is skipped.
                ICell mark = FindMark(workbook, TableMark(i));
                if (mark != null)
                    FillTable(mark, tables[i]);
            }
            using (FileStream file = File.Create(fileName))
                workbook.Write(file, false);
        }

        protected override void ReplaceFields(string fileName, Func<string, string> valueOf)
        {
            IWorkbook workbook;
            using (MemoryStream template = new MemoryStream(File.ReadAllBytes(fileName)))
                workbook = WorkbookFactory.Create(template);
            for (int s = 0; s < workbook.NumberOfSheets; s++)
                foreach (IRow row in workbook.GetSheetAt(s))
                    foreach (ICell cell in row)
                        if (cell.CellType == CellType.String && FieldMark.IsMatch(cell.StringCellValue))
                            cell.SetCellValue(FieldMark.Replace(cell.StringCellValue, mark => valueOf(mark.Value)));
            using (FileStream file = File.Create(fileName))
                workbook.Write(file, false);
        }

        private static ICell FindMark(IWorkbook workbook, string text)
        {
            for (int s = 0; s < workbook.NumberOfSheets; s++)
                foreach (IRow row in workbook.GetSheetAt(s))
                    foreach (ICell cell in row)
                        if (cell.CellType == CellType.String && cell.StringCellValue == text)
                            return cell;
            return null;
        }

        private static void FillTable(ICell mark, DataTable table)
        {
            ISheet sheet = mark.Sheet;
            IRow markRow = mark.Row;
            int first = markRow.RowNum;
            // Rows below the mark row move down by one less than the row count, because the mark
            // row itself takes the first data row; with 3 data rows at row 5, rows 6 to last move
            // to 8 to last+2. Nothing shifts when the mark row is the last row.
            if (table.Rows.Count > 1 && first < sheet.LastRowNum)
                sheet.ShiftRows(first + 1, sheet.LastRowNum, table.Rows.Count - 1);
            // The mark text is cleared first, and if the table has any columns the first value
            // then overwrites it.
            mark.SetCellValue(string.Empty);
            for (int r = 0; r < table.Rows.Count; r++)
            {
                // Rows under the mark may not exist after the shift, so missing ones are created.
                IRow row = sheet.GetRow(first + r) ?? sheet.CreateRow(first + r);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    int column = mark.ColumnIndex + c;
                    // Every data row takes the style of the cell in the same column of the mark
                    // row, and the columns start at the mark's column.
                    ICell styleCell = markRow.GetCell(column);
                    ICell cell = row.GetCell(column) ?? row.CreateCell(column);
                    if (styleCell != null)
                        cell.CellStyle = styleCell.CellStyle;
                    SetValue(cell, table.Rows[r][c]);
                }
            }
        }

        private static void SetValue(ICell cell, object value)
        {
            // Null and DBNull become empty text.
            if (value == null || value == DBNull.Value)
                cell.SetCellValue(string.Empty);
            else if (value is DateTime)
                cell.SetCellValue((DateTime)value);
            else if (value is bool)
                cell.SetCellValue((bool)value);
            else if (value is string)
                cell.SetCellValue((string)value);
            else if (value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.Decimal)
                cell.SetCellValue(Convert.ToDouble(value));
            else
                cell.SetCellValue(Convert.ToString(value));
        }
    }
}
