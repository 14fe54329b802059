namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола обработки данных. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum DataProcessingKindsOfEvents
    {
        DataProcessingStart = 501,
        DataProcessingInfo = 502,
        DataProcessingWarning = 503,
        DataProcessingSuccess = 504,
        DataProcessingFail = 505,
        DataProcessingError = 506,
        DataProcessingCriticalError = 507,
        OtherModuleStart = 508,
        OtherModuleFinish = 509,
        OtherModuleFail = 510
    }
}
