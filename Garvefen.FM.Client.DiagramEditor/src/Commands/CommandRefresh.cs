/*
 * Reloads every class shape on the diagram from its model, showing progress on the scheme editor's
 * operation indicator while it runs.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;
    using Garvefen.FM.ServerLibrary;

    /// <summary>
    /// Команда обновления диаграммы.
    /// </summary>
    public class CommandRefresh : DiagramEditorCommand
    {
        public CommandRefresh(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgRefresh];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        public override void Execute()
        {
            try
            {
                Diagram.Site.SchemeEditor.Operation.Text = "Обновление...";
                Diagram.Site.SchemeEditor.Operation.StartOperation();
                // Only UMLEntityBase shapes are refreshed, key first and then the attribute
                // collection; all other shapes are skipped.
                foreach (DiagramEntity ab in Diagram.Entities)
                {
                    if (ab is UMLEntityBase)
                    {
                        ab.RefreshKey();
                        (ab as UMLEntityBase).RefreshAttrCollection();
                    }
                }
            }
            finally
            {
                // Placed in finally so the operation indicator stops even when a refresh throws.
                Diagram.Site.SchemeEditor.Operation.StopOperation();
            }
        }
    }
}
