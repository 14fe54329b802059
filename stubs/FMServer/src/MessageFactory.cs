// Part of the stand-in for the FM application server, written for this project.
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The messages of the current user, in the table Messages; a user sees and changes only the
    /// messages addressed to him.
    /// </summary>
    internal class MessageFactory : IMessageFactory
    {
        private readonly Scheme scheme;

        public MessageFactory(Scheme scheme)
        {
            this.scheme = scheme;
        }

        public DataTable ReceiveMessages()
        {
            int userID = scheme.UsersManager.GetCurrentUserID();
            using (Database db = scheme.Warehouse.Open())
                return (DataTable)db.ExecQuery(
                    "select m.ID, m.Subject, m.Body, u.Name as Sender, m.DateTimeOfCreation, m.MessageStatus, m.MessageImportance, m.AttachmentName " +
                    "from Messages m left join Users u on u.ID = m.RefUserSender where m.RefUserRecipient = ? order by m.DateTimeOfCreation desc, m.ID desc",
                    QueryResultTypes.DataTable, db.CreateParameter("RefUserRecipient", userID));
        }

        public MessageAttachmentDTO GetMessageAttachment(int messageId)
        {
            int userID = scheme.UsersManager.GetCurrentUserID();
            using (Database db = scheme.Warehouse.Open())
            {
                DataTable table = (DataTable)db.ExecQuery(
                    "select AttachmentName, Attachment from Messages where ID = ? and RefUserRecipient = ? and Attachment is not null",
                    QueryResultTypes.DataTable, db.CreateParameter("ID", messageId), db.CreateParameter("RefUserRecipient", userID));
                if (table.Rows.Count == 0)
                    return null;
                return new MessageAttachmentDTO { DocumentName = System.Convert.ToString(table.Rows[0]["AttachmentName"]), Document = (byte[])table.Rows[0]["Attachment"] };
            }
        }

        public void UpdateMessageStatus(int messageId, MessageStatus status)
        {
            int userID = scheme.UsersManager.GetCurrentUserID();
            using (Database db = scheme.Warehouse.Open())
                db.ExecQuery("update Messages set MessageStatus = ? where ID = ? and RefUserRecipient = ?", QueryResultTypes.NonQuery,
                    db.CreateParameter("MessageStatus", (int)status), db.CreateParameter("ID", messageId), db.CreateParameter("RefUserRecipient", userID));
        }

        public void DeleteMessage(int messageId)
        {
            int userID = scheme.UsersManager.GetCurrentUserID();
            using (Database db = scheme.Warehouse.Open())
                db.ExecQuery("delete from Messages where ID = ? and RefUserRecipient = ?", QueryResultTypes.NonQuery,
                    db.CreateParameter("ID", messageId), db.CreateParameter("RefUserRecipient", userID));
        }
    }
}
