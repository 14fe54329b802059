using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.MessagesUI;
using Garvefen.FM.Common;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>The "Сообщения" panel: messages to the current user, the panel's item and the list.</summary>
    public sealed partial class WorkplaceSession
    {
        private MessagesNavigation messagesNavigation;

        /// <summary>Adds the panel, shows it and waits for the messages it receives at the start.</summary>
        public void AddMessagesPanel()
        {
            messagesNavigation = new MessagesNavigation();
            Workplace.AddNavigation(messagesNavigation);
            Workplace.SwitchTo(messagesNavigation.Caption);
            WaitForMessages();
        }

        /// <summary>A message to the current user; returns its ID.</summary>
        public int AddMessage(string subject, int status = 1, int importance = 3, string attachmentName = null, byte[] attachment = null)
        {
            Exec("insert into Messages (RefUserRecipient, Subject, MessageStatus, MessageImportance, AttachmentName, Attachment) values (?, ?, ?, ?, ?, ?)",
                ClientAuthentication.UserID, subject, status, importance, attachmentName, attachment);
            return Convert.ToInt32(Query("select max(ID) from Messages").Rows[0][0]);
        }

        public Control MessagesItem
        {
            get { return messagesNavigation.Controls.Find("IncomingMessages", true)[0]; }
        }

        /// <summary>The text of the panel's item, with the counts of new and important messages.</summary>
        public string MessagesItemText
        {
            get { return ItemOfMessages.Text; }
        }

        private UltraExplorerBarItem ItemOfMessages
        {
            get { return AllControls(messagesNavigation).OfType<UltraExplorerBar>().Single().Groups[0].Items["IncomingMessages"]; }
        }

        /// <summary>Checks the panel's item and waits for the list that the activation receives.</summary>
        public UltraGridEx OpenMessages()
        {
            ExpectMessages(((Button)MessagesItem).PerformClick);
            return MessagesGrid;
        }

        public UltraGridEx MessagesGrid
        {
            get { return (UltraGridEx)ActiveView.ViewCtrl.Controls.Find("ugeMessages", true)[0]; }
        }

        /// <summary>Runs the action, then waits until the messages it has the manager receive are shown.</summary>
        public void ExpectMessages(Action action)
        {
            ItemOfMessages.Text = string.Empty;
            action();
            WaitForMessages();
        }

        /// <summary>Waits until the item shows the counts of received messages.</summary>
        private void WaitForMessages()
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!MessagesItemText.StartsWith("Входящие ("))
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "no messages received");
                Application.DoEvents();
            }
        }

        public UltraGridRow SelectMessage(int messageID)
        {
            UltraGridRow row = MessagesGrid.ugData.Rows.First(r => Convert.ToInt32(r.Cells["ID"].Value) == messageID);
            MessagesGrid.ugData.ActiveRow = row;
            return row;
        }
    }
}
