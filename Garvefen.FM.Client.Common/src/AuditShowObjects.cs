namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Какие записи аудита показывать.
    /// </summary>
    public enum AuditShowObjects
    {
        /// <summary>Только аудит записи.</summary>
        AuditOnly,

        /// <summary>Все данные присоединенного представления.</summary>
        ShowAllAttachData,

        /// <summary>Данные таблицы.</summary>
        ShowAttachDataForTable,

        /// <summary>Данные записи.</summary>
        ShowAttachDataForRecord
    }
}
