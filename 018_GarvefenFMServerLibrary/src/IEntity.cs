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

        /// <summary>Полное наименование "Семантика.Наименование".</summary>
        string FullCaption { get; }
    }
}
