using System;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Запуск в число Day месяца.</summary>
    [Serializable]
    public class MonthlyByDayNumbers
    {
        public int Day { get; set; }
    }
}
