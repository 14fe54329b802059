namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Типы классов (сущностей) схемы. Команды создания называют тип по назначению
    /// (ctData, ctBridge, ctDocument), отображение - по виду (ctDataClassifier,
    /// ctCompatibility, ctDocumentTable): это одни и те же значения.
    /// </summary>
    public enum ClassTypes
    {
        /// <summary>Классификатор данных.</summary>
        ctDataClassifier = 0,
        ctData = ctDataClassifier,
        /// <summary>Сопоставимый классификатор.</summary>
        ctCompatibility = 1,
        ctBridge = ctCompatibility,
        /// <summary>Фиксированный классификатор.</summary>
        ctFixed = 2,
        /// <summary>Таблица фактов.</summary>
        ctFact = 3,
        /// <summary>Таблица.</summary>
        ctTable = 4,
        /// <summary>Табличный документ.</summary>
        ctDocumentTable = 5,
        ctDocument = ctDocumentTable,
        /// <summary>Классификатор, по которому строится измерение куба (новые записи без генератора на MS SQL).</summary>
        clsOLAPClassifier = 6,
        /// <summary>Сопоставимый классификатор.</summary>
        clsBridgedClassifier = ctCompatibility,
        /// <summary>Классификатор данных.</summary>
        clsDataClassifier = ctDataClassifier,
        /// <summary>Фиксированный классификатор.</summary>
        clsFixedClassifier = ctFixed,
        /// <summary>Таблица фактов.</summary>
        clsFactTable = ctFact,
        /// <summary>Системная таблица.</summary>
        clsLastSys = 7,
        /// <summary>Комплект классификаторов модуля.</summary>
        clsComplect = 8,
        /// <summary>Справочник (вид представления классификатора).</summary>
        cltReference = 9
    }
}
