/*
 * Protocol classes of the functional modules, with several enum names sharing one number per
 * protocol, each tagged with the Description text shown for it. Because names of one value are
 * equal, casts from a stored number, Enum.Parse of any alias and == comparisons all treat the
 * aliases as one member. Every alias of a value carries the same Description, so the text does not
 * depend on which name is picked.
 */
using System.ComponentModel;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Протоколы функциональных модулей; значение - класс протокола (ClassOfProtocol).
    /// У протокола несколько имен: ключ пункта панели "Протоколы" (*Module), имена протоколов и
    /// имена вкладок протоколов закачки. Ключ пункта стоит в группе на том месте, которое
    /// ToString (двоичный поиск по значениям) выбирает среди равных значений: ключ объекта
    /// просмотра протокола равен ключу его пункта.
    /// </summary>
    public enum ModulesTypes
    {
        /// <summary>
        /// No member has value 0, so default(ModulesTypes) has no name and its ToString gives "0";
        /// numbering starts at 1.
        /// </summary>
        [Description("Действия пользователей")]
        UsersOperationsModule = 1,

        /// <summary>
        /// DataPump, DataImport, PumpData and DataPumpModule are all the value 2: a switch can use
        /// only one of them as a case label, because the others would be duplicate labels, and
        /// Enum.GetNames lists all four names while Enum.GetValues returns 2 four times.
        /// </summary>
        [Description("Закачка данных")]
        DataPump = 2,
        [Description("Закачка данных")]
        DataImport = 2,
        [Description("Закачка данных")]
        PumpData = 2,
        [Description("Закачка данных")]
        DataPumpModule = 2,

        [Description("Обработка данных")]
        DataProcessing = 3,
        [Description("Обработка данных")]
        ProcessDataModule = 3,
        [Description("Обработка данных")]
        ProcessDataMatches = 3,

        [Description("Сопоставление классификаторов")]
        Matching = 4,
        [Description("Сопоставление классификаторов")]
        BridgeOperationsModule = 4,
        [Description("Сопоставление классификаторов")]
        AssociateData = 4,

        [Description("Расчет многомерной базы")]
        MdProcessing = 5,
        [Description("Расчет многомерной базы")]
        MDProcessing = 5,
        [Description("Расчет многомерной базы")]
        ProcessCube = 5,
        [Description("Расчет многомерной базы")]
        MDProcessingModule = 5,

        [Description("Сверка данных")]
        Verification = 6,
        [Description("Сверка данных")]
        ReviseDataModule = 6,
        [Description("Сверка данных")]
        DataProperty = 6,

        [Description("Удаление данных")]
        DataCleanUp = 7,
        [Description("Удаление данных")]
        DeleteDataModule = 7,
        [Description("Удаление данных")]
        DeleteData = 7,

        [Description("Системные сообщения")]
        SystemEventsModule = 8,
        [Description("Системные сообщения")]
        SchemeUpdate = 8,

        [Description("Предпросмотр данных")]
        PreviewData = 9,
        [Description("Предпросмотр данных")]
        PreviewDataModule = 9,
        [Description("Предпросмотр данных")]
        DataSourceLoadPreview = 9,

        [Description("Классификаторы и таблицы")]
        ClassifiersModule = 10,
        [Description("Классификаторы и таблицы")]
        ClassifierLoader = 10,
        [Description("Классификаторы и таблицы")]
        Classifiers = 10,

        [Description("Аудит")]
        AuditModule = 11,
        [Description("Аудит")]
        Audit = 11,

        [Description("Обновление схемы")]
        UpdateModule = 12,
        [Description("Обновление схемы")]
        SchemeOlapUpdate = 12,

        [Description("Источники данных")]
        DataSource = 13,
        [Description("Источники данных")]
        DataSourceModule = 13,

        [Description("Перевод базы на новый год")]
        TransferDBToNewYearModule = 14,
        [Description("Перевод базы на новый год")]
        CubesMonitor = 14,

        [Description("Обмен сообщениями")]
        MessagesExchangeModule = 15,
        [Description("Обмен сообщениями")]
        ClassifierDeleting = 15,

        /// <summary>
        /// A new alias must reuse its protocol's number and Description; inserting or reordering
        /// names within a group can change which name ToString returns.
        /// </summary>
        [Description("Проверка целостности схемы")]
        SchemeIntegrityChecker = 16
    }
}
