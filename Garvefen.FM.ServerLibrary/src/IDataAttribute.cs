namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Атрибут сущности.
    /// </summary>
    public interface IDataAttribute
    {
        /// <summary>Русское наименование.</summary>
        string Caption { get; }

        /// <summary>
        /// Имя атрибута (колонки таблицы).
        /// </summary>
        string Name { get; }

        /// <summary>Вид атрибута.</summary>
        DataAttributeKindTypes Kind { get; }

        /// <summary>Определение столбца в SQL.</summary>
        string SQLDefinition { get; }

        /// <summary>Тип значения.</summary>
        DataAttributeTypes Type { get; }

        /// <summary>Размер (число знаков).</summary>
        int Size { get; }

        /// <summary>Число знаков дробной части.</summary>
        int Scale { get; }

        /// <summary>Показывается пользователю.</summary>
        bool Visible { get; }

        /// <summary>Только для чтения.</summary>
        bool IsReadOnly { get; }

        /// <summary>Порядковый номер среди атрибутов сущности.</summary>
        int Position { get; }

        /// <summary>Имя сущности, на которую ссылается атрибут-ссылка; пусто у прочих.</summary>
        string LookupObjectName { get; }
    }
}
