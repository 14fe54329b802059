/*
 * Changes the shadow colour and the shadow visibility of selected shapes, with undo support.
 * CommandShadowManager asks for a colour and, for each selected shape, runs and registers a
 * CommandShadowChange that remembers the old and the new colour. CommandShadowVisibleManager runs
 * CommandShadowVisibleChange on each selected rectangle shape and registers a separate entry
 * object listing those shapes, which undo and redo replay.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Collections.Generic;
    using System.Drawing;
    using Garvefen.FM.Client.Design;

    /// <summary>
    /// Holds one shape with its colours before and after, so Execute and Undo can each be repeated,
    /// and undo restores the exact earlier colour.
    /// </summary>
    public class CommandShadowChange : DiagramEditorCommand, IUndoCommand
    {
        readonly DiagramEntity entity;
        readonly Color colorBefore;
        readonly Color colorAfter;

        public CommandShadowChange(AbstractDiagram diagram, DiagramEntity entity, Color color_before, Color color_after)
            : base(diagram)
        {
            this.entity = entity;
            this.colorAfter = color_after;
            this.colorBefore = color_before;
        }
        public override void Execute()
        {
            Change(colorAfter);
        }
        
        #region IUndoCommand Members

        public void Undo()
        {
            Change(colorBefore);
        }

        #endregion

        private void Change(Color color)
        {
            // Nothing is marked changed or repainted when the colour already matches, e.g. when
            // undoing back to the colour the shape already has.
            if (entity.ShadowColor != color)
            {
                entity.ShadowColor = color;
                Diagram.IsChanged = true;
                Diagram.Site.Invalidate();
            }
        }
    }
    public class CommandShadowManager : DiagramEditorCommand
    {
        public CommandShadowManager(AbstractDiagram diagram)
            : base(diagram)
        {

            Image = Diagram.Site.ImageList[Images.imgShadow];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }

        public override void Execute()
        {
            // With no selection, the colour dialog is not shown; an empty colour from the dialog
            // also ends the command without changes.
            if (Diagram.Site.SelectedEntities.Count == 0)
                return;

            Color color = Diagram.Site.CmdHelper.ColorDialog();

            if (color.IsEmpty)
                return;

            Command c;
            // Each shape gets its own undo entry holding its own former colour, so shapes that had
            // different colours are restored individually.
            foreach (DiagramEntity entity in Diagram.Site.SelectedEntities)
            {
                c = new CommandShadowChange(Diagram, entity, entity.ShadowColor, color);
                c.Execute();
                Diagram.Site.UndoredoManager.Do(c);
            }
        }
    }
    public class CommandShadowVisibleChange : CommandWithPrm
    {
        private DiagramEntity entity;
        public CommandShadowVisibleChange(DiagramEntity entity)
        {
            this.entity = entity;
        }
        /// <summary>
        /// Relies on the entity being a DiagramRectangleEntity; the manager passes only such
        /// shapes.
        /// </summary>
        public override void Execute(object obj)
        {
            (entity as DiagramRectangleEntity).IsShadow = (bool)obj;            
        }      
    } 
    public class CommandShadowVisibleManager : CommandWithPrm, IUndoCommand
    {
        private AbstractDiagram diagram;
        private List<DiagramEntity> changed;
        public CommandShadowVisibleManager(AbstractDiagram diagram)
        {
            this.diagram = diagram;
        }
        /// <summary>
        /// obj must be a bool. Only rectangle shapes are changed. Each run registers its own
        /// instance as the undo entry, holding the value and the shapes it changed; redo runs
        /// that entry again on those shapes without registering it anew.
        /// </summary>
        public override void Execute(object obj)
        {
            // A non-null changed list marks an entry object created by an earlier run: obj is
            // applied to its stored shapes and nothing is registered.
            if (changed != null)
            {
                foreach (DiagramEntity entity in changed)
                    new CommandShadowVisibleChange(entity).Execute(obj);
                return;
            }
            // The undo manager receives this new entry object, not the command itself; both record
            // obj as Parameter, so Undo on the entry inverts it.
            CommandShadowVisibleManager entry = new CommandShadowVisibleManager(diagram);
            entry.Parameter = obj;
            entry.changed = new List<DiagramEntity>();
            Parameter = obj;
            foreach (DiagramEntity entity in diagram.Site.SelectedEntities)
            {
                if (entity is DiagramRectangleEntity)
                {
                    CommandWithPrm c = new CommandShadowVisibleChange(entity);
                    c.Execute(Parameter);
                    entry.changed.Add(entity);
                }
            }
            diagram.Site.UndoredoManager.Do(entry);
        }

        #region IUndoCommand Members

        /// <summary>
        /// Undo applies the inverse flag to the shapes that were changed when the command ran.
        /// Shapes are set to !Parameter and not to their earlier
        /// state.
        /// </summary>
        public void Undo()
        {
            foreach (DiagramEntity entity in changed)
            {
                if (entity is DiagramRectangleEntity)
                {
                    CommandWithPrm c = new CommandShadowVisibleChange(entity);
                    c.Execute(!(bool)Parameter);
                }
            }
        }

        #endregion
    } 
}
