namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Планировщик запуска закачек по расписанию.</summary>
    public interface IPumpScheduler
    {
        /// <summary>Расписание программы (новое, без расписания, если его не задавали).</summary>
        ScheduleSettings LoadScheduleSettings(string programIdentifier);

        void SaveScheduleSettings(string programIdentifier, ScheduleSettings scheduleSettings);

        /// <summary>Изменено расписание программы (ключ программы).</summary>
        event GetStringDelegate ScheduleIsChanged;
    }
}
