namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола удаления данных. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum DataCleanUpKindsOfEvents
    {
        DataCleanUpStart = 601,
        DataCleanUpInfo = 602,
        DataCleanUpWarning = 603,
        DataCleanUpSuccess = 604,
        DataCleanUpFail = 605,
        DataCleanUpError = 606,
        DataCleanUpCriticalError = 607,
        OtherModuleStart = 608,
        OtherModuleFinish = 609,
        OtherModuleFail = 610
    }
}
