/*
 * Sets the line colour of every selected element from the colour dialog, including the capped pen
 * of association lines, then marks the diagram changed and repaints.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;

    /// <summary>
    /// Цвет линий выделенных элементов из диалога выбора цвета.
    /// </summary>
    public class CommandLineColorManager : DiagramEditorCommand
    {
        public CommandLineColorManager(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgLineColor];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }

        public override void Execute()
        {
            if (Diagram.Site.SelectedEntities.Count == 0)
                return;
            Color color = Diagram.Site.CmdHelper.ColorDialog();
            // An empty colour is treated as a cancelled dialog and changes nothing.
            if (color.IsEmpty)
                return;
            foreach (DiagramEntity entity in Diagram.Site.SelectedEntities)
            {
                // The stored colour and the drawing pen are kept in step; associations also draw
                // with PenWithCap, which would otherwise keep the old colour.
                entity.LineColor = color;
                entity.Pen.Color = color;
                if (entity is UMLAssociation)
                    ((UMLAssociation)entity).PenWithCap.Color = color;
            }
            Diagram.IsChanged = true;
            Diagram.Site.Invalidate();
        }
    }
}
