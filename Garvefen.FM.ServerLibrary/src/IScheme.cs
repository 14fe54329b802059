using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Схема сервера: точка доступа клиента ко всем службам сервера.
    /// </summary>
    public interface IScheme
    {
        /// <summary>
        /// Хранилище данных схемы.
        /// </summary>
        ISchemeDWH SchemeDWH { get; }

        /// <summary>
        /// Корневой пакет метаданных схемы.
        /// </summary>
        IPackage RootPackage { get; }

        /// <summary>
        /// Классификаторы схемы по ключу объекта.
        /// </summary>
        IClassifierCollection Classifiers { get; }

        /// <summary>
        /// Менеджер источников данных.
        /// </summary>
        IDataSourceManager DataSourceManager { get; }

        /// <summary>
        /// Менеджер пользователей и прав.
        /// </summary>
        IUsersManager UsersManager { get; }

        /// <summary>
        /// Службы модуля "Источники финансирования".
        /// </summary>
        FinSourcePlanning.IFinSourcePlanningFace FinSourcePlanningFace { get; }

        /// <summary>
        /// Объект схемы (пакет, сущность, ассоциация, документ) по ключу; null, если его нет.
        /// </summary>
        ICommonObject GetObjectByKey(string key);

        /// <summary>
        /// Служба шаблонов (репозиторий шаблонов и документов).
        /// </summary>
        ITemplatesService TemplatesService { get; }

        /// <summary>
        /// Нормативы распределения доходов по уровням бюджетов.
        /// </summary>
        IDisintRules DisintRules { get; }

        /// <summary>
        /// Менеджер глобальных констант.
        /// </summary>
        IGlobalConstsManager GlobalConstsManager { get; }

        /// <summary>
        /// Доступ к данным аудита; вызывающий освобождает его.
        /// </summary>
        IDataOperations GetAudit();

        /// <summary>
        /// Сообщения пользователя текущего подключения.
        /// </summary>
        IMessageFactory MessageFactory { get; }

        /// <summary>
        /// Служба дерева отчетов.
        /// </summary>
        IReportsTreeService ReportsTreeService { get; }

        /// <summary>
        /// Переводит базу на новый год: источники данных текущего года получают
        /// двойников следующего года.
        /// </summary>
        /// <param name="currentYear">Текущий год</param>
        void TransferDBToNewYear(int currentYear);

        /// <summary>
        /// Протокол, который пишет и читает модуль moduleName (имя файла модуля клиента);
        /// освобождается вызывающим. Для "Workplace.exe" - протокол действий пользователей
        /// (IUsersOperationProtocol).
        /// </summary>
        IBaseProtocol GetProtocol(string moduleName);

        /// <summary>
        /// Менеджер закачек данных.
        /// </summary>
        IDataPumpManager DataPumpManager { get; }

        /// <summary>
        /// Сетевой каталог архива протоколов.
        /// </summary>
        string ArchiveDirectory { get; }
    }
}
