/*
 * Checks the inbox panel of the workplace session: its caption with counts of new and important
 * messages, receiving messages again when the tab is activated, marking a message read, deleting
 * one after confirmation, and saving an attachment to a temp folder. Each test seeds Messages
 * through the session, adds the panel and then opens the list. Actions that reload the list are
 * wrapped in ExpectMessages.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Garvefen.FM.ServerLibrary;
using Xunit;

namespace GarvefenFM.Tests
{
    public class MessagesTests
    {
        [Fact]
        public void TheMessagesOfTheUserAreReceivedWithTheCountsOfNewAndImportantOnes()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // From the counts asserted below, a second argument of 1 counts as new and 2 does
                // not; third-argument values 1 and 2 count as important and 3 does not.
                session.AddMessage("Новое важное", 1, 1);
                session.AddMessage("Новое обычное", 1, 3);
                session.AddMessage("Прочитанное очень важное", 2, 2);
                session.Exec("insert into Users (ID, Name) values (?, ?)", 99, "other");
                // A message for another user; the caption counts and the grid leave it out.
                session.Exec("insert into Messages (RefUserRecipient, Subject) values (?, ?)", 99, "Чужое");
                session.AddMessagesPanel();

                Assert.Equal("Входящие (новых: 2, важных: 2)", session.MessagesItemText);

                // Activating the tab receives the messages again.
                session.AddMessage("Пришло позже", 1, 3);
                DataTable shown = (DataTable)session.OpenMessages().DataSource;
                Assert.Equal(new[] { "Новое важное", "Новое обычное", "Пришло позже", "Прочитанное очень важное" }.OrderBy(s => s),
                    shown.Rows.Cast<DataRow>().Select(r => (string)r["Subject"]).OrderBy(s => s));
                // The message added after the panel was built shows only after the tab is opened
                // again, and the caption counts follow it.
                Assert.Equal("Входящие (новых: 3, важных: 2)", session.MessagesItemText);
            }
        }

        [Fact]
        public void MarkAMessageRead()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int messageID = session.AddMessage("Новое", 1, 2);
                session.AddMessagesPanel();
                session.OpenMessages();
                session.SelectMessage(messageID);

                session.ExpectMessages(() => session.Click("btnMarkRead"));

                // The status is checked in the table itself, not only in the grid.
                Assert.Equal((int)MessageStatus.Read, Convert.ToInt32(session.Query("select MessageStatus from Messages where ID = ?", messageID).Rows[0][0]));
                // An important message counts as important after it is read too.
                Assert.Equal("Входящие (новых: 0, важных: 1)", session.MessagesItemText);
            }
        }

        [Fact]
        public void DeleteAMessage()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int kept = session.AddMessage("Оставить");
                int deleted = session.AddMessage("Удалить");
                session.AddMessagesPanel();
                session.OpenMessages();
                session.SelectMessage(deleted);

                // Answering No keeps the row; the message is then selected again before the
                // confirmed delete.
                session.Click("DeleteSelectedRows", WorkplaceSession.Press("No"));
                session.SelectMessage(deleted);
                session.ExpectMessages(() => session.Click("DeleteSelectedRows", WorkplaceSession.Press("Yes")));

                // The row is removed both in the table and in the grid's data source.
                Assert.Equal(kept, Convert.ToInt32(session.Query("select ID from Messages").Rows.Cast<DataRow>().Single()[0]));
                Assert.Equal(kept, Convert.ToInt32(((DataTable)session.MessagesGrid.DataSource).Rows.Cast<DataRow>().Single()["ID"]));
            }
        }

        [Fact]
        public void OpenAnAttachment()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                byte[] content = Encoding.UTF8.GetBytes("Отчет за квартал");
                int withAttachment = session.AddMessage("С вложением", attachmentName: "report.txt", attachment: content);
                int without = session.AddMessage("Без вложения");
                session.AddMessagesPanel();
                session.OpenMessages();
                // The attachment is written under the temp folder by its own file name. Deleting
                // any leftover first makes sure a file from an earlier run cannot satisfy the
                // check.
                string path = Path.Combine(Path.GetTempPath(), "GarvefenFM", "Attachments", "report.txt");
                File.Delete(path);

                session.SelectMessage(without);
                // A message without an attachment only shows a message, and no file is written.
                session.Click("btnOpenAttachment", WorkplaceSession.Press("OK"));
                Assert.False(File.Exists(path));

                session.SelectMessage(withAttachment);
                // No program opens the file here, so a message says where it was saved.
                session.Click("btnOpenAttachment", WorkplaceSession.Press("OK"));
                Assert.Equal(content, File.ReadAllBytes(path));
            }
        }
    }
}
