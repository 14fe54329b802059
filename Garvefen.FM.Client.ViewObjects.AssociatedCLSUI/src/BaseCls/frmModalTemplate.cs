/*
 * Provides the dialog frame for picking a record. The constructor places the two buttons;
 * AttachCls then inserts a classifier's view and keeps it in AttachedCls, so the caller can read
 * the chosen record from it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls
{
    /// <summary>
    /// Модальное окно выбора записи: вид классификатора (AttachCls) и кнопки "Выбрать" и "Отмена";
    /// записью выбирается активная запись вида.
    /// </summary>
    public class frmModalTemplate : Form
    {
        public frmModalTemplate()
        {
            Button ok = new Button { Text = "Выбрать", Name = "btnOK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            // In a right-to-left flow the first control added sits rightmost, so Cancel ends up at
            // the right edge with the select button to its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(640, 400);
        }

        /// <summary>Классификатор окна.</summary>
        public BaseClsUI AttachedCls { get; private set; }

        public void AttachCls(BaseClsUI cls)
        {
            AttachedCls = cls;
            Text = cls.FullCaption;
            cls.ViewCtrl.Dock = DockStyle.Fill;
            Controls.Add(cls.ViewCtrl);
            // Moving the view to index 0 makes it dock last, so it fills what the bottom button
            // strip leaves instead of covering it.
            Controls.SetChildIndex(cls.ViewCtrl, 0);
        }
    }
}
