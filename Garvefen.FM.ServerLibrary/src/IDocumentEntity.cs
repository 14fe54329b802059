namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Табличный документ.
    /// </summary>
    public interface IDocumentEntity : IEntity
    {
    }
}
