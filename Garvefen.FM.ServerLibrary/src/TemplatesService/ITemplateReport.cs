namespace Garvefen.FM.ServerLibrary.TemplatesService
{
    /// <summary>
    /// Отчет (или папка отчетов) в дереве системных отчетов.
    /// </summary>
    public interface ITemplateReport
    {
        /// <summary>
        /// Код шаблона: по нему клиент находит команду отчета.
        /// </summary>
        string Key { get; }

        string Caption { get; }

        /// <summary>
        /// Вид документа; Unknown у папки.
        /// </summary>
        TemplateDocumentTypes DocumentType { get; }
    }
}
