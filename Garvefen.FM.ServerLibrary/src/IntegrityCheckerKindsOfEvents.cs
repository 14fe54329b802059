namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола проверки целостности схемы. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum IntegrityCheckerKindsOfEvents
    {
        Information = 1601,
        Error = 1602,
        CriticalError = 1603,
        Warning = 1604
    }
}
