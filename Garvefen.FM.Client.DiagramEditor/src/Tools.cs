/*
 * Handles the pointer tool's mouse input for the diagram editor: Tool supplies empty handlers and
 * ToolPointer overrides all three. A press hit-tests the selected entity and stores the handle
 * number, a left-button drag moves that handle, and a release resets the cursor and lets the
 * entity settle. The stored handle number is the only state shared between calls, so a drag uses
 * whatever an earlier press or hover last stored.
 */
namespace Garvefen.FM.Client.DiagramEditor
{
    using System.Drawing;
    using System.Windows.Forms;

    public abstract class Tool
    {
        #region Методы

        public virtual void OnMouseDown(DiargamEditor editor, MouseEventArgs e, Size scrollOffset, DiagramEntity selected)
        {
        }

        public virtual void OnMouseMove(DiargamEditor editor, MouseEventArgs e, Size scrollOffset, DiagramEntity selected)
        {
        }

        public virtual void OnMouseUp(DiargamEditor editor, MouseEventArgs e, Size scrollOffset, DiagramEntity selected)
        {
        }

        #endregion Методы
    }

    public class ToolPointer : Tool
    {
        private int handleNumber;
        private Point lastPoint = new Point(0,0);
        private Point startPoint = new Point(0,0);

        public override void OnMouseDown(DiargamEditor editor, MouseEventArgs e, Size scrollOffset, DiagramEntity selectedEntity)
        {
            // Subtracts the scroll offset to turn control coordinates into diagram coordinates;
            // with e.X 100 and an offset width of -40, X becomes 140.
            var mouseCoord = new Point(e.X - scrollOffset.Width, e.Y - scrollOffset.Height);
            handleNumber = selectedEntity.HitTest(mouseCoord);
        }

        public override void OnMouseMove(DiargamEditor editor, MouseEventArgs e, Size scrollOffset, DiagramEntity selectedEntity)
        {
            var mouseCoord = new Point(e.X - scrollOffset.Width, e.Y - scrollOffset.Height);

            // With no button pressed, hovering re-runs the hit test so the cursor shows which
            // handle is under the mouse.
            if ((e.Button == MouseButtons.None) && (selectedEntity != null))
            {
                handleNumber = selectedEntity.HitTest(mouseCoord);
                editor.Cursor = selectedEntity.GetHandleCursor(handleNumber);
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (selectedEntity != null)
            {
                selectedEntity.MoveHandleTo(mouseCoord, handleNumber);
                
                editor.Cursor = selectedEntity.GetHandleCursor(handleNumber);
            }
        }

        public override void OnMouseUp(DiargamEditor editor, MouseEventArgs e, Size scrollOffset, DiagramEntity selectedEntity)
        {
            var mouseCoord = new Point(e.X - scrollOffset.Width, e.Y - scrollOffset.Height);
            editor.Cursor = Cursors.Default;

            // Associations get the final point and handle before Normalize runs.
            if (selectedEntity is UMLAssociationBase)
            {
                ((UMLAssociationBase)selectedEntity).AfterMouseUp(mouseCoord, handleNumber);
            }

            if (selectedEntity != null)
            {
                selectedEntity.Normalize();
            }
        }
    }
}
