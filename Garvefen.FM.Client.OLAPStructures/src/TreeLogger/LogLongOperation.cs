/*
 * A log operation that counts finished steps against a fixed total and writes the count into its
 * tree node's text. StartOperation resets the counter and each ProgressUpdate adds one.
 * EndOperation() then takes its final status from the child operations.
 */
namespace Garvefen.FM.Client.TreeLogger
{
    /// <summary>
    /// Длительная операция журнала: считает выполненные шаги из заданного числа и показывает их в
    /// тексте узла.
    /// </summary>
    public class LogLongOperation : LogOperation
    {
        private readonly string name;
        private readonly int progressMax;

        internal LogLongOperation(System.Windows.Forms.TreeNode node, OperationStatus status, int progressMax)
            : base(node, status)
        {
            // The original text is kept so each refresh rebuilds the text from it instead of
            // stacking suffixes. Text appended to the node earlier is overwritten by the next
            // refresh.
            name = node.Text;
            this.progressMax = progressMax;
        }

        public int Progress { get; private set; }

        public void StartOperation()
        {
            Progress = 0;
            ShowProgress();
        }

        public void ProgressUpdate()
        {
            Progress++;
            ShowProgress();
        }

        /// <summary>Завершает операцию: с ошибкой, если ошибкой завершилась вложенная операция.</summary>
        public void EndOperation()
        {
            OperationStatus result = OperationStatus.Success;
            // Only direct children are checked, and only Error propagates; Warning does not. Each
            // child node's Tag must hold a LogOperation, as the ones AddNode creates do.
            foreach (System.Windows.Forms.TreeNode child in node.Nodes)
                if (((LogOperation)child.Tag).Status == OperationStatus.Error)
                    result = OperationStatus.Error;
            EndOperation(result);
        }

        public LogLongOperation AddLongOperation(string name, OperationStatus status, int showBuffer, int progressMax)
        {
            return new LogLongOperation(AddNode(name, status), status, progressMax);
        }

        public LogLongOperation AddLongOperation(string name, OperationStatus status)
        {
            return AddLongOperation(name, status, 0, 0);
        }

        private void ShowProgress()
        {
            // Nothing is shown when progressMax is 0, as with the short AddLongOperation overload.
            // For example, with name Cubes and progressMax 3, StartOperation followed by two
            // updates shows "Cubes (2 из 3)".
            if (progressMax > 0)
                Invoke(delegate { node.Text = string.Format("{0} ({1} из {2})", name, Progress, progressMax); });
        }
    }
}
