namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Классификаторы схемы.
    /// </summary>
    public interface IClassifierCollection
    {
        /// <summary>
        /// Классификатор по ключу объекта.
        /// </summary>
        IClassifier this[string key] { get; }
    }
}
