/*
 * Serializable pump schedule whose Schedule holds one of four period classes; XmlSerializer names
 * its element after the runtime type, picks the class back from that name on reading, and leaves
 * the element out when Schedule is null.
 */
using System;
using System.Xml.Serialization;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Расписание запуска программы закачки.</summary>
    [Serializable]
    public class ScheduleSettings
    {
        /// <summary>Расписание действует.</summary>
        public bool Enabled { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime StartTime { get; set; }

        public SchedulePeriodicity Periodicity { get; set; }

        /// <summary>Расписание периода: DailySchedule, WeeklySchedule, MonthlySchedule, HourSchedule или null.</summary>
        [XmlElement(typeof(DailySchedule)), XmlElement(typeof(WeeklySchedule)),
         XmlElement(typeof(MonthlySchedule)), XmlElement(typeof(HourSchedule))]
        public object Schedule { get; set; }
    }
}
