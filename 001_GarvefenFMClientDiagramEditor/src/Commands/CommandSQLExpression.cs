namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using Garvefen.FM.Client.DiagramEditor;
    using Garvefen.FM.Client.Design;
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
        public CommandSQLExpressionManager(AbstractDiagram diagram)
        {
            this.diagram = diagram;
        }
        /// <summary>
        /// obj must be a bool. Only rectangle shapes are switched, and this instance is registered
        /// as one undo entry.
        /// </summary>
        public override void Execute(object obj)
        {
            Parameter = (bool)obj;
            foreach (DiagramEntity entity in diagram.Site.SelectedEntities)
            {
                if (entity is DiagramRectangleEntity)
                {
                    CommandWithPrm c = new CommandSQLExpression(entity);
                    c.Execute(Parameter);
                }
            }
            diagram.Site.UndoredoManager.Do(this);
        }

        #region IUndoCommand Members

        /// <summary>
        /// Undo acts on the selection as it is at undo time and sets the flag opposite to Parameter
        /// for each rectangle shape.
        /// </summary>
        public void Undo()
        {
            foreach (DiagramEntity entity in diagram.Site.SelectedEntities)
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
