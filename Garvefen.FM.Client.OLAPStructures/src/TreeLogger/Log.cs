using System.Windows.Forms;

namespace Garvefen.FM.Client.TreeLogger
{
    /// <summary>
    /// Журнал длительной работы деревом операций, с кнопками, доступными после ее окончания.
    /// </summary>
    public class Log : UserControl
    {
        private readonly TreeView treeLog = new TreeView();
        private readonly Button btnClose = new Button();

        public Log()
        {
            treeLog.Dock = DockStyle.Fill;
            btnClose.Text = "Закрыть";
            btnClose.Dock = DockStyle.Bottom;
            btnClose.Click += delegate { if (ParentForm != null) ParentForm.Close(); };
            Controls.Add(treeLog);
            Controls.Add(btnClose);
        }

        public TreeView Tree
        {
            get { return treeLog; }
        }

        /// <summary>Общая операция журнала, корень дерева.</summary>
        public LogLongOperation GlobalOperation { get; private set; }

        /// <summary>Очищает журнал и начинает общую операцию с заданным текстом.</summary>
        public void ResetLog(string caption)
        {
            treeLog.Nodes.Clear();
            TreeNode root = treeLog.Nodes.Add(caption);
            GlobalOperation = new LogLongOperation(root, OperationStatus.Info, 0);
            ToggleButtons(false);
        }

        public void ToggleButtons(bool enabled)
        {
            btnClose.Enabled = enabled;
        }
    }
}
