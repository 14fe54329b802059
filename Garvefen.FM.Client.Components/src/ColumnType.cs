namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Тип столбца грида.
    /// </summary>
    public enum ColumnType
    {
        /// <summary>Обычный столбец.</summary>
        Standard,

        /// <summary>Ключевой столбец (ID): показывается, но не редактируется.</summary>
        Key
    }
}
