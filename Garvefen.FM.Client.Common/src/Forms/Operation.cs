/*
 * Wait window for a long operation that can be driven from any thread. Every call is queued with
 * BeginInvoke to the first form open when the object was created. The window is therefore built,
 * updated and closed on that form's thread, in the order the calls were made. StartOperation
 * creates the window once, Text updates its label, and StopOperation, which ReleaseThread also
 * calls, closes it.
 */
using System.Windows.Forms;

namespace Garvefen.FM.Client.Common.Forms
{
    /// <summary>
    /// Окно ожидания длительной операции с ее текстом. Его можно показывать и из рабочего потока:
    /// окно живет в потоке главного окна приложения, вызовы передаются туда по очереди.
    /// </summary>
    public class Operation : IOperation
    {
        /// <summary>
        /// The owner is captured once, at construction. If no form is open then, or the owner has
        /// no handle or has been disposed when a call arrives, Post drops the call and no window
        /// appears.
        /// </summary>
        private readonly Control owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
        private Form form;
        private Label label;
        private string text = string.Empty;

        public string Text
        {
            get { return text; }
            set
            {
                // The field is updated at once, so the getter and a later StartOperation see the
                // new text even before the queued label update runs.
                text = value;
                // The delegate captures value, not the field, so each queued update applies the
                // text that was set in that call.
                Post(delegate { if (label != null) label.Text = value; });
            }
        }

        public void StartOperation()
        {
            Post(delegate
            {
                // A repeated StartOperation does nothing while a window is already open.
                if (form != null)
                    return;
                form = new Form { FormBorderStyle = FormBorderStyle.FixedToolWindow, StartPosition = FormStartPosition.CenterScreen, Width = 320, Height = 90, TopMost = true, ShowInTaskbar = false, Text = "Подождите..." };
                label = new Label { Dock = DockStyle.Fill, Text = text, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
                form.Controls.Add(label);
                form.Show();
            });
        }

        public void StopOperation()
        {
            Post(delegate
            {
                if (form != null)
                    form.Close();
                // Clearing the reference lets the next StartOperation build a new window.
                form = null;
            });
        }

        /// <summary>Освобождает поток окна: окно закрывается.</summary>
        public void ReleaseThread()
        {
            StopOperation();
        }

        private void Post(MethodInvoker action)
        {
            if (owner != null && owner.IsHandleCreated && !owner.IsDisposed)
                owner.BeginInvoke(action);
        }
    }
}
