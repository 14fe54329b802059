using System;
using System.Data;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Работа с таблицами данных.
    /// </summary>
    public static class DataTableHelper
    {
        /// <summary>
        /// Добавляет в destination копии строк source (новыми строками, значения - по именам столбцов;
        /// пустая строка в нестроковый столбец идет как DBNull).
        /// </summary>
        public static void CopyDataTable(DataTable source, ref DataTable destination)
        {
            foreach (DataRow sourceRow in source.Rows)
            {
                if (sourceRow.RowState == DataRowState.Deleted)
                    continue;
                DataRow row = destination.NewRow();
                foreach (DataColumn column in destination.Columns)
                {
                    if (!source.Columns.Contains(column.ColumnName))
                        continue;
                    object value = sourceRow[column.ColumnName];
                    if (column.DataType != typeof(string) && "".Equals(value))
                        value = DBNull.Value;
                    row[column] = value;
                }
                destination.Rows.Add(row);
            }
        }
    }
}
