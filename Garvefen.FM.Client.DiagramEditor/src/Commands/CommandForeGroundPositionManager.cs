/*
 * Brings one diagram element to the front in an undoable way. The manager builds a
 * CommandForeGround, runs it and records it with the undo manager; CommandForeGround only supplies
 * the Transfer step of CommandPosition, which appends the element to the diagram's entity list.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;
    using Garvefen.FM.Client.Design;

    /// <summary>
    /// Перенос элемента на передний план; отменяется.
    /// </summary>
    public class CommandForeGroundPositionManager : Command
    {
        private readonly DiagramEntity entity;

        public CommandForeGroundPositionManager(DiagramEntity entity)
        {
            Image = entity.Diagram.Site.ImageList[Images.imgForeGround];
            Image.MakeTransparent(Color.FromArgb(BaseCommand.transparentColor));
            this.entity = entity;
        }

        public override void Execute()
        {
            // A new command is made on every call so each undo step holds its own instance; it is
            // executed first and then recorded with Do.
            Command c = new CommandForeGround(entity);
            c.Execute();
            entity.Diagram.Site.UndoredoManager.Do(c);
        }
    }

    /// <summary>
    /// Перенос элемента в конец списка: он рисуется последним.
    /// </summary>
    public class CommandForeGround : CommandPosition, IUndoCommand
    {
        public CommandForeGround(DiagramEntity entity)
            : base(entity)
        {
        }

        protected override void Transfer()
        {
            // Painting walks the list in order and hit testing from its end, so the last item is
            // drawn on top and picked first.
            Entity.Diagram.Entities.Add(Entity);
        }
    }
}
