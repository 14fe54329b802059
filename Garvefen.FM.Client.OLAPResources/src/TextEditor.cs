/*
 * Edits a string property in a modal window. The property grid calls EditValue, which shows a form
 * with a multiline box and returns the new text on OK or the old value otherwise.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Garvefen.FM.Client.OLAPResources
{
    /// <summary>
    /// Редактор многострочного текста для PropertyGrid: окно с полем ввода и кнопками ОК и Отмена.
    /// </summary>
    public class TextEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that opens EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            using (Form form = new Form())
            {
                // The cast accepts null but throws for a value that is not a string.
                TextBox textBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, Text = (string)value };
                Button ok = new Button { Text = "ОК", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                form.Text = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.DisplayName : string.Empty;
                // The text box is added first, so it is docked last and fills the space left above
                // the two bottom-docked buttons.
                form.Controls.AddRange(new Control[] { textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // The text is read before the using block disposes the form. Cancel, or closing
                // the window, returns the original value unchanged.
                return form.ShowDialog() == DialogResult.OK ? textBox.Text : value;
            }
        }
    }
}
