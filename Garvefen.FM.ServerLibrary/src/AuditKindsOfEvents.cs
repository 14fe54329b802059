namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола обмена сообщениями. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum AuditKindsOfEvents
    {
        NewMessageEvent = 1501,
        DelMessageEvent = 1502,
        CleaningMessages = 1503,
        NewCubesMessageEvent = 1504,
        UndefinedMessageEvent = 1505
    }
}
