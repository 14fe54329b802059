/*
 * Asks the user to confirm, then deletes the selected shape's scheme object from its owning
 * package, removes the shape from the diagram and the selection, and refreshes that package in the
 * scheme editor.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;
    using System.Windows.Forms;
    using Garvefen.FM.ServerLibrary;

    /// <summary>
    /// Удаление выделенного объекта из схемы (после подтверждения) и с диаграммы.
    /// </summary>
    public class CommandDeletFromScheme : DiagramEditorCommand
    {
        public CommandDeletFromScheme(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgDeleteFromScheme];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }

        public override void Execute()
        {
            DiagramEntity shape = Diagram.Site.SelectedShape;
            ICommonObject obj = shape == null ? null : shape.CommonObject;
            // With no selected shape, or a shape without a scheme object, the command does
            // nothing.
            if (obj == null)
                return;
            if (MessageBox.Show(Diagram.Site, string.Format("Удалить объект \"{0}\" из схемы?", obj.Caption), "Удаление",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Entities and documents carry their own parent package; any other object is taken to
            // live in the package of the diagram's document.
            IPackage package = obj is IEntity ? ((IEntity)obj).ParentPackage
                : obj is IDocument ? ((IDocument)obj).ParentPackage : Diagram.Document.ParentPackage;
            package.DeleteObject(obj.Key);
            shape.RemoveEntity();
            Diagram.Site.SelectedEntities.Remove(shape);
            Diagram.Site.SchemeEditor.RefreshPackage(package.Key);
        }
    }
}
