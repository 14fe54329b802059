/*
 * Wraps a WinForms TreeNode as one log operation: nested operations are child nodes, and the
 * status is shown as the text colour. Every tree change goes through Invoke, so other threads can
 * log into a tree owned by the UI thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.TreeLogger
{
    /// <summary>
    /// Операция журнала: узел дерева с текстом и состоянием; вложенные операции - дочерние узлы.
    /// </summary>
    public class LogOperation
    {
        protected readonly TreeNode node;

        internal LogOperation(TreeNode node, OperationStatus status)
        {
            this.node = node;
            // Tag links the node back to this object; LogLongOperation.EndOperation relies on it
            // to read the statuses of child nodes.
            node.Tag = this;
            Status = status;
        }

        public OperationStatus Status { get; private set; }

        public string Text
        {
            get { return node.Text; }
        }

        /// <summary>Вложенная операция.</summary>
        public LogOperation AddOperation(string name, OperationStatus status)
        {
            return new LogOperation(AddNode(name, status), status);
        }

        protected TreeNode AddNode(string name, OperationStatus status)
        {
            TreeNode child = new TreeNode(name);
            Invoke(delegate { node.Nodes.Add(child); });
            Paint(child, status);
            return child;
        }

        /// <summary>Завершает операцию с состоянием: оно показывается цветом узла.</summary>
        public void EndOperation(OperationStatus status)
        {
            Status = status;
            Paint(node, status);
        }

        /// <summary>Дописывает сообщение к тексту операции.</summary>
        public void AppendLogMessage(string message)
        {
            Invoke(delegate { node.Text = node.Text + ": " + message; });
        }

        private void Paint(TreeNode target, OperationStatus status)
        {
            // Error is red, Warning dark orange and Success green. Any other status keeps the
            // default window text colour.
            Color color = status == OperationStatus.Error ? Color.Red
                : status == OperationStatus.Warning ? Color.DarkOrange
                : status == OperationStatus.Success ? Color.Green : SystemColors.WindowText;
            Invoke(delegate { target.ForeColor = color; });
        }

        /// <summary>Изменяет дерево в потоке его окна.</summary>
        protected void Invoke(MethodInvoker action)
        {
            TreeView tree = node.TreeView;
            // If the tree has no handle yet, or the node is not in a tree, the action runs
            // directly on the calling thread. Otherwise Control.Invoke runs it on the UI thread
            // and waits for it.
            if (tree != null && tree.IsHandleCreated && tree.InvokeRequired)
                tree.Invoke(action);
            else
                action();
        }
    }
}
