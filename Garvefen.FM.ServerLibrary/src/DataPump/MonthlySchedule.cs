using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Запуск в месяцы Months (январь - 0) по числу или по дню недели.</summary>
    [Serializable]
    public class MonthlySchedule
    {
        public MonthlySchedule()
        {
            Months = new List<int>();
        }

        public MonthlyScheduleKind MonthlyScheduleKind { get; set; }

        /// <summary>MonthlyByDayNumbers или MonthlyByWeekDays.</summary>
        [XmlElement(typeof(MonthlyByDayNumbers)), XmlElement(typeof(MonthlyByWeekDays))]
        public object Schedule { get; set; }

        public List<int> Months { get; set; }
    }
}
