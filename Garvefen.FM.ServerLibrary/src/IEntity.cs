namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Сущность (класс) схемы.
    /// </summary>
    public interface IEntity : ICommonDBObject
    {
        /// <summary>Тип класса.</summary>
        ClassTypes ClassType { get; }

        /// <summary>Пакет, в котором лежит сущность.</summary>
        IPackage ParentPackage { get; }

        /// <summary>Атрибуты.</summary>
        IDataAttributeCollection Attributes { get; }

        /// <summary>Ассоциации, в которых сущность - ссылающаяся (RoleData).</summary>
        IEntityAssociationCollection Associations { get; }

        /// <summary>Ассоциации, в которых на сущность ссылаются (RoleBridge).</summary>
        IEntityAssociationCollection Associated { get; }

        /// <summary>Полное наименование "Семантика.Наименование".</summary>
        string FullCaption { get; }

        /// <summary>
        /// Следующее значение генератора ID таблицы.
        /// </summary>
        int GetGeneratorNextValue { get; }

        /// <summary>
        /// Данные других объектов, ссылающиеся на запись rowID: по строке на объект
        /// (ObjectKey, FullDBName, Caption, RecordsCount).
        /// </summary>
        System.Data.DataTable GetDependedData(int rowID);

        /// <summary>
        /// Доступ ко всем записям таблицы.
        /// </summary>
        IDataUpdater GetDataUpdater();

        /// <summary>
        /// Доступ к записям, отобранным условием (SQL без "where").
        /// </summary>
        IDataUpdater GetDataUpdater(string selectFilter);

        /// <summary>
        /// Доступ к записям, отобранным условием с параметрами "?" по порядку;
        /// maxRecordCountInSelect ограничивает число записей (null - без ограничения).
        /// </summary>
        IDataUpdater GetDataUpdater(string selectFilter, int? maxRecordCountInSelect, params System.Data.IDbDataParameter[] selectFilterParameters);

        /// <summary>
        /// Имя измерения куба, построенного по объекту.
        /// </summary>
        string OlapName { get; }

        /// <summary>
        /// Удаляет записи таблицы по условию whereClause ("where ..."; пусто - все записи),
        /// values подставляются на места "?" по порядку; inTransaction - в своей транзакции.
        /// Возвращает число удаленных записей.
        /// </summary>
        int DeleteData(string whereClause, bool inTransaction, params object[] values);
    }
}
