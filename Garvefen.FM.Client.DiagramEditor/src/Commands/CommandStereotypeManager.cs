/*
 * Shows or hides stereotypes on the selected shapes with undo: the manager, fixed to show or hide
 * when constructed, builds a CommandStereotype over the current selection, runs it and registers
 * it with the undo manager.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Collections.Generic;
    using System.Drawing;
    using Garvefen.FM.Client.Design;
    public class CommandStereotypeManager : DiagramEditorCommand
    {
        private bool vis;
        public CommandStereotypeManager(AbstractDiagram diagram, bool vis)
            : base(diagram)
        {
            this.vis = vis;
            Image = vis ? Diagram.Site.ImageList[Images.imgShow] : Diagram.Site.ImageList[Images.imgHide];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
            
        }
        public override void Execute()
        {
            Command c = new CommandStereotype(Diagram.Site.SelectedEntities, vis);
            c.Execute();
            Diagram.Site.UndoredoManager.Do(c);
        }
    }
     
      public class CommandStereotype : Command, IUndoCommand
    {
        private bool vis;
        List<DiagramEntity> entities = new List<DiagramEntity>();
        /// <summary>
        /// Copies the selection so a later change of selection does not alter which shapes Execute
        /// and Undo act on.
        /// </summary>
        public CommandStereotype(List<DiagramEntity> selected, bool vis)
        {
            this.vis = vis;
            foreach (DiagramEntity entity in selected)
            {
                entities.Add(entity);
            }
        }
        public override void Execute()
        {
            foreach (DiagramEntity entity in entities)
            {
                entity.DisplayStereotype(vis);
            }
        }
        #region IUndoCommand Members

        /// <summary>
        /// Applies the opposite of vis to every stored shape rather than each shape's earlier
        /// setting.
        /// </summary>
        public void Undo()
        {
            foreach (DiagramEntity entity in entities)
            {
                entity.DisplayStereotype(!vis);
            }
        }
        #endregion
    }
}
