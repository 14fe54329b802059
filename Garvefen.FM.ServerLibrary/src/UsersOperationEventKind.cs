namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола действий пользователей; клиент передает их коды числом
    /// (40701 - протоколы перенесены в архив).
    /// </summary>
    public enum UsersOperationEventKind
    {
    }
}
