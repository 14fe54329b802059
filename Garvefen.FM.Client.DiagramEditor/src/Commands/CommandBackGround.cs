/*
 * Undoable z-order changes for a single diagram entity, expressed as its index in
 * Diagram.Entities. CommandPosition records the entity's index at construction. Execute removes
 * the entity, lets a subclass reinsert it via Transfer, marks the diagram changed and redraws.
 * Undo removes it again and reinserts it at the recorded index.
 */
using System;

using System.Collections.Generic;

using Garvefen.FM.Client.Design;
using Garvefen.FM.Client.DiagramEditor.DiagramElements;

namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    /// <summary>
    /// Abstract class for undo-command of adjusting z-order of entity
    /// </summary>
    public abstract class CommandPosition : Command, IUndoCommand
    {
        #region Fields

        /// <summary>
        /// Entity-parameter of command
        /// </summary>
        DiagramEntity entity;

        /// <summary>
        /// Possition of the entity
        /// </summary>
        int position;
        #endregion

        #region Constructor

        public CommandPosition(DiagramEntity entity)
        {
            this.entity = entity;
            // The index is captured when the command is constructed, so the command must be
            // created before the entity is moved.
            position = ProcessPosition();
        }


        #endregion


        #region Properties
        protected DiagramEntity Entity
        {
            get
            {
                return entity;
            }
            set
            {
                entity = value;
            }
        }

        protected int Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }


        #endregion

        #region Command Members

        public override void Execute()
        {
            entity.Diagram.Entities.Remove(entity);
            Transfer();
            entity.Diagram.IsChanged = true;
            entity.Diagram.Site.Invalidate();
        }

        #endregion

 
        abstract protected void Transfer();

        #region IUndoCommand Members

        public void Undo()
        {
            // Removing first stops the entity from appearing twice. For example, an entity
            // recorded at index 3 and moved to 0 by Execute is taken out of 0 and put back at 3,
            // which restores the original order.
            entity.Diagram.Entities.Remove(entity);
            entity.Diagram.Entities.Insert(position, entity);
            entity.Diagram.IsChanged = true;
            entity.Diagram.Site.Invalidate();
        }

        #endregion

        private int ProcessPosition()
        {
            return entity.Diagram.Entities.IndexOf(entity);
        }
    }

    public class CommandBackGround : CommandPosition, IUndoCommand
    {
        public CommandBackGround(DiagramEntity entity)
            : base(entity)
        {
        }

        protected override void Transfer()
        {
            // Execute has already removed the entity, so inserting at 0 places it first and shifts
            // every other entity up by one.
            Entity.Diagram.Entities.Insert(0, Entity);
        }
    }
}
