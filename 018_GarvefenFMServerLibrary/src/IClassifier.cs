namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Классификатор схемы.
    /// </summary>
    public interface IClassifier : IEntity
    {
        /// <summary>
        /// Имя измерения куба, построенного по классификатору.
        /// </summary>
        string OlapName { get; }
    }
}
