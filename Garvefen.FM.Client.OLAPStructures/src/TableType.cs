namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Вид таблицы DSV: таблица хранилища или представление (именованный запрос).
    /// </summary>
    public enum TableType
    {
        Table,
        View
    }
}
