/*
 * Polls a message factory once a minute, or on demand, and keeps the latest messages table, the
 * counts of new and important messages, and the time of the last good fetch. Each poll, whether
 * from the timer or from Activate, takes stateLock and raises OnStartReciveMessages. It then
 * aborts any fetch thread still running and starts a background thread that calls the factory and
 * raises OnReciveMessages. Attachment reads, status updates and deletions go straight to the
 * factory under the same lock. The fetch thread writes the table, counts and time without holding
 * that lock.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Timers;
using Garvefen.FM.Client.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.MessagesUI
{
    /// <summary>
    /// Time units, each with its label text in a Description attribute; Unlimited has the value
    /// zero.
    /// </summary>
    public enum MessageActualUnit
    {
        [Description("без ограничения")]
        Unlimited = 0,
        [Description("минут")]
        Minutes = 1,
        [Description("часов")]
        Hours = 2,
        [Description("дней")]
        Days = 3
    }
    
    public class TimedMessageManager : ITimedMessageManager
    {
        private readonly IMessageFactory messageFactory;

        private readonly System.Timers.Timer timer;
        /// <summary>
        /// Serialises polls and the factory calls below, so two polls never abort or start fetch
        /// threads at the same moment.
        /// </summary>
        private readonly object stateLock = new object();

        /// <summary>
        /// Fetch thread of the most recent poll; the next poll aborts it if it is still alive.
        /// </summary>
        private Thread thread;
        private DataTable messagesTable;
        private DateTime lastUpdate;

        public TimedMessageManager(IMessageFactory messageFactory)
        {
            this.messageFactory = messageFactory;

            // Ticks every 60000 ms and repeats because AutoReset is true; the timer starts at
            // construction, so the first automatic poll comes a minute later unless Activate is
            // called sooner.
            timer = new System.Timers.Timer(60000);
            timer.Elapsed += OnTimedEvent;
            timer.AutoReset = true;
            timer.Enabled = true;
        }

        /// <summary>
        /// Raised on the fetch thread rather than the caller's thread, and only after a fetch
        /// succeeds.
        /// </summary>
        public event EventHandler OnReciveMessages;
        public event EventHandler OnStartReciveMessages;

        public DataTable MessagesTable
        {
            get { return messagesTable; }
        }

        public DateTime LastUpdate
        {
            get { return lastUpdate; }
        }

        public int NewMessagesCount { get; set; }

        public int NewImportanceMessages { get; set; }

        public void Activate()
        {
            lock (stateLock)
            {
                ReceiveMessages();
            }
        }

        public MessageAttachmentDTO GetMessageAttachment(int messageId)
        {
            MessageAttachmentDTO messageAttachment;
            lock (stateLock)
            {
                messageAttachment = messageFactory.GetMessageAttachment(messageId);
            }
            return messageAttachment;
        }

        public void UpdateMessage(int messageId, MessageStatus status)
        {
            lock (stateLock)
            {
                messageFactory.UpdateMessageStatus(messageId, status);
            }
        }

        public void DeleteMessage(int messageId)
        {
            lock (stateLock)
            {
                messageFactory.DeleteMessage(messageId);
            }
        }

        private void ReciveMessagesEvent(EventArgs e)
        {
            // Copying the delegate first means a handler removed on another thread cannot leave
            // null between the check and the call.
            var onReciveMessages = OnReciveMessages;
            if (onReciveMessages != null) 
                onReciveMessages(this, e);
        }

        private void StartReciveMessagesEvent(EventArgs e)
        {
            var onStartReciveMessages = OnStartReciveMessages;
            if (onStartReciveMessages != null)
                onStartReciveMessages(this, e);
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            lock (stateLock)
            {
                ReceiveMessages();
            }
        }

        public void ReceiveMessages()
        {
            StartReciveMessagesEvent(new EventArgs());

            // A fetch still running when a new poll begins is aborted and replaced.
            if (thread != null && thread.IsAlive)
            {
                thread.Abort();
                thread = null;
            }

            if (messageFactory != null)
            {
                // The fetch runs on a background, below-normal thread, so the lock is released
                // before the factory call finishes.
                ThreadStart worker = ResiveMessagesFromFactory;
                thread = new Thread(worker)
                             {
                                 IsBackground = true,
                                 Priority = ThreadPriority.BelowNormal,
                                 Name = "ReceiveMessagesThread"
                             };
                thread.Start();
            }
        }

        private void ResiveMessagesFromFactory()
        {
            try
            {
                // The table, counts and time change only after the factory call returns; if it
                // throws, the earlier values stay and no event is raised.
                messagesTable = messageFactory.ReceiveMessages();

                NewMessagesCount = GetNewMessagesCount();
                NewImportanceMessages = GetNewImportanceMessagesCount();

                lastUpdate = DateTime.Now;
                ReciveMessagesEvent(new EventArgs());
            }
            catch (Exception)
            {
                // A failed fetch is skipped; the next timer tick tries again.
            }
        }

        private int GetNewMessagesCount()
        {
            if (messagesTable == null)
                return 0;

            // Counts rows whose MessageStatus column equals 1, using a DataTable filter
            // expression.
            return messagesTable.Select(string.Format("MessageStatus = {0}", 1)).Length;
        }

        private int GetNewImportanceMessagesCount()
        {
            if (messagesTable == null)
                return 0;

            // The filter reads "MessageImportance in (2, 1)", so it counts rows with either
            // importance value.
            return messagesTable.Select(string.Format("MessageImportance in ({0}, {1})", 2, 1)).Length;
        }
    }
}
