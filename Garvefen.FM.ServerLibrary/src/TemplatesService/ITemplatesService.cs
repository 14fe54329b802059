namespace Garvefen.FM.ServerLibrary.TemplatesService
{
    /// <summary>
    /// Служба шаблонов сервера.
    /// </summary>
    public interface ITemplatesService
    {
        /// <summary>
        /// Репозиторий шаблонов и их документов.
        /// </summary>
        ITemplatesRepository Repository { get; }
    }
}
