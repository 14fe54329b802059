namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола сверки данных. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum VerificationKindsOfEvents
    {
        VerificationStart = 401,
        VerificationInfo = 402,
        VerificationWarning = 403,
        VerificationSuccess = 404,
        VerificationFail = 405,
        VerificationError = 406,
        VerificationCriticalError = 407,
        OtherModuleStart = 408,
        OtherModuleFinish = 409,
        OtherModuleFail = 410
    }
}
