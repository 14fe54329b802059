using System;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Запуск в день недели Day (воскресенье - 0) недели месяца Week (первая - 0, последняя - 4).</summary>
    [Serializable]
    public class MonthlyByWeekDays
    {
        public int Day { get; set; }

        public int Week { get; set; }
    }
}
