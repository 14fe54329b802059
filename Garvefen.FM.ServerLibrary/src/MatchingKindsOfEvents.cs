namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола сопоставления классификаторов. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum MatchingKindsOfEvents
    {
        MatchingStart = 201,
        MatchingInfo = 202,
        MatchingWarning = 203,
        MatchingSuccess = 204,
        MatchingFail = 205,
        MatchingError = 206,
        MatchingCriticalError = 207,
        OtherModuleStart = 208,
        OtherModuleFinish = 209,
        OtherModuleFail = 210
    }
}
