// Stand-in for the AMO object model (Microsoft.AnalysisServices), written for this project: the
// session trace, raising its events while the in-memory server runs a command.
using System;

namespace Microsoft.AnalysisServices
{
    public enum TraceEventClass
    {
        Notification, CommandBegin, CommandEnd, ExecuteMdxScriptBegin, ExecuteMdxScriptEnd,
        ExecuteMdxScriptCurrent, ProgressReportError, Error
    }

    public enum TraceStopCause { StoppedByUser, StoppedByException }

    public interface ITrace
    {
        void Start();
        void Stop();
    }

    public delegate void TraceEventHandler(object sender, TraceEventArgs e);

    public delegate void TraceStoppedEventHandler(ITrace sender, TraceStoppedEventArgs e);

    public class TraceEventArgs : EventArgs
    {
        internal TraceEventArgs(TraceEventClass eventClass, string objectName, string textData)
        {
            EventClass = eventClass;
            ObjectName = objectName;
            TextData = textData;
        }

        public TraceEventClass EventClass { get; private set; }
        public string TextData { get; private set; }
        public string ObjectName { get; private set; }
    }

    public class TraceStoppedEventArgs : EventArgs
    {
        internal TraceStoppedEventArgs(TraceStopCause cause, Exception exception)
        {
            StopCause = cause;
            Exception = exception;
        }

        public TraceStopCause StopCause { get; private set; }
        public Exception Exception { get; private set; }
    }

    /// <summary>The trace of the session: while started, the server's commands raise OnEvent.</summary>
    public class SessionTrace : ITrace
    {
        private bool started;

        public event TraceEventHandler OnEvent;
        public event TraceStoppedEventHandler Stopped;

        /// <summary>
        /// Start only sets a flag in this stub, so events come only from this in-memory server's
        /// own commands. AMO's SessionTrace receives its events from the connected server.
        /// </summary>
        public void Start()
        {
            started = true;
        }

        public void Stop()
        {
            if (!started)
                return;
            started = false;
            if (Stopped != null)
                Stopped(this, new TraceStoppedEventArgs(TraceStopCause.StoppedByUser, null));
        }

        internal void Raise(TraceEventClass eventClass, string objectName, string textData)
        {
            if (started && OnEvent != null)
                OnEvent(this, new TraceEventArgs(eventClass, objectName, textData));
        }
    }
}
