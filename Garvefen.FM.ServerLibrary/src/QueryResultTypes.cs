namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Вид результата запроса.
    /// </summary>
    public enum QueryResultTypes
    {
        /// <summary>
        /// Число измененных записей
        /// </summary>
        NonQuery,
        /// <summary>
        /// Первое значение первой записи
        /// </summary>
        Scalar,
        /// <summary>
        /// Таблица
        /// </summary>
        DataTable,
        /// <summary>
        /// Набор данных с одной таблицей
        /// </summary>
        DataSet
    }
}
