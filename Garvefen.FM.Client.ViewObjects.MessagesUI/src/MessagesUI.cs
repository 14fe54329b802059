/*
 * Tab that lists the user's messages in a read-only grid, bound to the shared message manager's
 * MessagesTable. Toolbar buttons mark the selected message as read or open its attachment, and the
 * grid's delete tool removes it after the user confirms. After each change, and whenever the tab
 * becomes active or the grid asks for a refresh, the manager is activated to fetch messages again.
 * The grid is rebound through ShowMessages, which runs here during Initialize and is then called
 * by MessagesNavigation whenever the manager reports new data.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.MessagesUI
{
    /// <summary>
    /// Список сообщений пользователя (MessageUIView с гридом ugeMessages): отметить прочитанным,
    /// удалить, открыть вложение. При активации вкладки сообщения получаются заново.
    /// </summary>
    internal class MessagesUI : BaseViewObj
    {
        /// <summary>
        /// Owned and activated by MessagesNavigation; this view only reads from it and sends it
        /// commands.
        /// </summary>
        private readonly ITimedMessageManager messageManager;
        private UltraGridEx ugeMessages;

        public MessagesUI(string key, ITimedMessageManager messageManager)
            : base(key)
        {
            this.messageManager = messageManager;
            Caption = "Сообщения";
        }

        public override System.Drawing.Image TypeImage16
        {
            get { return Properties.Resources.email_16; }
        }

        public override System.Drawing.Image TypeImage24
        {
            get { return Properties.Resources.email_24; }
        }

        /// <summary>
        /// Creates ugeMessages. Initialize uses the grid right after base.Initialize, so this must
        /// already have run by then.
        /// </summary>
        protected override void SetViewCtrl()
        {
            fViewCtrl = new MessageUIView();
            ugeMessages = new UltraGridEx();
            ugeMessages.Name = "ugeMessages";
            ugeMessages.Dock = DockStyle.Fill;
            fViewCtrl.Controls.Add(ugeMessages);
            fViewCtrl.Text = "Входящие сообщения";
        }

        public override void Initialize()
        {
            base.Initialize();
            ugeMessages.IsReadOnly = true;
            ugeMessages.LoadMenuVisible = false;
            // Both buttons go on the grid's utbColumns toolbar; their keys are what
            // ugeMessages_ToolClick switches on.
            AddTool("btnMarkRead", "Прочитано", "Отметить сообщение прочитанным", Properties.Resources.openmail);
            AddTool("btnOpenAttachment", "Вложение", "Открыть вложение сообщения", Properties.Resources.clip);
            ugeMessages.utmMain.Tools["DeleteSelectedRows"].SharedProps.ToolTipText = "Удалить сообщение";
            ugeMessages.OnGetGridColumnsState += ugeMessages_OnGetGridColumnsState;
            // A refresh only asks the manager to fetch again. The grid gets the new table later,
            // when the manager's event reaches ShowMessages through the navigation panel.
            ugeMessages.OnRefreshData += delegate { messageManager.Activate(); return true; };
            ugeMessages.OnDeleteDataSource += ugeMessages_OnDeleteDataSource;
            ugeMessages.ToolClick += ugeMessages_ToolClick;
            // Binds whatever the manager already holds, so the list is filled before the first
            // fetch after opening completes.
            ShowMessages();
        }

        private void AddTool(string key, string caption, string toolTip, System.Drawing.Image image)
        {
            ButtonTool tool = new ButtonTool(key);
            tool.SharedProps.Caption = caption;
            tool.SharedProps.ToolTipText = toolTip;
            tool.SharedProps.AppearancesSmall.Appearance.Image = image;
            ugeMessages.utmMain.Tools.Add(tool);
            ugeMessages.utmMain.Toolbars["utbColumns"].Tools.AddTool(key);
        }

        public override void Activate(bool activated)
        {
            // Each time the tab becomes active, messages are fetched again.
            base.Activate(activated);
            if (activated)
                messageManager.Activate();
        }

        /// <summary>
        /// Показывает последние полученные сообщения.
        /// </summary>
        internal void ShowMessages()
        {
            // Binds the manager's table directly and does not copy it.
            ugeMessages.DataSource = messageManager.MessagesTable;
        }

        private GridColumnsStates ugeMessages_OnGetGridColumnsState(object sender)
        {
            GridColumnsStates states = new GridColumnsStates();
            // Pairs of column name and caption; the row order is the order in which states are
            // added.
            string[,] columns =
            {
                { "ID", "ID" }, { "Subject", "Тема" }, { "Body", "Текст" }, { "Sender", "Отправитель" },
                { "DateTimeOfCreation", "Дата" }, { "MessageStatus", "Состояние" },
                { "MessageImportance", "Важность" }, { "AttachmentName", "Вложение" }
            };
            for (int i = 0; i < columns.GetLength(0); i++)
            {
                GridColumnState state = new GridColumnState();
                state.ColumnName = columns[i, 0];
                state.ColumnCaption = columns[i, 1];
                // Only the first row, ID, is hidden.
                state.IsHiden = i == 0;
                states.Add(columns[i, 0], state);
            }
            return states;
        }

        private void ugeMessages_ToolClick(object sender, ToolClickEventArgs e)
        {
            // A negative ID means no row is active, and then neither button does anything.
            int messageId = UltraGridHelper.GetActiveID(ugeMessages.ugData);
            if (messageId < 0)
                return;
            switch (e.Tool.Key)
            {
                case "btnMarkRead":
                    // After the status changes, the messages are fetched again so the list and the
                    // new-message counts update.
                    messageManager.UpdateMessage(messageId, MessageStatus.Read);
                    messageManager.Activate();
                    break;
                case "btnOpenAttachment":
                    OpenAttachment(messageId);
                    break;
            }
        }

        private void ugeMessages_OnDeleteDataSource(object sender)
        {
            int messageId = UltraGridHelper.GetActiveID(ugeMessages.ugData);
            // When no row is selected, the question is never shown; the message is deleted only on
            // Yes.
            if (messageId < 0 || MessageBox.Show(Workplace.WindowHandle, "Удалить сообщение?", "Сообщения",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            messageManager.DeleteMessage(messageId);
            messageManager.Activate();
        }

        /// <summary>
        /// Сохраняет вложение в папку временных файлов и открывает его приложением, связанным с
        /// его типом.
        /// </summary>
        private void OpenAttachment(int messageId)
        {
            // A null result means the message has no attachment.
            MessageAttachmentDTO attachment = messageManager.GetMessageAttachment(messageId);
            if (attachment == null)
            {
                MessageBox.Show(Workplace.WindowHandle, "У сообщения нет вложения.", "Сообщения", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // CreateDirectory does nothing if the folder already exists.
            string folder = Path.Combine(Path.GetTempPath(), "GarvefenFM", "Attachments");
            Directory.CreateDirectory(folder);
            // GetFileName drops any directory part of DocumentName, so the file always lands in
            // this folder. A second attachment with the same name overwrites the first.
            string path = Path.Combine(folder, Path.GetFileName(attachment.DocumentName));
            File.WriteAllBytes(path, attachment.Document);
            try
            {
                // Starting a file path opens it with the application registered for its type.
                Process.Start(path);
            }
            catch (Win32Exception ex)
            {
                // The file stays on disk when it cannot be opened, so its path is shown to the
                // user.
                MessageBox.Show(Workplace.WindowHandle, string.Format("Вложение сохранено в файл {0}, но открыть его не удалось: {1}", path, ex.Message),
                    "Сообщения", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
