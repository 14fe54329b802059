namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Зачем показываются зависимые данные источника.
    /// </summary>
    public enum DependedDataSearchType
    {
        /// <summary>
        /// Просмотр по запросу пользователя
        /// </summary>
        User,
        /// <summary>
        /// Подтверждение удаления источника вместе с данными
        /// </summary>
        DeleteSource,
        /// <summary>Данные, ссылающиеся на запись классификатора.</summary>
        Map
    }
}
