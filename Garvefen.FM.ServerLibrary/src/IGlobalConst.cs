namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Глобальная константа. Изменения свойств записываются на сервер в ApplyChanges коллекции.
    /// </summary>
    public interface IGlobalConst
    {
        int ID { get; }

        /// <summary>Идентификатор (ключ в коллекции).</summary>
        string Name { get; set; }

        /// <summary>Наименование.</summary>
        string Caption { get; set; }

        string Description { get; set; }

        object Value { get; set; }

        DataAttributeTypes ConstValueType { get; set; }

        GlobalConstCategories ConstCactegory { get; set; }

        GlobalConstsTypes ConstType { get; set; }
    }
}
