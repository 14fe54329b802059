/*
 * Navigation panel for the current user's messages. Initialize builds a one-item explorer bar,
 * then creates a TimedMessageManager from the active scheme's message factory and activates it.
 * When the manager reports new messages on a background thread, the handler posts ShowMessages to
 * the window thread, which updates the counts in the item text and refreshes the open list.
 * Checking the item creates a single MessagesUI, which shares the same manager, and closing that
 * view clears it so the next check builds a new one.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.MessagesUI
{
    /// <summary>
    /// Панель "Сообщения": получает сообщения пользователя в фоне (TimedMessageManager), показывает
    /// число новых и важных и открывает список сообщений.
    /// </summary>
    public class MessagesNavigation : BaseNavigationCtrl
    {
        /// <summary>
        /// The item's key, used both to create MessagesUI and to find the item when its text is
        /// updated.
        /// </summary>
        private const string messagesKey = "IncomingMessages";
        private UltraExplorerBar uebMessages;
        private ITimedMessageManager messageManager;
        private SynchronizationContext uiContext;
        private MessagesUI openedViewObject;

        public MessagesNavigation()
        {
            Caption = "Сообщения";
        }

        public override Image TypeImage16
        {
            get { return Properties.Resources.email_16; }
        }

        public override Image TypeImage24
        {
            get { return Properties.Resources.email_24; }
        }

        /// <summary>
        /// The bar is added to Controls before base.Initialize. The synchronization context is
        /// created here on the window thread, and the manager is activated last.
        /// </summary>
        public override void Initialize()
        {
            UltraExplorerBarGroup group = new UltraExplorerBarGroup();
            group.Settings.HeaderVisible = DefaultableBoolean.False;
            UltraExplorerBarItem item = new UltraExplorerBarItem();
            item.Key = messagesKey;
            item.Text = "Входящие";
            item.Settings.AppearancesSmall.Appearance.Image = Properties.Resources.email_16;
            group.Items.AddRange(new UltraExplorerBarItem[] { item });
            uebMessages = new UltraExplorerBar();
            uebMessages.Dock = DockStyle.Fill;
            uebMessages.Groups.AddRange(new UltraExplorerBarGroup[] { group });
            Controls.Add(uebMessages);
            base.Initialize();
            uebMessages.ItemCheckStateChanged += uebMessages_ItemCheckStateChanged;
            Workplace.ViewClosed += Workplace_ViewClosed;

            // Сообщения приходят из фонового потока; показываются они в потоке окна.
            uiContext = new WindowsFormsSynchronizationContext();
            // The receive handler is attached before Activate, so messages that arrive from the
            // first activation are shown too.
            messageManager = new TimedMessageManager(Workplace.ActiveScheme.MessageFactory);
            messageManager.OnReciveMessages += messageManager_OnReciveMessages;
            messageManager.Activate();
        }

        private void messageManager_OnReciveMessages(object sender, EventArgs e)
        {
            // Post queues ShowMessages to the window thread and returns at once; the UI is never
            // touched on the manager's thread.
            uiContext.Post(delegate { ShowMessages(); }, null);
        }

        private void ShowMessages()
        {
            // The panel may be disposed between the Post and the moment this runs.
            if (IsDisposed)
                return;
            // Both counts come from the manager's latest data. For example, it can show "Входящие
            // (новых: 3, важных: 1)".
            uebMessages.Groups[0].Items[messagesKey].Text = string.Format("Входящие (новых: {0}, важных: {1})",
                messageManager.NewMessagesCount, messageManager.NewImportanceMessages);
            // The grid is rebound only when the list view is open.
            if (openedViewObject != null)
                openedViewObject.ShowMessages();
        }

        private void uebMessages_ItemCheckStateChanged(object sender, ItemEventArgs e)
        {
            if (!e.Item.Checked)
                return;
            // Only one list view exists at a time; while it is open, checking the item again just
            // reactivates it.
            if (openedViewObject == null)
            {
                openedViewObject = new MessagesUI(e.Item.Key, messageManager);
                openedViewObject.Workplace = Workplace;
                openedViewObject.Initialize();
            }
            OnActiveItemChanged(this, openedViewObject);
        }

        private void Workplace_ViewClosed(object sender, ViewContentEventArgs e)
        {
            // Reference comparison: only the closing of this panel's own list view resets it.
            if (openedViewObject == e.Content)
            {
                openedViewObject = null;
                // Unchecking lets the next click raise ItemCheckStateChanged and create a new
                // view.
                uebMessages.Groups[0].Items[messagesKey].Checked = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches this control from the manager's event when the control is disposed.
            if (disposing && messageManager != null)
                messageManager.OnReciveMessages -= messageManager_OnReciveMessages;
            base.Dispose(disposing);
        }
    }
}
