/*
 * Lets the user set the line width of all selected elements through a small modal dialog built in
 * code, then repaints the editor.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Толщина линий выделенных элементов из диалога.
    /// </summary>
    public class CommandLineWidthManager : DiagramEditorCommand
    {
        public CommandLineWidthManager(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgLineWidth];
            Image.MakeTransparent(Color.FromArgb(transparentColor));
        }

        public override void Execute()
        {
            if (Diagram.Site.SelectedEntities.Count == 0)
                return;
            using (Form form = new Form())
            {
                // The box starts at the first selected element's width and allows 1 to 10;
                // NumericUpDown throws if that starting width lies outside the range.
                NumericUpDown width = new NumericUpDown { Minimum = 1, Maximum = 10, Value = Diagram.Site.SelectedEntities[0].LineWidth, Left = 10, Top = 10 };
                Button ok = new Button { Text = "ОК", DialogResult = DialogResult.OK, Left = 10, Top = 40 };
                Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Left = 95, Top = 40 };
                form.Text = "Толщина линии";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.ClientSize = new Size(180, 75);
                form.Controls.AddRange(new Control[] { width, ok, cancel });
                // Enter and Escape act as OK and Cancel through the accept and cancel buttons.
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Cancel or closing the dialog leaves all widths as they were; the using block
                // disposes the form either way.
                if (form.ShowDialog(Diagram.Site) != DialogResult.OK)
                    return;
                foreach (DiagramEntity entity in Diagram.Site.SelectedEntities)
                    entity.LineWidth = (int)width.Value;
            }
            Diagram.Site.Invalidate();
        }
    }
}
