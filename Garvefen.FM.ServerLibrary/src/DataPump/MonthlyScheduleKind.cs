namespace Garvefen.FM.ServerLibrary
{
    public enum MonthlyScheduleKind
    {
        /// <summary>По числу месяца.</summary>
        ByDayNumbers,
        /// <summary>По дню недели заданной недели месяца.</summary>
        ByWeekDays
    }
}
