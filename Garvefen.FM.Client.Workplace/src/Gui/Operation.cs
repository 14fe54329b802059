/*
 * Shows a long operation in the status bar: StartOperation puts the preset Text into the label and
 * sets the wait cursor, and StopOperation clears both. Text must be set before StartOperation,
 * since changing it later is not shown until the next start.
 */
using System.Windows.Forms;
using Garvefen.FM.Client.Common;

namespace Garvefen.FM.Client.Workplace.Gui
{
    /// <summary>
    /// Индикатор длительной операции: текст в строке состояния и курсор ожидания.
    /// </summary>
    internal class Operation : IOperation
    {
        private readonly ToolStripStatusLabel label;
        private string text;

        public Operation(ToolStripStatusLabel label)
        {
            this.label = label;
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public void StartOperation()
        {
            label.Text = text;
            Cursor.Current = Cursors.WaitCursor;
            if (label.Owner != null)
                label.Owner.Refresh();
        }

        public void StopOperation()
        {
            label.Text = string.Empty;
            Cursor.Current = Cursors.Default;
        }
    }
}
