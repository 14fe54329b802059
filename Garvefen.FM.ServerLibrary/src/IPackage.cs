using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Пакет метаданных схемы.
    /// </summary>
    public interface IPackage : ICommonDBObject
    {
        /// <summary>
        /// Имя пакета.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Сущность по ключу или по полному имени; ищется в пакете и во вложенных пакетах.
        /// null, если не найдена.
        /// </summary>
        IEntity FindEntityByName(string name);

        /// <summary>
        /// Ассоциация по ключу.
        /// </summary>
        IEntityAssociation FindAssociationByName(string name);

        /// <summary>
        /// Создает в пакете новую сущность заданного типа.
        /// </summary>
        IEntity CreateEntity(ClassTypes classType);

        /// <summary>
        /// Создает вложенный пакет.
        /// </summary>
        IPackage CreatePackage();

        /// <summary>
        /// Создает в пакете ассоциацию сущности данных roleData со справочником roleBridge.
        /// </summary>
        IEntityAssociation CreateAssociation(IEntity roleData, IEntity roleBridge, AssociationClassTypes associationClassType);

        /// <summary>
        /// Удаляет из пакета объект схемы с этим ключом (у сущности - и ее ассоциации).
        /// </summary>
        void DeleteObject(string key);

        /// <summary>
        /// Создает в пакете пустой документ-диаграмму.
        /// </summary>
        IDocument CreateDocument(string name, string description);

        /// <summary>
        /// Данные объектов схемы, ссылающиеся на источник: по строке на объект
        /// (ObjectKey, FullDBName, Caption, RecordsCount).
        /// </summary>
        DataTable GetSourcesDependedData(int sourceID);
    }
}
