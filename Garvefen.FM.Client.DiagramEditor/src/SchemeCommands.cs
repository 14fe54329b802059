/*
 * Three small classes create schema objects for the diagram editor: an entity, an association and
 * a nested package. Each keeps the editor it was given and returns the object it creates. Each
 * Execute reads site.Diagram.Document.ParentPackage at call time, so the object goes into the
 * package of whichever document the diagram holds then.
 */
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Создание сущности схемы в пакете документа диаграммы.
    /// </summary>
    public class NewEntityCommand
    {
        private readonly DiargamEditor site;

        public NewEntityCommand(DiargamEditor site)
        {
            this.site = site;
        }

        /// <summary>
        /// classType is passed unchanged to CreateEntity and chooses the kind of entity created.
        /// </summary>
        public IEntity Execute(ClassTypes classType)
        {
            return site.Diagram.Document.ParentPackage.CreateEntity(classType);
        }
    }

    /// <summary>
    /// Создание ассоциации схемы в пакете документа диаграммы.
    /// </summary>
    public class NewAssociationCommand
    {
        private readonly DiargamEditor site;

        public NewAssociationCommand(DiargamEditor site)
        {
            this.site = site;
        }

        /// <summary>
        /// The two roles are passed to CreateAssociation in this order, data first and bridge
        /// second.
        /// </summary>
        public IEntityAssociation Execute(IEntity roleData, IEntity roleBridge, AssociationClassTypes associationClassType)
        {
            return site.Diagram.Document.ParentPackage.CreateAssociation(roleData, roleBridge, associationClassType);
        }
    }

    /// <summary>
    /// Создание пакета, вложенного в пакет документа диаграммы.
    /// </summary>
    public class NewPackageCommand
    {
        private readonly DiargamEditor site;

        public NewPackageCommand(DiargamEditor site)
        {
            this.site = site;
        }

        /// <summary>
        /// Takes no arguments and returns the new package nested in the document's package.
        /// </summary>
        public IPackage Execute()
        {
            return site.Diagram.Document.ParentPackage.CreatePackage();
        }
    }
}
