using System;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Этап очереди закачки.</summary>
    public interface IStagesQueueElement
    {
        /// <summary>Этап.</summary>
        PumpProcessStates State { get; }

        /// <summary>Начальное состояние (в очереди, пропускается, заблокирован).</summary>
        StageState StageInitialState { get; set; }

        /// <summary>Состояние выполнения.</summary>
        StageState StageCurrentState { get; }

        /// <summary>Начало и конец выполнения; DateTime.MinValue - не было.</summary>
        DateTime StartTime { get; }

        DateTime EndTime { get; }

        /// <summary>Этап выполнялся.</summary>
        bool IsExecuted { get; }

        /// <summary>Описание этапа.</summary>
        string Comment { get; }

        /// <summary>Задает начальное состояние этапа и сбрасывает результат его выполнения.</summary>
        void SetInitialStageState(StageState state);
    }
}
