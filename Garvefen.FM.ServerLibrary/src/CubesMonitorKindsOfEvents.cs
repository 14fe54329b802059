namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола перевода базы на новый год (монитора кубов). Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum CubesMonitorKindsOfEvents
    {
        Warning = 1401,
        Error = 1402,
        BeginSwitchYear = 1403,
        FinishSwitchYear = 1404
    }
}
