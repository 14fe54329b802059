/*
 * Resets each selected shape to its default formatting and repaints the site once afterwards.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;

    public class CommandsStandartFormatting : DiagramEditorCommand
    {
        public CommandsStandartFormatting(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgStandartFormatting];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            // With an empty selection only the repaint happens.
            foreach (DiagramEntity ab in Diagram.Site.SelectedEntities)
                 ab.InitializeDefault();
            Diagram.Site.Invalidate();
        }
    }
}
