namespace Garvefen.FM.Client.TreeLogger
{
    /// <summary>
    /// Состояние операции журнала. Info и Information - одно и то же состояние.
    /// </summary>
    public enum OperationStatus
    {
        Info,
        Information = Info,
        Success,
        Warning,
        Error
    }
}
