namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Объект схемы, хранящийся в базе метаданных.
    /// </summary>
    public interface ICommonDBObject : ICommonObject, IKeyIdentifiedObject
    {
        /// <summary>
        /// Семантика объекта (первая часть полного наименования).
        /// </summary>
        string SemanticCaption { get; }
    }
}
