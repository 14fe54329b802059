using System.Collections.Generic;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Собирает сообщения, которые сервер присылает во время длительной операции.
    /// </summary>
    public class RemoteMetod
    {
        private readonly List<string> messages = new List<string>();

        /// <summary>Сообщения в порядке поступления.</summary>
        public List<string> Messages
        {
            get { return messages; }
        }

        /// <summary>Принимает сообщение сервера.</summary>
        public void GetStrFromRemote(string message)
        {
            messages.Add(message);
        }
    }
}
