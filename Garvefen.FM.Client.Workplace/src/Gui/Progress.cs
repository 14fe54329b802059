/*
 * Drives a status-bar progress bar. Every property setter stores its value and calls Show, which
 * copies maximum, position and tooltip to the bar and makes it visible; StopProgress only hides
 * it. Sync runs updates directly on the UI thread and posts them with BeginInvoke from other
 * threads, where they apply later.
 */
using System;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;

namespace Garvefen.FM.Client.Workplace.Gui
{
    /// <summary>
    /// Индикатор хода операции в строке состояния: подсказка - заголовок и текст, показывается
    /// с первой установки положения до StopProgress. Его можно задавать из любого потока.
    /// </summary>
    internal class Progress : IProgress
    {
        private readonly ToolStripProgressBar bar;
        private string caption, text;
        private int maxProgress = 100, position;

        public Progress(ToolStripProgressBar bar)
        {
            this.bar = bar;
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; Show(); }
        }

        public int MaxProgress
        {
            get { return maxProgress; }
            set { maxProgress = Math.Max(0, value); Show(); }
        }

        public int Position
        {
            get { return position; }
            // Clamped to 0..MaxProgress; e.g. 150 with maximum 100 becomes 100, and -5 becomes 0.
            set { position = Math.Max(0, Math.Min(maxProgress, value)); Show(); }
        }

        public string Text
        {
            get { return text; }
            set { text = value; Show(); }
        }

        public void StopProgress()
        {
            Sync(() => bar.Visible = false);
        }

        private void Show()
        {
            Sync(() =>
            {
                bar.Maximum = maxProgress;
                // Min again because MaxProgress may have been lowered after Position was set.
                bar.Value = Math.Min(position, maxProgress);
                // The tooltip is the caption alone, or "caption: text" when text is set.
                bar.ToolTipText = string.IsNullOrEmpty(text) ? caption : caption + ": " + text;
                bar.Visible = true;
            });
        }

        private void Sync(MethodInvoker action)
        {
            Control owner = bar.Owner;
            // Without an owner or a created handle the action runs on the calling thread.
            if (owner != null && owner.IsHandleCreated && owner.InvokeRequired)
                owner.BeginInvoke(action);
            else
                action();
        }
    }
}
