/*
 * Editor commands bound to a diagram. DiagramEditorCommand stores the diagram, and its two
 * subclasses read the current selection through Diagram.Site when they execute.
 * CommandAttributesManager wraps the visibility change in an undoable CommandAttributes, runs it,
 * then records it with the undo/redo manager, while CommandAutoSize resizes rectangle entities
 * directly without recording anything.
 */
using System.Drawing;

using Garvefen.FM.Client.Design;
using Garvefen.FM.Client.DiagramEditor.DiagramElements;

namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    public abstract class DiagramEditorCommand : Command
    {
        #region Fields
        AbstractDiagram diagram;
        #endregion

        #region Constructor
        public DiagramEditorCommand(AbstractDiagram diagram)
        {
            this.diagram = diagram;
        }
        #endregion

        #region Properties
        protected AbstractDiagram Diagram
        {
            get
            {
                return diagram;
            }
            set
            {
                diagram = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Command for hinding or showing attributes of UML entities. 
    /// True -> visible
    /// False -> hide
    /// </summary>
    public class CommandAttributesManager : DiagramEditorCommand
    {
        #region Fields
        bool vis;
        #endregion

        #region Constructors
        public CommandAttributesManager(AbstractDiagram diagram, bool vis)
            : base(diagram)
        {
            this.vis = vis;
            // The base constructor has already stored the diagram, so Diagram.Site is usable here
            // to pick the show or hide icon from vis.
            Image = vis ? Diagram.Site.ImageList[Images.imgShow] : Diagram.Site.ImageList[Images.imgHide];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }
        #endregion

        #region Command Members
        public override void Execute()
        {
            // The selection is read at execution time and copied by CommandAttributes, so a later
            // Undo targets these entities even if the selection changes.
            Command command = new CommandAttributes(Diagram.Site.SelectedEntities, vis);
            command.Execute();
            // The command is handed to the manager only after it has been applied.
            Diagram.Site.UndoredoManager.Do(command);
        }

        #endregion
    }

    /// <summary>
    /// Command for adjusting size of selected entities
    /// </summary>
    public class CommandAutoSize : DiagramEditorCommand
    {
        public CommandAutoSize(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgAutoSize];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }

        #region Command Members
        public override void Execute()
        {
            // Only DiagramRectangleEntity instances are resized, and because no command reaches
            // the undo/redo manager, this resize cannot be undone through it.
            foreach (DiagramEntity d in Diagram.Site.SelectedEntities)
            {
                if (d is DiagramRectangleEntity)
                    ((DiagramRectangleEntity)(d)).AutoSizeRec();
                                
            }
        }
        #endregion
    }
}
