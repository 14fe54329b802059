namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Протокол действий пользователей.
    /// </summary>
    public interface IUsersOperationProtocol : IBaseProtocol
    {
        /// <summary>
        /// Записывает событие eventKind с сообщением infoMessage; userHost - машина пользователя.
        /// </summary>
        void WriteEventIntoUsersOperationProtocol(UsersOperationEventKind eventKind, string infoMessage, params string[] userHost);
    }
}
