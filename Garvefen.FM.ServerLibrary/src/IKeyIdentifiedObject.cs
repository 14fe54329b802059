namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Объект, известный по ключу.
    /// </summary>
    public interface IKeyIdentifiedObject
    {
        /// <summary>
        /// Ключ объекта.
        /// </summary>
        string ObjectKey { get; }
    }
}
