/*
 * Snapshot of a grid's first-band column layout and of the ID of its active row, taken by the
 * static save method and applied later by Restore, usually after the data has been bound again.
 * Columns are matched by key, so saved columns missing from the grid are skipped and new ones are
 * left alone. An activeID of -1 means no row is to be reactivated.
 */
using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Сохраненное состояние грида: ширина, позиция и видимость столбцов, ID активной строки.
    /// Восстанавливается после повторной привязки данных.
    /// </summary>
    public class UltraGridStateSettings
    {
        /// <summary>
        /// Width, visible position and hidden state of one column, keyed by column key in the
        /// dictionary below.
        /// </summary>
        private class ColumnSettings
        {
            public int Width;
            public int Position;
            public bool Hidden;
        }

        private readonly Dictionary<string, ColumnSettings> columns = new Dictionary<string, ColumnSettings>();
        /// <summary>
        /// -1 means no active row was remembered, and Restore then leaves the active row unchanged.
        /// </summary>
        private int activeID = -1;

        /// <summary>
        /// Instances come only from SaveUltraGridStateSettings.
        /// </summary>
        private UltraGridStateSettings()
        {
        }

        /// <summary>
        /// Запоминает состояние столбцов первого бэнда и ID активной строки.
        /// </summary>
        public static UltraGridStateSettings SaveUltraGridStateSettings(UltraGrid grid)
        {
            UltraGridStateSettings settings = new UltraGridStateSettings();
            // A grid with no bands yields empty settings, and restoring them changes no columns.
            if (grid.DisplayLayout.Bands.Count == 0)
                return settings;
            foreach (UltraGridColumn column in grid.DisplayLayout.Bands[0].Columns)
            {
                ColumnSettings columnSettings = new ColumnSettings();
                columnSettings.Width = column.Width;
                columnSettings.Position = column.Header.VisiblePosition;
                columnSettings.Hidden = column.Hidden;
                settings.columns.Add(column.Key, columnSettings);
            }
            if (grid.DisplayLayout.Bands[0].Columns.Exists("ID"))
                settings.activeID = UltraGridHelper.GetActiveID(grid);
            return settings;
        }

        /// <summary>
        /// Возвращает столбцам сохраненные ширину, видимость и позицию и делает активной строку с сохраненным ID.
        /// </summary>
        public void RestoreUltraGridStateSettings(UltraGrid grid)
        {
            if (grid.DisplayLayout.Bands.Count == 0)
                return;
            ColumnsCollection bandColumns = grid.DisplayLayout.Bands[0].Columns;
            // Saved columns are applied in ascending order of position, so each column is moved
            // into its slot after the columns placed before it.
            List<KeyValuePair<string, ColumnSettings>> saved = new List<KeyValuePair<string, ColumnSettings>>(columns);
            saved.Sort((a, b) => a.Value.Position.CompareTo(b.Value.Position));
            foreach (KeyValuePair<string, ColumnSettings> pair in saved)
            {
                if (!bandColumns.Exists(pair.Key))
                    continue;
                UltraGridColumn column = bandColumns[pair.Key];
                column.Width = pair.Value.Width;
                column.Hidden = pair.Value.Hidden;
                column.Header.VisiblePosition = pair.Value.Position;
            }
            // The active row is restored only if an ID was saved and the grid still has an ID
            // column.
            if (activeID == -1 || !bandColumns.Exists("ID"))
                return;
            foreach (UltraGridRow row in grid.Rows)
            {
                object id = row.Cells["ID"].Value;
                // Only top-level rows are searched. Hidden rows and rows with a DBNull ID are
                // skipped, and the first visible match becomes active.
                if (!row.Hidden && id != DBNull.Value && Convert.ToInt32(id) == activeID)
                {
                    grid.ActiveRow = row;
                    break;
                }
            }
        }
    }
}
