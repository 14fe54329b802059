using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Сохранение таблиц в файлы Excel и загрузка из них (через NPOI). Каждая таблица - лист с ее именем:
    /// первая строка - заголовки столбцов грида (или имена столбцов), далее строки данных.
    /// Таблицы пишутся и читаются плоско: isHierarchical, parentColumnName и refColumnName здесь не используются.
    /// </summary>
    public static class ExcelExportImportHelper
    {
        /// <summary>
        /// Сохраняет таблицы набора данных в файл Excel, выбранный пользователем.
        /// </summary>
        /// <param name="columnsStates">Заголовки и видимость столбцов</param>
        /// <param name="title">Заголовок диалога и предлагаемое имя файла</param>
        /// <param name="withHiddenColumns">Сохранять и скрытые в гриде столбцы</param>
        public static void ExportDataToExcel(DataSet dataSet, GridColumnsStates columnsStates, string title, IWorkplace workplace,
            bool isHierarchical, bool withHiddenColumns)
        {
            string fileName = title;
            if (!ExportImportHelper.GetFileName(title, ExportImportHelper.fileExtensions.Excel, true, ref fileName))
                return;
            IWorkbook workbook = new HSSFWorkbook();
            foreach (DataTable table in dataSet.Tables)
            {
                ISheet sheet = workbook.CreateSheet(table.TableName);
                List<DataColumn> columns = new List<DataColumn>();
                IRow header = sheet.CreateRow(0);
                foreach (DataColumn column in table.Columns)
                {
                    GridColumnState state = FindState(columnsStates, column.ColumnName);
                    if (state != null && state.IsHiden && !withHiddenColumns)
                        continue;
                    header.CreateCell(columns.Count).SetCellValue(state == null || string.IsNullOrEmpty(state.ColumnCaption) ? column.ColumnName : state.ColumnCaption);
                    columns.Add(column);
                }
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                        continue;
                    IRow sheetRow = sheet.CreateRow(sheet.LastRowNum + 1);
                    for (int i = 0; i < columns.Count; i++)
                        if (row[columns[i]] != DBNull.Value)
                            sheetRow.CreateCell(i).SetCellValue(Convert.ToString(row[columns[i]]));
                }
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                workbook.Write(stream);
        }

        /// <summary>
        /// Загружает строки файла Excel в таблицы набора данных: лист - по имени таблицы (или первый),
        /// столбец - по заголовку грида или по имени; прочие столбцы листа пропускаются.
        /// </summary>
        /// <param name="withHiddenColumns">Скрытые в гриде столбцы тоже читаются из файла</param>
        /// <param name="objectName">Имя загружаемого объекта, для сообщений</param>
        /// <returns>false, если файл не прочитан или в нем нет строк (пользователь предупрежден)</returns>
        public static bool ImportFromExcel(DataSet dataSet, string parentColumnName, string refColumnName, GridColumnsStates columnsStates,
            bool isHierarchical, bool withHiddenColumns, string fileName, IWorkplace workplace, string objectName)
        {
            int rowsRead = 0;
            try
            {
                IWorkbook workbook;
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    workbook = WorkbookFactory.Create(stream);
                DataFormatter formatter = new DataFormatter();
                foreach (DataTable table in dataSet.Tables)
                {
                    ISheet sheet = workbook.GetSheet(table.TableName) ?? workbook.GetSheetAt(0);
                    IRow header = sheet.GetRow(sheet.FirstRowNum);
                    if (header == null)
                        continue;
                    Dictionary<int, DataColumn> columns = new Dictionary<int, DataColumn>();
                    foreach (ICell cell in header)
                    {
                        DataColumn column = FindColumn(table, columnsStates, formatter.FormatCellValue(cell));
                        GridColumnState state = column == null ? null : FindState(columnsStates, column.ColumnName);
                        if (column != null && (withHiddenColumns || state == null || !state.IsHiden))
                            columns[cell.ColumnIndex] = column;
                    }
                    for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                    {
                        IRow sheetRow = sheet.GetRow(i);
                        if (sheetRow == null)
                            continue;
                        DataRow row = table.NewRow();
                        foreach (KeyValuePair<int, DataColumn> pair in columns)
                        {
                            string text = formatter.FormatCellValue(sheetRow.GetCell(pair.Key));
                            row[pair.Value] = text.Length == 0 ? (object)DBNull.Value : text;
                        }
                        table.Rows.Add(row);
                        rowsRead++;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(workplace.WindowHandle, string.Format("Не удалось загрузить данные \"{0}\" из файла {1}: {2}", objectName, fileName, ex.Message),
                    "Загрузка данных", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (rowsRead > 0)
                return true;
            MessageBox.Show(workplace.WindowHandle, string.Format("Файл {0} не содержит данных \"{1}\".", fileName, objectName),
                "Загрузка данных", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        private static GridColumnState FindState(GridColumnsStates columnsStates, string columnName)
        {
            if (columnsStates != null)
                foreach (GridColumnState state in columnsStates.Values)
                    if (string.Equals(state.ColumnName, columnName, StringComparison.OrdinalIgnoreCase))
                        return state;
            return null;
        }

        /// <summary>The column whose grid caption, or else whose name, is this header.</summary>
        private static DataColumn FindColumn(DataTable table, GridColumnsStates columnsStates, string header)
        {
            foreach (DataColumn column in table.Columns)
            {
                GridColumnState state = FindState(columnsStates, column.ColumnName);
                if (state != null && !string.IsNullOrEmpty(state.ColumnCaption) && state.ColumnCaption == header)
                    return column;
            }
            return table.Columns.Contains(header) ? table.Columns[header] : null;
        }
    }
}
