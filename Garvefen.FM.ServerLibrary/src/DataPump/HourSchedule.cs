using System;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Запуск каждые HourPeriod часов.</summary>
    [Serializable]
    public class HourSchedule
    {
        public int HourPeriod { get; set; }
    }
}
