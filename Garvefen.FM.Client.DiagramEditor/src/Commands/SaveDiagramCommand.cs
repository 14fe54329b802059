/*
 * Saves the diagram through its site and then disables itself until Enabled is set to true again.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;
    using Garvefen.FM.ServerLibrary;
    using Garvefen.FM.Client.Design;
    /// <summary>
    /// Класс, представляющий собой команду сохранения диаграммы
    /// </summary>
    public class SaveDiagramCommand : DiagramEditorCommand
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public SaveDiagramCommand(AbstractDiagram diagram) : base(diagram)
        {
            // Starts disabled, so saving is unavailable until Enabled is set to true.
            Enabled = false;
            Image = Diagram.Site.ImageList[Images.imgSaveDiagram];
            Image.MakeTransparent(Color.FromArgb(BaseCommand.transparentColor));
        }
        /// <summary>
        /// Выполнить команду
        /// </summary>
        public override void Execute()
        {
            if (Diagram.Site != null)
            {
                Diagram.Site.SaveDiagram();
            }
            // The command is disabled even when Site is null and nothing was saved.
            Enabled = false;
        }
    }
}
