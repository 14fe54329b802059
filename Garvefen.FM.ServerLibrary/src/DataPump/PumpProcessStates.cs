namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Состояния программы закачки. Этапы идут подряд от предпросмотра до проверки данных, их
    /// значения - цифры в тегах кнопок и картинок этапов; у этапа несколько имен. Прочие
    /// состояния лежат вне этого диапазона; Stop, Pause и Skip, записанные в
    /// IDataPumpProgress.State, - команды текущему этапу.
    /// </summary>
    public enum PumpProcessStates
    {
        /// <summary>Закачка ожидает запуска этапа.</summary>
        Empty = 0,
        Waiting = 0,

        PreviewData = 1,
        UserPreview = 1,
        predView = 1,

        PumpData = 2,
        Pump = 2,
        pumpData = 2,

        ProcessData = 3,
        Process = 3,
        processData = 3,

        AssociateData = 4,
        Associate = 4,
        matchData = 4,

        ProcessCube = 5,
        ActionQueue = 5,
        processCube = 5,

        CheckData = 6,
        UserCheckData = 6,
        checkData = 6,

        Finished = 7,
        Break = 8,
        Warnings = 9,

        Stopped = 10,
        Stop = 10,

        Error = 11,
        Pause = 12,
        Skip = 13,

        /// <summary>Удаление данных закачки.</summary>
        DeleteData = 14,
        DeletePumpData = 14
    }
}
