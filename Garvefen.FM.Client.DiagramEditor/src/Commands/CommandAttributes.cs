/*
 * Undoable command that shows or hides attributes on a fixed set of entities. The constructor
 * copies the selection, Execute applies the requested visibility, and Undo applies the opposite,
 * both through Change.
 */
using System.Collections.Generic;

using Garvefen.FM.Client.Design;
using Garvefen.FM.Client.DiagramEditor.DiagramElements;

using Garvefen.FM.Client.DiagramEditor.Commands;


namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    public class CommandAttributes : Command, IUndoCommand
    {
        bool vis;

        List<DiagramEntity> entities = new List<DiagramEntity>();

        public CommandAttributes(List<DiagramEntity> selected, bool vis)
        {
            this.vis = vis;
            // Copying into a separate list means later edits to the caller's list do not change
            // which entities Undo reverts.
            foreach (DiagramEntity d in selected)
            {
                entities.Add(d);
            }
        }

        #region Command Members

        public override void Execute()
        {
            Change(vis);
        }

        #endregion

        #region IUndoCommand Members

        public void Undo()
        {
            Change(!vis);
        }

        #endregion

        /// <summary>
        /// IsSuppressAttribute is set to the inverse of vis, and the box is re-sized to fit;
        /// entities that are not UMLEntityBase are skipped.
        /// </summary>
        private void Change(bool vis)
        {
            foreach (DiagramEntity d in entities)
            {
                if (d is UMLEntityBase)
                {
                    ((UMLEntityBase)d).IsSuppressAttribute = !vis;
                    ((UMLEntityBase)d).AutoSizeRec();
                }
            }
        }
    }
}
