namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Атрибут табличного документа, взятый из другой сущности.
    /// </summary>
    public interface IDocumentEntityAttribute : IDataAttribute
    {
        /// <summary>Ключ сущности-источника атрибута.</summary>
        string SourceEntityKey { get; }
    }
}
