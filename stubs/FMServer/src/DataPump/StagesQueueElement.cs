// Part of the stand-in for the FM application server, written for this project.
using System;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>A stage of the queue: what the user set (in queue, skipped) and how its last run went.</summary>
    internal class StagesQueueElement : IStagesQueueElement
    {
        public StagesQueueElement(PumpProcessStates state, string comment)
        {
            State = state;
            Comment = comment;
            StageInitialState = StageState.InQueue;
            StageCurrentState = StageState.NotStarted;
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
        }

        public PumpProcessStates State { get; private set; }

        public StageState StageInitialState { get; set; }

        public StageState StageCurrentState { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public bool IsExecuted { get; set; }

        public string Comment { get; private set; }

        public void SetInitialStageState(StageState state)
        {
            StageInitialState = state;
            StageCurrentState = StageState.NotStarted;
            IsExecuted = false;
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
        }
    }
}
