namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Состояние этапа закачки: начальное (задано в очереди: в очереди, пропускается,
    /// заблокирован) и текущее (выполняется, закончен успешно или с ошибками). У состояния
    /// несколько имен.
    /// </summary>
    public enum StageState
    {
        /// <summary>В очереди, не выполнялся.</summary>
        NotExecuted = 0,
        InQueue = 0,
        NotStarted = 0,
        NotUnderControl = 0,

        /// <summary>В очереди, пропустить нельзя.</summary>
        UnderControl = 1,

        /// <summary>Пропускается.</summary>
        Exclude = 2,
        Skipped = 2,

        /// <summary>Заблокирован.</summary>
        Locked = 3,

        InProcess = 4,
        Executing = 4,

        /// <summary>Закончен успешно.</summary>
        Finished = 5,
        Executed = 5,
        Success = 5,
        Successfully = 5,

        /// <summary>Закончен с ошибками.</summary>
        Failed = 6,
        Error = 6,
        ClosedWithErrors = 6
    }
}
