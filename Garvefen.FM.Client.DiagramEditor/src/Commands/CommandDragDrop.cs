/*
 * Puts association lines back on the diagram when an entity returns to it. For each association in
 * which the entity is either end, a line is added only if the other end is already shown and the
 * association is not. Execute does nothing; the work is done through AssociationRestore.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Garvefen.FM.Client.DiagramEditor.Shapes.Factory;
    using Garvefen.FM.ServerLibrary;

    /// <summary>
    /// Возвращение сущности на диаграмму: вместе с ней - линии ее ассоциаций с сущностями,
    /// которые уже есть на диаграмме.
    /// </summary>
    public class CommandDragDrop : DiagramEditorCommand
    {
        public CommandDragDrop(AbstractDiagram diagram)
            : base(diagram)
        {
        }

        public override void Execute()
        {
        }

        public void AssociationRestore(ICommonDBObject entity, UMLEntityBase shape)
        {
            // The entity must be an IEntity, or the cast throws. Associations holds links where
            // the shape is the parent and RoleBridge is the other end; Associated holds links
            // where it is the child and RoleData is the other end.
            IEntity serverEntity = (IEntity)entity;
            foreach (IEntityAssociation association in serverEntity.Associations.Values)
                Restore(association, shape, Diagram.FindDiagramEntityByFullName(association.RoleBridge.Key));
            foreach (IEntityAssociation association in serverEntity.Associated.Values)
                Restore(association, Diagram.FindDiagramEntityByFullName(association.RoleData.Key), shape);
        }

        private void Restore(IEntityAssociation association, DiagramEntity parent, DiagramEntity child)
        {
            // Skips when either end has no shape or a line with this association's key is already
            // present, so repeated calls add no duplicates.
            if (parent == null || child == null || Diagram.FindDiagramEntityByFullName(association.Key) != null)
                return;
            // The new line starts as a straight segment between the two shapes' points and gets a
            // fresh id.
            UMLAssociation link = UMLAssociationFactory.Create(association.AssociationClassType, association.Key,
                Guid.NewGuid(), Diagram, parent, child, new List<Point> { parent.Coordinate(), child.Coordinate() });
            Diagram.Entities.Add(link);
            // A stereotype label, if the factory made one, is a separate diagram element and has
            // to be added as well.
            if (link.StereotypeEntity != null)
                Diagram.Entities.Add(link.StereotypeEntity);
        }
    }
}
