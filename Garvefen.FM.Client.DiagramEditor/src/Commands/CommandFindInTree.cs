/*
 * Menu command for one diagram element: asks the scheme editor to select that element's object, by
 * its key, in the object tree.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;

    /// <summary>
    /// Выделение объекта элемента в дереве объектов дизайнера схемы.
    /// </summary>
    public class CommandFindInTree : Garvefen.FM.Client.Design.Command
    {
        /// <summary>
        /// Element fixed when the command is built; Execute always acts on it, not on the current
        /// selection.
        /// </summary>
        private readonly DiagramEntity entity;

        public CommandFindInTree(DiagramEntity entity)
        {
            this.entity = entity;
            Image = entity.Diagram.Site.ImageList[Images.imgFindInTree];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }

        public override void Execute()
        {
            entity.Diagram.Site.SchemeEditor.SelectObject(entity.Key, true);
        }
    }
}
