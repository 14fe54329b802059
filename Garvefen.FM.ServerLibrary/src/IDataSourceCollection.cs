namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Коллекция источников данных.
    /// </summary>
    public interface IDataSourceCollection
    {
        /// <summary>
        /// Источник по ID.
        /// </summary>
        IDataSource this[int sourceID] { get; }

        /// <summary>
        /// Новый, еще не сохраненный источник.
        /// </summary>
        IDataSource CreateElement();
    }
}
