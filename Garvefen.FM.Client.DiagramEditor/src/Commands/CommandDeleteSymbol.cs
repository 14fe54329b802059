namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Collections.Generic;
    using System.Drawing;
    using Garvefen.FM.Client.Design;

    /// <summary>
    /// Удаление выделенных элементов с диаграммы (объекты схемы остаются); отменяется.
    /// </summary>
    public class CommandDeleteSymbol : DiagramEditorCommand, IUndoCommand
    {
        /// <summary>Удаленные элементы; null у команды меню, которая их еще не выбрала.</summary>
        private readonly List<DiagramEntity> removed;

        public CommandDeleteSymbol(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgDelete];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }

        private CommandDeleteSymbol(AbstractDiagram diagram, List<DiagramEntity> removed)
            : base(diagram)
        {
            this.removed = removed;
        }

        /// <summary>Удаляет выделенные элементы; у запомненной команды (повтор) - те же, что раньше.</summary>
        public override void Execute()
        {
            if (removed != null)
            {
                foreach (DiagramEntity entity in removed)
                    entity.RemoveEntity();
                return;
            }
            Command command = new CommandDeleteSymbol(Diagram, new List<DiagramEntity>(Diagram.Site.SelectedEntities));
            command.Execute();
            Diagram.Site.SelectedEntities.Clear();
            Diagram.Site.UndoredoManager.Do(command);
        }

        public void Undo()
        {
            foreach (DiagramEntity entity in removed)
                entity.RestoreEntity();
        }
    }
}
