using System;
using System.Collections.Generic;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Запуск каждую Week-ю неделю в дни WeekDays (воскресенье - 0).</summary>
    [Serializable]
    public class WeeklySchedule
    {
        public WeeklySchedule()
        {
            WeekDays = new List<int>();
        }

        public int Week { get; set; }

        public List<int> WeekDays { get; set; }
    }
}
