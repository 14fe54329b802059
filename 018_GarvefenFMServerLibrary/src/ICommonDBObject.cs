namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Объект схемы, хранящийся в базе метаданных.
    /// </summary>
    public interface ICommonDBObject : ICommonObject
    {
        /// <summary>
        /// Ключ объекта в базе метаданных.
        /// </summary>
        string ObjectKey { get; }

        /// <summary>
        /// Семантика объекта (первая часть полного наименования).
        /// </summary>
        string SemanticCaption { get; }
    }
}
