namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Классификатор схемы.
    /// </summary>
    public interface IClassifier : IEntity
    {
    }
}
