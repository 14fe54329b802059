namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Период запуска по расписанию; NoSchedule - разовый запуск.</summary>
    public enum SchedulePeriodicity
    {
        NoSchedule,
        Daily,
        Weekly,
        Monthly,
        Hour
    }
}
