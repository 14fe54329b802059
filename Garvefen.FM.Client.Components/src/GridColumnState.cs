using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Настройки одного столбца грида, применяемые при привязке данных.
    /// </summary>
    public class GridColumnState
    {
        public GridColumnState()
        {
            ColumnPosition = -1;
        }

        public GridColumnState(string columnName)
            : this()
        {
            ColumnName = columnName;
        }

        /// <summary>Имя столбца таблицы.</summary>
        public string ColumnName { get; set; }

        /// <summary>Заголовок столбца; null оставляет заголовок по умолчанию.</summary>
        public string ColumnCaption { get; set; }

        /// <summary>Тип столбца; ключевой столбец только для чтения.</summary>
        public ColumnType ColumnType { get; set; }

        /// <summary>Ширина столбца; 0 оставляет ширину по умолчанию.</summary>
        public int ColumnWidth { get; set; }

        /// <summary>Стиль ячеек столбца.</summary>
        public ColumnStyle ColumnStyle { get; set; }

        /// <summary>Системный столбец: только для чтения.</summary>
        public bool IsSystem { get; set; }

        /// <summary>Столбец только для чтения.</summary>
        public bool IsReadOnly { get; set; }

        /// <summary>Столбец скрыт.</summary>
        public bool IsHiden { get; set; }

        /// <summary>Позиция среди всех столбцов (скрытые тоже считаются); -1 оставляет столбец на месте.</summary>
        public int ColumnPosition { get; set; }

        /// <summary>Маска ввода значения; сохраняется только.</summary>
        public string Mask { get; set; }

        /// <summary>Столбец - ссылка на запись другой сущности.</summary>
        public bool IsReference { get; set; }

        /// <summary>Значение вводится календарем; сохраняется только.</summary>
        public bool CalendarColumn { get; set; }
    }
}
