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
        public static int GetActiveID(UltraGrid grid)
        {
            UltraGridRow row = grid.ActiveRow;
            if (row == null)
                return -1;
            object id = row.Cells["ID"].Value;
            return id == null || id == DBNull.Value ? -1 : Convert.ToInt32(id);
        }
    }
}
