namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Garvefen.FM.Client.DiagramEditor.Shapes.Factory;
    using Garvefen.FM.ServerLibrary;

    /// <summary>
    /// Создание ассоциации от выделенной сущности: команда ждет щелчка по второй сущности,
    /// создает ассоциацию в схеме и ее линию на диаграмме.
    /// </summary>
    public abstract class CommandNewAssosiationBase : DiagramEditorCommand
    {
        protected CommandNewAssosiationBase(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgNewAssociation];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }

        /// <summary>Создает ассоциацию схемы от выделенной сущности к en.</summary>
        protected abstract IEntityAssociation Create(DiagramEntity en);

        /// <summary>Начинает выбор второй сущности (нужна выделенная сущность).</summary>
        public override void Execute()
        {
            if (Diagram.Site.SelectedShape is UMLEntityBase)
                Diagram.Site.PendingAssociation = this;
        }

        /// <summary>Создает ассоциацию к target и добавляет ее линию (с надписью) на диаграмму.</summary>
        public UMLAssociation Connect(DiagramEntity target)
        {
            DiagramEntity source = Diagram.Site.SelectedShape;
            IEntityAssociation association = Create(target);
            UMLAssociation link = UMLAssociationFactory.Create(association.AssociationClassType, association.Key,
                Guid.NewGuid(), Diagram, source, target, new List<Point> { source.Coordinate(), target.Coordinate() });
            Diagram.Entities.Add(link);
            if (link.StereotypeEntity != null)
                Diagram.Entities.Add(link.StereotypeEntity);
            Diagram.IsChanged = true;
            Diagram.Site.Invalidate();
            return link;
        }
    }
}
