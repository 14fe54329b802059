namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Очередь этапов программы закачки.</summary>
    public interface IStagesQueue
    {
        /// <summary>Этап; null, если его нет в очереди.</summary>
        IStagesQueueElement this[PumpProcessStates state] { get; }

        /// <summary>Выполняемый этап или null.</summary>
        IStagesQueueElement GetInProgressQueueElement();

        /// <summary>Очередь остановлена до решения пользователя (предпросмотр).</summary>
        bool Locked { get; set; }
    }
}
