using System;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Запуск каждые DayPeriod дней.</summary>
    [Serializable]
    public class DailySchedule
    {
        public int DayPeriod { get; set; }
    }
}
