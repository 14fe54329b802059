/*
 * Defines the class diagram: it accepts only schema entities and packages, and adds commands to
 * the common diagram commands that create schema objects and associations. Each command gets this
 * diagram, and every menu path shares the "/ContextMenu/Создать/" prefix, so the items sit under
 * one submenu.
 */
using Garvefen.FM.Client.DiagramEditor.Commands;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.DiagramEditor.Diagrams
{
    /// <summary>
    /// Диаграмма классов: сущности, пакеты, ассоциации и комментарии пакета схемы.
    /// </summary>
    public class ClassDiagram : AbstractDiagram
    {
        public ClassDiagram(DiargamEditor site, IDocument document)
            : base(site, document)
        {
        }

        internal override bool IsAllowedEntity(object obj)
        {
            // The check is by type only: any object that implements IEntity or IPackage passes,
            // and anything else, including null, gives false.
            return obj is IEntity || obj is IPackage;
        }

        /// <summary>
        /// Кроме общих команд - создание объектов схемы в точке щелчка и ассоциаций от
        /// выделенной сущности.
        /// </summary>
        public override void InitializeCommands()
        {
            // The common commands are registered first, and the entries below go into the same
            // DiagramСommands collection.
            base.InitializeCommands();
            // The first seven entries differ only in the command class: each creates one kind of
            // schema object.
            DiagramСommands.Add("/ContextMenu/Создать/Классификатор данных", new CommandNewDataEntity(this));
            DiagramСommands.Add("/ContextMenu/Создать/Сопоставимый классификатор", new CommandNewBridgeEntity(this));
            DiagramСommands.Add("/ContextMenu/Создать/Фиксированный классификатор", new CommandNewFixedEntity(this));
            DiagramСommands.Add("/ContextMenu/Создать/Таблица фактов", new CommandNewFactEntity(this));
            DiagramСommands.Add("/ContextMenu/Создать/Таблица", new CommandNewTableEntity(this));
            DiagramСommands.Add("/ContextMenu/Создать/Табличный документ", new CommandNewDocumentEntity(this));
            DiagramСommands.Add("/ContextMenu/Создать/Пакет", new CommandNewPackageEntity(this));
            // This "-" entry has no command and sits between the object-creation items and the
            // association items.
            DiagramСommands.Add("/ContextMenu/Создать/-", null);
            DiagramСommands.Add("/ContextMenu/Создать/Ассоциация сопоставления", new CreateNewBridgeAssociation(this));
            DiagramСommands.Add("/ContextMenu/Создать/Ассоциация сопоставимых", new CreateNewBridge2BridgeAssociation(this));
            DiagramСommands.Add("/ContextMenu/Создать/Ассоциация мастер-деталь", new CreateNewMDAssociation(this));
        }
    }
}
