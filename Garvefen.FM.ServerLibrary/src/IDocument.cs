namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Документ пакета (диаграмма); его содержимое - XML в Configuration.
    /// </summary>
    public interface IDocument : ICommonDBObject
    {
        /// <summary>Наименование.</summary>
        string Name { get; }

        /// <summary>Описание.</summary>
        string Description { get; }

        /// <summary>Содержимое документа; присваивание сохраняет его в схеме.</summary>
        string Configuration { get; set; }

        /// <summary>Пакет, в котором лежит документ.</summary>
        IPackage ParentPackage { get; }
    }
}
