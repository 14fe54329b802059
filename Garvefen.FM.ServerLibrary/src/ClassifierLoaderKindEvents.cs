namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола классификаторов и протокола источников данных. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum ClassifierLoaderKindEvents
    {
        cleInform = 1001,
        cleWarning = 1002,
        cleError = 1003,
        cleFatalError = 1004,
        cleBeginSetHier = 1005,
        cleEndSetHierSuccess = 1006,
        cleEndSetHierError = 1007,
        cleBeginClearData = 1008,
        cleBeginImport = 1009,
        cleMakeMatching = 1010,
        cleSuccess = 1011,
        fcVariantCopy = 100401,
        fcVariantClose = 100402,
        fcVariantOpen = 100403,
        fcVariantDelete = 100404,
        fcSourceChanged = 100405,
        fcSourceUnchanged = 100406,
        fcSourceDelete = 100407
    }
}
