namespace Garvefen.FM.ServerLibrary.TemplatesService
{
    /// <summary>
    /// Тип шаблона: подкаталог репозитория шаблонов.
    /// </summary>
    public enum TemplateTypes
    {
        /// <summary>Шаблоны отчетов.</summary>
        Report = 1,

        /// <summary>Шаблоны офисных отчетов (Excel, Word).</summary>
        OfficeReport = 2,

        /// <summary>Справочные документы (например, схемы уплаты процентов).</summary>
        ttReference = 3,

        /// <summary>Файлы-шаблоны документов.</summary>
        TemplateFile = 4,

        /// <summary>Шаблоны WEB-документов.</summary>
        WebDocument = 5
    }
}
