using System.Threading;
using System.Windows.Forms;

namespace Garvefen.FM.Client.Common.Forms
{
    /// <summary>
    /// Окно ожидания длительной операции с ее текстом. Работает в своем потоке, поэтому его можно
    /// показать и из рабочего потока; ReleaseThread завершает этот поток.
    /// </summary>
    public class Operation : IOperation
    {
        private readonly ManualResetEvent shown = new ManualResetEvent(false);
        private Thread thread;
        private Form form;
        private Label label;
        private string text = string.Empty;

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                Invoke(delegate { label.Text = value; });
            }
        }

        public void StartOperation()
        {
            if (thread != null)
                return;
            thread = new Thread(delegate()
            {
                form = new Form { FormBorderStyle = FormBorderStyle.FixedToolWindow, StartPosition = FormStartPosition.CenterScreen, Width = 320, Height = 90, TopMost = true, ShowInTaskbar = false, Text = "Подождите..." };
                label = new Label { Dock = DockStyle.Fill, Text = text, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
                form.Controls.Add(label);
                form.Shown += delegate { shown.Set(); };
                Application.Run(form);
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne();
        }

        public void StopOperation()
        {
            Invoke(delegate { form.Close(); });
        }

        /// <summary>Дожидается окончания потока окна.</summary>
        public void ReleaseThread()
        {
            if (thread == null)
                return;
            StopOperation();
            thread.Join();
            thread = null;
            shown.Reset();
        }

        private void Invoke(MethodInvoker action)
        {
            if (form != null && form.IsHandleCreated && !form.IsDisposed)
            {
                try
                {
                    form.Invoke(action);
                }
                catch (System.ObjectDisposedException)
                {
                }
            }
        }
    }
}
