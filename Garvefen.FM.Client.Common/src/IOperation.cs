namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Индикатор длительной операции главного окна.
    /// </summary>
    public interface IOperation
    {
        /// <summary>
        /// Текст, показываемый во время операции.
        /// </summary>
        string Text { get; set; }

        void StartOperation();

        void StopOperation();
    }
}
