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
    }
}
