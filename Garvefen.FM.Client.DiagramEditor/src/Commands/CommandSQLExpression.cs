namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using Garvefen.FM.Client.DiagramEditor;
    using Garvefen.FM.Client.Design;
    using System.Collections.Generic;
    public class CommandSQLExpression : CommandWithPrm
    {
        DiagramEntity entity;
        public CommandSQLExpression(DiagramEntity entity)
        {
            this.entity = entity;
        }
        public override void Execute(object obj)
        {
            entity.DisplaySQLExpression((bool)obj);
        }
    }
    public class CommandSQLExpressionManager : CommandWithPrm, IUndoCommand
    {
        AbstractDiagram diagram;
        List<DiagramEntity> changed;
        public CommandSQLExpressionManager(AbstractDiagram diagram)
        {
            this.diagram = diagram;
        }
        /// <summary>
        /// obj must be a bool. Only rectangle shapes are switched. Each run registers a new entry
        /// holding the value and the shapes it switched; redo runs that entry on those shapes again.
        /// </summary>
        public override void Execute(object obj)
        {
            if (changed != null)
            {
                foreach (DiagramEntity entity in changed)
                    new CommandSQLExpression(entity).Execute(obj);
                return;
            }
            CommandSQLExpressionManager entry = new CommandSQLExpressionManager(diagram);
            entry.Parameter = (bool)obj;
            entry.changed = new List<DiagramEntity>();
            Parameter = (bool)obj;
            foreach (DiagramEntity entity in diagram.Site.SelectedEntities)
            {
                if (entity is DiagramRectangleEntity)
                {
                    entry.changed.Add(entity);
                    CommandWithPrm c = new CommandSQLExpression(entity);
                    c.Execute(Parameter);
                }
            }
            diagram.Site.UndoredoManager.Do(entry);
        }

        #region IUndoCommand Members

        /// <summary>
        /// Undo acts on the shapes changed by Execute and sets the flag opposite to Parameter
        /// for each rectangle shape.
        /// </summary>
        public void Undo()
        {
            foreach (DiagramEntity entity in changed)
            {
                if (entity is DiagramRectangleEntity)
                {
                    CommandWithPrm c = new CommandSQLExpression(entity);
                    c.Execute(!(bool)Parameter);
                }
            }
        }

        #endregion
    }  
}
