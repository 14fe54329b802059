using System.Data;

namespace Garvefen.FM.ServerLibrary.TemplatesService
{
    /// <summary>
    /// Репозиторий шаблонов: описания шаблонов и их документы (сжатые, см. DocumentsHelper).
    /// </summary>
    public interface ITemplatesRepository
    {
        /// <summary>
        /// Шаблоны одного типа, без документов: ID, ParentID, Type, Name, Code, Description,
        /// DocumentType, DocumentFileName, Flags, Editor.
        /// </summary>
        DataTable GetTemplatesInfo(TemplateTypes templateType);

        /// <summary>
        /// Документ шаблона (сжатый) или null.
        /// </summary>
        byte[] GetDocument(int templateID);

        /// <summary>
        /// Добавляет шаблон без документа; возвращает его ID.
        /// </summary>
        int AddTemplate(TemplateTypes templateType, TemplateDocumentTypes documentType, string name, string documentFileName);

        /// <summary>
        /// Записывает документ шаблона (сжатый) и снимает блокировку шаблона текущим пользователем.
        /// </summary>
        void SetDocument(byte[] document, int templateID);

        /// <summary>
        /// Блокирует шаблон для редактирования текущим пользователем. Шаблон, который
        /// редактирует другой пользователь, не блокируется и не записывается (исключение).
        /// </summary>
        void LockTemplate(int templateID);
    }
}
