/*
 * Adds a comment label at the last click point and registers it with the undo manager.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;

    public class CreateNewCommentCommand : DiagramEditorCommand
    {
        public CreateNewCommentCommand(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgNewComment];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            CommandNewComment c = new CommandNewComment(Diagram);
            // The raw click point is passed on; CommandNewComment converts it with the zoom
            // factor.
            c.Location = Diagram.Site.LastClickPoint;
            c.Execute();
            Diagram.Site.UndoredoManager.Do(c);
        }
    }
}
