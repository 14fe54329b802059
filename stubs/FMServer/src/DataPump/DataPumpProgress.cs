// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The run of a pump program: the stages of its queue run one after another on a thread of
    /// their own, from the stage started to the check of the data, leaving out the skipped ones;
    /// the deletion of a run's data runs the same way. The work goes in steps (a file, a source),
    /// each taking at least the setting DataPumpStepDelay (ms, 200 if not set); between steps a
    /// stage waits while paused, and ends when stopped or skipped. The events are raised on that
    /// thread.
    /// </summary>
    internal class DataPumpProgress : IDataPumpProgress
    {
        private readonly object sync = new object();
        private readonly PumpStages stages;
        private readonly StagesQueue queue;
        private readonly int stepDelay;
        private Thread worker;
        private PumpProcessStates state = PumpProcessStates.Waiting;
        private bool paused, stopRequested, skipRequested, inProgress;
        private int maxPos, currentPos;
        private string message = string.Empty, text = string.Empty;

        public DataPumpProgress(Scheme scheme, PumpRegistryElement element)
        {
            queue = element.Queue;
            stages = new PumpStages(scheme, element, this);
            int delay;
            stepDelay = int.TryParse(ConfigurationManager.AppSettings["DataPumpStepDelay"], out delay) ? delay : 200;
        }

        public event PumpProcessStateChangedDelegate PumpProcessStateChanged;
        public event GetPumpStateDelegate StageStarted;
        public event GetPumpStateDelegate StageFinished;
        public event GetPumpStateDelegate StagePaused;
        public event GetPumpStateDelegate StageResumed;
        public event GetPumpStateDelegate StageSkipped;
        public event GetPumpStateDelegate StageStopped;
        public event GetStringDelegate PumpFailure;

        /// <summary>
        /// The stage running, Pause while it is paused, DeletePumpData, or Waiting. Setting Pause,
        /// Stop or Skip commands the running stage; setting the paused stage resumes it.
        /// </summary>
        public PumpProcessStates State
        {
            get
            {
                lock (sync)
                    return paused ? PumpProcessStates.Pause : state;
            }
            set
            {
                PumpProcessStates stage;
                lock (sync)
                {
                    if (worker == null || state < PumpProcessStates.PreviewData || state > PumpProcessStates.CheckData)
                        return;
                    stage = state;
                    if (value == PumpProcessStates.Stop)
                        stopRequested = true;
                    else if (value == PumpProcessStates.Skip)
                        skipRequested = true;
                    if (value == PumpProcessStates.Pause && !paused)
                        paused = true;
                    else if (value == stage && paused)
                        paused = false;
                    else
                        return;
                }
                Raise(value == PumpProcessStates.Pause ? StagePaused : StageResumed, stage);
            }
        }

        public bool PumpInProgress
        {
            get { lock (sync) return inProgress; }
        }

        public bool PumpIsAlive
        {
            get { lock (sync) return worker != null; }
        }

        public int ProgressMaxPos
        {
            get { lock (sync) return maxPos; }
        }

        public int ProgressCurrentPos
        {
            get { lock (sync) return currentPos; }
        }

        public string ProgressMessage
        {
            get { lock (sync) return message; }
        }

        public string ProgressText
        {
            get { lock (sync) return text; }
        }

        /// <summary>The state is kept here; nothing to read again.</summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Starts the queue from the stage given, or resumes it if that stage is paused; an empty
        /// string, or why it cannot start.
        /// </summary>
        public string Start(PumpProcessStates from, string userParams)
        {
            lock (sync)
            {
                if (from < PumpProcessStates.PreviewData || from > PumpProcessStates.CheckData)
                    return string.Format("Этап \"{0}\" не может быть запущен.", from);
                if (worker != null && paused && state == from)
                {
                    // resumed below, as the setter of State does
                }
                else if (worker != null)
                    return "Закачка уже выполняется.";
                else if (queue.Locked)
                    return "Очередь этапов ожидает решения пользователя.";
                else if (queue.Element(from).StageInitialState == StageState.Skipped || queue.Element(from).StageInitialState == StageState.Locked)
                    return string.Format("Этап \"{0}\" пропускается или заблокирован.", queue.Element(from).Comment);
                else
                {
                    for (PumpProcessStates stage = from; stage <= PumpProcessStates.CheckData; stage++)
                        if (queue.Element(stage).StageInitialState != StageState.Skipped)
                            queue.Element(stage).SetInitialStageState(queue.Element(stage).StageInitialState);
                    stopRequested = skipRequested = false;
                    worker = new Thread(() => Run(from, userParams)) { IsBackground = true, Name = "DataPump" };
                    worker.Start();
                    return string.Empty;
                }
            }
            State = from;
            return string.Empty;
        }

        /// <summary>Deletes the data of a run and (or) of a source on the thread of the program.</summary>
        public string DeleteData(int pumpHistoryId, int dataSourceId)
        {
            lock (sync)
            {
                if (worker != null)
                    return "Программа закачки выполняется: удаление данных невозможно.";
                string error = stages.CheckDelete(pumpHistoryId, dataSourceId);
                if (error != null)
                    return error;
                worker = new Thread(() =>
                {
                    try
                    {
                        SetState(PumpProcessStates.DeletePumpData);
                        stages.DeleteData(pumpHistoryId, dataSourceId);
                    }
                    finally
                    {
                        lock (sync)
                            worker = null;
                        SetState(PumpProcessStates.Waiting);
                    }
                }) { IsBackground = true, Name = "DataPump" };
                worker.Start();
                return string.Empty;
            }
        }

        /// <summary>
        /// Shows the progress of a step of the running work, waits the step's time and while the
        /// stage is paused; false if the stage is to end (stopped or skipped).
        /// </summary>
        public bool Step(int position, int max, string stepMessage)
        {
            lock (sync)
            {
                maxPos = max;
                currentPos = position;
                message = stepMessage;
                text = string.Format("{0} из {1}", position, max);
            }
            Thread.Sleep(stepDelay);
            while (true)
            {
                lock (sync)
                {
                    if (stopRequested || skipRequested)
                        return false;
                    if (!paused)
                        return true;
                }
                Thread.Sleep(50);
            }
        }

        private void Run(PumpProcessStates from, string userParams)
        {
            lock (sync)
                inProgress = true;
            try
            {
                stages.BeginRun(userParams);
                for (PumpProcessStates stage = from; stage <= PumpProcessStates.CheckData && !stopRequested; stage++)
                {
                    StagesQueueElement element = queue.Element(stage);
                    if (element.StageInitialState == StageState.Skipped)
                        continue;
                    if (element.StageInitialState == StageState.Locked)
                        break;
                    SetState(stage);
                    element.StartTime = DateTime.Now;
                    element.StageCurrentState = StageState.InProcess;
                    Raise(StageStarted, stage);
                    string error = null;
                    try
                    {
                        stages.Run(stage);
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                    }
                    bool stopped, skipped;
                    lock (sync)
                    {
                        stopped = stopRequested;
                        skipped = skipRequested && !stopped;
                        skipRequested = false;
                        paused = false;
                    }
                    element.EndTime = DateTime.Now;
                    element.IsExecuted = true;
                    element.StageCurrentState = error != null || stopped ? StageState.Failed
                        : skipped ? StageState.Skipped : StageState.Finished;
                    if (skipped)
                        Raise(StageSkipped, stage);
                    else
                    {
                        if (stopped)
                            Raise(StageStopped, stage);
                        Raise(StageFinished, stage);
                    }
                    if (error != null)
                    {
                        if (PumpFailure != null)
                            PumpFailure(string.Format("Этап \"{0}\" закончен с ошибкой: {1}", element.Comment, error));
                        break;
                    }
                }
            }
            finally
            {
                lock (sync)
                {
                    worker = null;
                    inProgress = paused = false;
                    maxPos = currentPos = 0;
                    message = text = string.Empty;
                }
                SetState(PumpProcessStates.Waiting);
            }
        }

        private void SetState(PumpProcessStates newState)
        {
            PumpProcessStates previous;
            lock (sync)
            {
                previous = state;
                state = newState;
            }
            if (previous != newState && PumpProcessStateChanged != null)
                PumpProcessStateChanged(previous, newState);
        }

        private static void Raise(GetPumpStateDelegate handler, PumpProcessStates stage)
        {
            if (handler != null)
                handler(stage);
        }
    }
}
