using System;
using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Вспомогательные методы для работы с гридом.
    /// </summary>
    public static class UltraGridHelper
    {
        /// <summary>
        /// Значение поля ID активной строки грида; -1, если активной строки нет или ID пуст.
        /// </summary>
        /// <summary>Наименование (столбец Name) активной строки или пустая строка.</summary>
        public static string GetActiveName(UltraGrid grid)
        {
            UltraGridRow row = grid.ActiveRow;
            if (row == null || !grid.DisplayLayout.Bands[0].Columns.Exists("Name"))
                return string.Empty;
            return Convert.ToString(row.Cells["Name"].Value);
        }

        /// <summary>ID строки или -1.</summary>
        public static int GetRowID(UltraGridRow row)
        {
            object id = row.Cells["ID"].Value;
            return id == null || id == DBNull.Value ? -1 : Convert.ToInt32(id);
        }

        /// <summary>Строка, в столбце columnName которой значение value (как текст), или null.</summary>
        public static UltraGridRow FindGridRow(UltraGrid grid, string columnName, string value)
        {
            foreach (UltraGridRow row in grid.Rows)
                if (Convert.ToString(row.Cells[columnName].Value) == value)
                    return row;
            return null;
        }

        /// <summary>Столбец картинок: без заголовка и правки; width больше 0 - ширина столбца.</summary>
        public static void SetLikelyImageColumnsStyle(UltraGridColumn column, int width)
        {
            column.Style = ColumnStyle.Image;
            column.CellActivation = Activation.NoEdit;
            if (width > 0)
                column.Width = width;
        }

        /// <summary>Активная строка грида (ее ячейки) или null.</summary>
        public static UltraGridRow GetActiveRowCells(UltraGrid grid)
        {
            return grid.ActiveRow;
        }

        public static int GetActiveID(UltraGrid grid)
        {
            UltraGridRow row = grid.ActiveRow;
            if (row == null)
                return -1;
            object id = row.Cells["ID"].Value;
            return id == null || id == DBNull.Value ? -1 : Convert.ToInt32(id);
        }

        /// <summary>
        /// Столбец кнопок: ячейки - кнопки, нажатие вызывает ClickCellButton грида; imageIndex -
        /// картинка кнопки (заглушка грида рисует кнопки без картинок).
        /// </summary>
        public static void SetLikelyButtonColumnsStyle(UltraGridColumn column, int imageIndex)
        {
            column.Style = ColumnStyle.Button;
            column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            column.Width = 30;
        }

        /// <summary>
        /// Столбец с кнопкой в ячейке, похожей на кнопку редактирования; imageIndex - картинка
        /// кнопки из картинок грида (-1 - без картинки, ее задает владелец).
        /// </summary>
        public static void SetLikelyEditButtonColumnsStyle(UltraGridColumn column, int imageIndex)
        {
            column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            if (imageIndex >= 0)
                column.CellButtonAppearance.Image = imageIndex;
        }

        /// <summary>Строка с ячейками данных для строки грида.</summary>
        public static UltraGridRow GetRowCells(UltraGridRow row)
        {
            return row;
        }
    }
}
