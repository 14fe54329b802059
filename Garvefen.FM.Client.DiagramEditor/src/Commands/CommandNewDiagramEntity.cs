/*
 * Places new shapes on a diagram. Each entity command asks Diagram.Site.NewEntityCommand for a
 * model entity of a fixed class type, converts Site.LastClickPoint by the zoom factor, and hands
 * both to the shared AddEntity. AddEntity builds a UMLEntityBase, adds it to Diagram.Entities and
 * marks the diagram changed; Refresh then updates the scheme editor and repaints. Comments and
 * packages take their own paths: CommandNewComment keeps its label and location between runs so it
 * can be undone and redone, and CommandNewPackageEntity adds a UMLPackage directly.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System;
    using System.Drawing;
    using Garvefen.FM.Client.Design;
    using Garvefen.FM.ServerLibrary;

    /// <summary>
    /// Base for the entity commands; its own Execute does nothing, so only the subclasses create
    /// shapes.
    /// </summary>
    public class CommandNewDiagramEntity : DiagramEditorCommand
    {
        public CommandNewDiagramEntity(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgNewEntity];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        /// <summary>
        /// Builds the shape from entity.Key with a fresh Guid, the given point and a colour chosen
        /// by GetColorByClassType. The shape is then added, sized to its content by AutoSizeRec,
        /// and the diagram is flagged as changed. Nothing is repainted here; the subclasses call
        /// Refresh afterwards for that.
        /// </summary>
        public UMLEntityBase AddEntity(IEntity entity, Point clientPoint)
        {
            UMLEntityBase e = new UMLEntityBase(entity.Key, Guid.NewGuid(), Diagram,
                clientPoint.X, clientPoint.Y, UMLEntityBase.GetColorByClassType(entity.ClassType));
            // When the entity's package differs from the package of the diagram's document, Export
            // gets a label naming the source package, e.g. an entity from package Sales gets
            // "(from_Sales)"; entities from the same package get no label.
            if ((Diagram.Document.ParentPackage as IPackage) != (e.CommonObject as IEntity).ParentPackage)
            {
                e.Export = String.Format("(from_{0})", (e.CommonObject as IEntity).ParentPackage.Name);
            }
            Diagram.Entities.Add(e);
            e.AutoSizeRec();
            Diagram.IsChanged = true;
            return e;
        }
        public override void Execute()
        {
        }
        /// <summary>
        /// Reloads the entity's package in the scheme editor, selects the entity there by key and
        /// repaints the site, so the new entity shows in both views after AddEntity.
        /// </summary>
        protected void Refresh(IEntity entity)
        {
            Diagram.Site.SchemeEditor.RefreshPackage(entity.ParentPackage.Key);
            Diagram.Site.SchemeEditor.SelectObject(entity.Key, false);
            Diagram.Site.Invalidate();
        }
    }
    public class CommandNewBridgeEntity : CommandNewDiagramEntity
    {
        public CommandNewBridgeEntity(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgClsBridge];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            // The same three steps recur in every entity subclass, differing only in class type
            // and icon: create the model entity, place it at the zoom-converted last click, then
            // refresh.
            IEntity ee = Diagram.Site.NewEntityCommand.Execute(ClassTypes.ctBridge);
            AddEntity(ee, ScaleTransform.TransformPoint(Diagram.Site.LastClickPoint, Diagram.Site.ZoomFactor));
            Refresh(ee);
        }
    }
    /// <summary>
    /// Adds a free-text label and is registered for undo by CreateNewCommentCommand; label and
    /// location persist between Execute and Undo so the pair can run repeatedly.
    /// </summary>
    public class CommandNewComment : DiagramEditorCommand, IUndoCommand
    {
        UMLLabel label;
        Point location;
        public CommandNewComment(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgNewComment];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        /// <summary>
        /// Set before Execute to the point where the label goes, as taken from Site.LastClickPoint;
        /// Execute converts it with the zoom factor.
        /// </summary>
        public Point Location
        {
            set
            {
                location = value;
            }
            get
            {
                return location;
            }
        }
        public override void Execute()
        {
            Point p = ScaleTransform.TransformPoint(location, Diagram.Site.ZoomFactor);
            // Every run makes a new UMLLabel with a new Guid, so a redo adds a fresh object rather
            // than the one Undo removed.
            label = new UMLLabel(Guid.NewGuid(), Diagram, p.X, p.Y);
            Diagram.Entities.Add(label);
            Diagram.IsChanged = true;
        }
        #region IUndoCommand Members
        public void Undo()
        {
            // Acts only while the label is on the diagram; an Undo before Execute, or a second
            // Undo in a row, does nothing.
            if (label != null && Diagram.Entities.Contains(label))
            {
                // The place is kept in screen units again, as Execute expects on redo.
                location = ScaleTransform.SimpleTransformPoint(label.Location, Diagram.Site.ZoomFactor);
                Diagram.Entities.Remove(label);
                Diagram.Site.Invalidate();
            }
        }
        #endregion
    }
    public class CommandNewDataEntity : CommandNewDiagramEntity
    {
        public CommandNewDataEntity(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgClsData];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            IEntity ee = Diagram.Site.NewEntityCommand.Execute(ClassTypes.ctData);
            AddEntity(ee, ScaleTransform.TransformPoint(Diagram.Site.LastClickPoint, Diagram.Site.ZoomFactor));
            Refresh(ee);
        }
    }
    public class CommandNewDocumentEntity : CommandNewDiagramEntity
    {
        public CommandNewDocumentEntity(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgNewtable];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            IEntity ee = Diagram.Site.NewEntityCommand.Execute(ClassTypes.ctDocument);
            AddEntity(ee, ScaleTransform.TransformPoint(Diagram.Site.LastClickPoint, Diagram.Site.ZoomFactor));
            Refresh(ee);
        }
    }
    public class CommandNewFactEntity : CommandNewDiagramEntity
    {
        public CommandNewFactEntity(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgClsFact];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            IEntity ee = Diagram.Site.NewEntityCommand.Execute(ClassTypes.ctFact);
            AddEntity(ee, ScaleTransform.TransformPoint(Diagram.Site.LastClickPoint, Diagram.Site.ZoomFactor));
            Refresh(ee);
        }
    }
    public class CommandNewFixedEntity : CommandNewDiagramEntity
    {
        public CommandNewFixedEntity(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgClsFix];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            IEntity ee = Diagram.Site.NewEntityCommand.Execute(ClassTypes.ctFixed);
            AddEntity(ee, ScaleTransform.TransformPoint(Diagram.Site.LastClickPoint, Diagram.Site.ZoomFactor));
            Refresh(ee);
        }
    }
    /// <summary>
    /// Derives from DiagramEditorCommand rather than CommandNewDiagramEntity, so the new UMLPackage
    /// skips AddEntity: it gets no Export label and no AutoSizeRec, but this command repaints the
    /// site itself.
    /// </summary>
    public class CommandNewPackageEntity : DiagramEditorCommand
    {
        public CommandNewPackageEntity(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgNewPackage];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            IPackage p = Diagram.Site.NewPackageCommand.Execute();
            // The click point is converted twice, once for X and once for Y, with the same zoom
            // factor; the package shape is always pink.
            Diagram.Entities.Add(new UMLPackage(p.Key, Guid.NewGuid(), Diagram, 
                ScaleTransform.TransformPoint(Diagram.Site.LastClickPoint, Diagram.Site.ZoomFactor).X,
                ScaleTransform.TransformPoint(Diagram.Site.LastClickPoint, Diagram.Site.ZoomFactor).Y,
                Color.Pink));
            Diagram.IsChanged = true;
            Diagram.Site.Invalidate();
        }
    }
    public class CommandNewTableEntity : CommandNewDiagramEntity
    {
        public CommandNewTableEntity(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgNewtable];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            IEntity ee = Diagram.Site.NewEntityCommand.Execute(ClassTypes.ctTable);
            AddEntity(ee, ScaleTransform.TransformPoint(Diagram.Site.LastClickPoint, Diagram.Site.ZoomFactor));
            Refresh(ee);
        }
    }
}
