/*
 * Relays the progress events of a data pump object onto the thread that created the relay.
 * Assigning DataPumpProgress moves the eight subscriptions from the old object to the new one.
 * Each incoming event is wrapped in an action and passed to Send, which runs it inline or hands it
 * synchronously to the captured context, where the matching public event is raised. Dispose
 * detaches from the current object.
 */
using System;
using System.Threading;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Приемник событий хода закачки с сервера: подписывается на события объекта хода закачки и
    /// передает их своим подписчикам в потоке, в котором создан (потоке интерфейса), дожидаясь
    /// их обработки.
    /// </summary>
    internal class DataPumpProgressHandling : IDisposable
    {
        /// <summary>
        /// Captured by the field initializer, i.e. on the constructing thread. If that thread has
        /// no synchronization context, this is null and events are raised on whatever thread the
        /// source uses.
        /// </summary>
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private IDataPumpProgress dataPumpProgress;

        public event PumpProcessStateChangedDelegate PumpProcessStateChanged;
        public event GetPumpStateDelegate StageStarted;
        public event GetPumpStateDelegate StageFinished;
        public event GetPumpStateDelegate StagePaused;
        public event GetPumpStateDelegate StageResumed;
        public event GetPumpStateDelegate StageSkipped;
        public event GetPumpStateDelegate StageStopped;
        public event GetStringDelegate PumpFailure;

        /// <summary>Объект хода закачки, события которого передаются.</summary>
        public IDataPumpProgress DataPumpProgress
        {
            get { return dataPumpProgress; }
            set
            {
                // Detaching from the previous object first means handlers are never attached
                // twice, even when the same object is assigned again. It also stops an old object
                // from reaching this relay.
                Unsubscribe();
                dataPumpProgress = value;
                if (value == null)
                    return;
                value.PumpProcessStateChanged += OnPumpProcessStateChanged;
                value.StageStarted += OnStageStarted;
                value.StageFinished += OnStageFinished;
                value.StagePaused += OnStagePaused;
                value.StageResumed += OnStageResumed;
                value.StageSkipped += OnStageSkipped;
                value.StageStopped += OnStageStopped;
                value.PumpFailure += OnPumpFailure;
            }
        }

        public void Dispose()
        {
            Unsubscribe();
            dataPumpProgress = null;
        }

        private void Unsubscribe()
        {
            if (dataPumpProgress == null)
                return;
            dataPumpProgress.PumpProcessStateChanged -= OnPumpProcessStateChanged;
            dataPumpProgress.StageStarted -= OnStageStarted;
            dataPumpProgress.StageFinished -= OnStageFinished;
            dataPumpProgress.StagePaused -= OnStagePaused;
            dataPumpProgress.StageResumed -= OnStageResumed;
            dataPumpProgress.StageSkipped -= OnStageSkipped;
            dataPumpProgress.StageStopped -= OnStageStopped;
            dataPumpProgress.PumpFailure -= OnPumpFailure;
        }

        private void OnPumpProcessStateChanged(PumpProcessStates prevState, PumpProcessStates currState)
        {
            // The null check runs inside the action, on the target thread, so subscribers added or
            // removed just before delivery are respected.
            Send(() => { if (PumpProcessStateChanged != null) PumpProcessStateChanged(prevState, currState); });
        }

        private void OnStageStarted(PumpProcessStates state) { Send(() => Raise(StageStarted, state)); }
        private void OnStageFinished(PumpProcessStates state) { Send(() => Raise(StageFinished, state)); }
        private void OnStagePaused(PumpProcessStates state) { Send(() => Raise(StagePaused, state)); }
        private void OnStageResumed(PumpProcessStates state) { Send(() => Raise(StageResumed, state)); }
        private void OnStageSkipped(PumpProcessStates state) { Send(() => Raise(StageSkipped, state)); }
        private void OnStageStopped(PumpProcessStates state) { Send(() => Raise(StageStopped, state)); }

        private void OnPumpFailure(string str)
        {
            Send(() => { if (PumpFailure != null) PumpFailure(str); });
        }

        /// <summary>
        /// The event value arrives as a parameter, so the null check and the call use the same
        /// delegate even if the event field changes in between.
        /// </summary>
        private static void Raise(GetPumpStateDelegate handler, PumpProcessStates state)
        {
            if (handler != null)
                handler(state);
        }

        private void Send(Action action)
        {
            // On the captured thread, or with no context captured, the action runs directly.
            // Otherwise context.Send blocks the calling thread until the action has finished on
            // the captured thread, so the event source waits for the handlers.
            if (context == null || context == SynchronizationContext.Current)
                action();
            else
                context.Send(delegate { action(); }, null);
        }
    }
}
