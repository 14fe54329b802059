/*
 * Relays schedule-change notifications from a server pump scheduler to local subscribers on the
 * thread that created this object. Assigning PumpScheduler moves the subscription from the old
 * scheduler to the new one, and Dispose detaches it. Each notification is raised again as
 * ScheduleIsChanged with the same program key.
 */
using System;
using System.Threading;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Приемник событий планировщика закачек с сервера: передает изменение расписания своим
    /// подписчикам в потоке, в котором создан.
    /// </summary>
    internal class PumpSchedulerHandling : IDisposable
    {
        /// <summary>
        /// The field initializer runs on the creating thread, so this is that thread's context. It
        /// is null when that thread has none, and events are then raised on the notifying thread.
        /// </summary>
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private IPumpScheduler pumpScheduler;

        /// <summary>Изменено расписание программы (ключ программы).</summary>
        public event GetStringDelegate ScheduleIsChanged;

        public IPumpScheduler PumpScheduler
        {
            get { return pumpScheduler; }
            set
            {
                // Unsubscribing before subscribing means that assigning the same scheduler again
                // still leaves exactly one handler attached.
                if (pumpScheduler != null)
                    pumpScheduler.ScheduleIsChanged -= OnScheduleIsChanged;
                pumpScheduler = value;
                if (value != null)
                    value.ScheduleIsChanged += OnScheduleIsChanged;
            }
        }

        public void Dispose()
        {
            PumpScheduler = null;
        }

        private void OnScheduleIsChanged(string str)
        {
            SendOrPostCallback raise = delegate { if (ScheduleIsChanged != null) ScheduleIsChanged(str); };
            // Send is synchronous, so the scheduler's callback waits until every subscriber has
            // run. The null check sits inside the callback so that it reads the subscriber list at
            // the moment the callback runs.
            if (context == null || context == SynchronizationContext.Current)
                raise(null);
            else
                context.Send(raise, null);
        }
    }
}
