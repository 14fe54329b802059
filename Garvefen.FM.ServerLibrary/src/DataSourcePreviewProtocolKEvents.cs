namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола предпросмотра данных. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum DataSourcePreviewProtocolKEvents
    {
        BeginPreviewData = 701,
        InformationProcessing = 702,
        Warning = 703,
        EndPreviewData = 704,
        EndPreviewDataWithError = 705,
        Error = 706,
        CriticalError = 707,
        SourcePumpFileStart = 708,
        SourcePumpFileFinish = 709,
        SourcePumpFileFail = 710,
        OtherModuleStart = 711,
        OtherModuleFinish = 712,
        OtherModuleFail = 713
    }
}
