/*
 * Builds a 500 by 400 property dialog centred on its parent. The OK and Cancel buttons close it
 * with the matching DialogResult, and the caller's FormClosing handler can set Cancel to keep the
 * dialog open.
 */
using System.Windows.Forms;

namespace Garvefen.FM.Client.DWUtils
{
    /// <summary>
    /// Диалог с PropertyGrid и кнопками ОК и Отмена; обработчик закрытия проверяет введенное.
    /// </summary>
    public class frmPropGrid : Form
    {
        public PropertyGrid propGrid;

        public frmPropGrid(FormClosingEventHandler closingHandler, string caption)
        {
            Text = caption;
            Width = 500;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;
            propGrid = new PropertyGrid { Dock = DockStyle.Fill };
            // The right-to-left flow puts Cancel, which is added first, at the right edge, with OK
            // to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "ОК", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            // The grid is added first so it sits at the front of the z-order and fills the space
            // the bottom panel leaves.
            Controls.Add(propGrid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            FormClosing += closingHandler;
        }
    }
}
