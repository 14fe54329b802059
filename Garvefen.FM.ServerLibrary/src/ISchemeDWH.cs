namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Хранилище данных схемы.
    /// </summary>
    public interface ISchemeDWH
    {
        /// <summary>
        /// Новое подключение к базе; освобождается вызывающим.
        /// </summary>
        IDatabase DB { get; }

        /// <summary>
        /// Имя поставщика данных базы.
        /// </summary>
        string FactoryName { get; }
    }
}
