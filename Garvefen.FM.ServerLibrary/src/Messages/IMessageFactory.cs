using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Сообщения пользователя текущего подключения.
    /// </summary>
    public interface IMessageFactory
    {
        /// <summary>
        /// Сообщения пользователя: ID, Subject, Body, Sender, DateTimeOfCreation, MessageStatus,
        /// MessageImportance (1 - очень важное, 2 - важное, 3 - обычное, 4 - неважное), AttachmentName.
        /// </summary>
        DataTable ReceiveMessages();

        /// <summary>
        /// Вложение сообщения или null, если его нет.
        /// </summary>
        MessageAttachmentDTO GetMessageAttachment(int messageId);

        void UpdateMessageStatus(int messageId, MessageStatus status);

        void DeleteMessage(int messageId);
    }
}
