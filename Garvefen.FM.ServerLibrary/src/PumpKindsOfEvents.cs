namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола закачки данных. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum PumpKindsOfEvents
    {
        PumpStart = 101,
        PumpInfo = 102,
        PumpWarning = 103,
        PumpSuccess = 104,
        PumpFail = 105,
        PumpError = 106,
        PumpCriticalError = 107,
        FileImportStart = 108,
        FileImportFinish = 109,
        FileImportFailed = 110,
        OtherModuleStart = 111,
        OtherModuleFinish = 112,
        OtherModuleFail = 113
    }
}
