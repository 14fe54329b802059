namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Менеджер глобальных констант схемы.
    /// </summary>
    public interface IGlobalConstsManager
    {
        /// <summary>
        /// Коллекция глобальных констант.
        /// </summary>
        IGlobalConstsCollection Consts { get; }
    }
}
