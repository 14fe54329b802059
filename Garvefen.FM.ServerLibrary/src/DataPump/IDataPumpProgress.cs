namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Ход закачки одной программы. Запись Pause, Stop или Skip в State - команда текущему
    /// этапу; возобновление после паузы - запись этапа.
    /// </summary>
    public interface IDataPumpProgress
    {
        PumpProcessStates State { get; set; }

        /// <summary>Выполняется этап или очередь этапов.</summary>
        bool PumpInProgress { get; }

        /// <summary>Программа закачки загружена.</summary>
        bool PumpIsAlive { get; }

        int ProgressMaxPos { get; }

        int ProgressCurrentPos { get; }

        /// <summary>Что делается (над прогрессом).</summary>
        string ProgressMessage { get; }

        /// <summary>Текст на прогрессе.</summary>
        string ProgressText { get; }

        /// <summary>Перечитывает состояние с сервера.</summary>
        void Refresh();

        event PumpProcessStateChangedDelegate PumpProcessStateChanged;

        event GetPumpStateDelegate StageStarted;

        event GetPumpStateDelegate StageFinished;

        event GetPumpStateDelegate StagePaused;

        event GetPumpStateDelegate StageResumed;

        event GetPumpStateDelegate StageSkipped;

        event GetPumpStateDelegate StageStopped;

        /// <summary>Закачка прервана ошибкой (текст ошибки).</summary>
        event GetStringDelegate PumpFailure;
    }
}
