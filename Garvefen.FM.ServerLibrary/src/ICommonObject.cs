namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Объект схемы.
    /// </summary>
    public interface ICommonObject
    {
        /// <summary>
        /// Ключ объекта (уникальный в схеме).
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Русское наименование.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Полное имя объекта (для сущности - имя таблицы в базе).
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Имя объекта в базе (таблицы, колонки ссылки); у пакета и документа - полное имя.
        /// </summary>
        string FullDBName { get; }
    }
}
