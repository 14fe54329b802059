using System;
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Получение сообщений пользователя с сервера: по таймеру в фоне и по Activate.
    /// </summary>
    public interface ITimedMessageManager
    {
        /// <summary>Сообщения получены (событие приходит из фонового потока).</summary>
        event EventHandler OnReciveMessages;

        /// <summary>Начато получение сообщений.</summary>
        event EventHandler OnStartReciveMessages;

        /// <summary>Последние полученные сообщения.</summary>
        DataTable MessagesTable { get; }

        DateTime LastUpdate { get; }

        int NewMessagesCount { get; set; }

        int NewImportanceMessages { get; set; }

        /// <summary>Получает сообщения сейчас, не дожидаясь таймера.</summary>
        void Activate();

        void ReceiveMessages();

        MessageAttachmentDTO GetMessageAttachment(int messageId);

        void UpdateMessage(int messageId, MessageStatus status);

        void DeleteMessage(int messageId);
    }
}
