/*
 * Wraps one set of validation messages. The constructor opens a non-modal window only when the
 * summary text is non-empty. Hide closes that window if it exists, and GetReport writes the same
 * summary to a file the user chooses. Both the window and the report read messages.Summary, so the
 * holder must not be null.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary.Validations;

namespace Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations.Visualizations
{
    /// <summary>
    /// Показывает сообщения проверки данных в окне поверх рабочего места (пока оно не скрыто)
    /// и сохраняет их отчетом в текстовый файл.
    /// </summary>
    public class MessagesVisualizator
    {
        private readonly IValidatorMessageHolder messages;
        private readonly Form window;

        public MessagesVisualizator(IValidatorMessageHolder messages)
        {
            this.messages = messages;
            // With an empty summary, window stays null: no window appears and Hide does nothing.
            if (string.IsNullOrEmpty(messages.Summary))
                return;
            window = new Form();
            window.Name = "MessagesVisualizator";
            window.Text = "Результаты контроля";
            window.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            window.ShowInTaskbar = false;
            window.Size = new System.Drawing.Size(500, 200);
            TextBox text = new TextBox();
            text.Multiline = true;
            text.ReadOnly = true;
            text.ScrollBars = ScrollBars.Both;
            text.Dock = DockStyle.Fill;
            text.Text = messages.Summary;
            window.Controls.Add(text);
            window.Show();
        }

        /// <summary>Текст сообщений, по одному в строке.</summary>
        public string Text
        {
            get { return messages.Summary; }
        }

        public void Hide()
        {
            if (window != null)
                window.Close();
        }

        /// <summary>Сохраняет отчет (заголовок и сообщения) в файл, выбранный пользователем.</summary>
        public void GetReport(IWin32Window owner, string caption)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = caption;
                dialog.FileName = caption + ".txt";
                dialog.Filter = "Текстовые файлы (*.txt)|*.txt";
                if (dialog.ShowDialog(owner) == DialogResult.OK)
                    File.WriteAllText(dialog.FileName, caption + "\r\n\r\n" + messages.Summary, Encoding.UTF8);
            }
        }
    }
}
