// Part of the stand-in for the FM application server, written for this project.
using System;
using System.IO;
using System.Xml.Serialization;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The schedules of the pump programs, as XML in the table PumpSchedules. The stand-in keeps
    /// them; it starts no program by its schedule.
    /// </summary>
    internal class PumpScheduler : IPumpScheduler
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ScheduleSettings));
        private readonly Scheme scheme;

        public PumpScheduler(Scheme scheme)
        {
            this.scheme = scheme;
        }

        public event GetStringDelegate ScheduleIsChanged;

        public ScheduleSettings LoadScheduleSettings(string programIdentifier)
        {
            object settings;
            using (Database db = scheme.Warehouse.Open())
                settings = db.ExecQuery("select Settings from PumpSchedules where ProgramIdentifier = ?", QueryResultTypes.Scalar,
                    db.CreateParameter("ProgramIdentifier", programIdentifier));
            if (settings == null)
                return new ScheduleSettings { Periodicity = SchedulePeriodicity.NoSchedule, StartDate = DateTime.Today, StartTime = DateTime.Today.AddHours(DateTime.Now.Hour + 1) };
            using (StringReader reader = new StringReader((string)settings))
                return (ScheduleSettings)serializer.Deserialize(reader);
        }

        public void SaveScheduleSettings(string programIdentifier, ScheduleSettings scheduleSettings)
        {
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, scheduleSettings);
                using (Database db = scheme.Warehouse.Open())
                    db.ExecQuery("insert or replace into PumpSchedules (ProgramIdentifier, Settings) values (?, ?)", QueryResultTypes.NonQuery,
                        db.CreateParameter("ProgramIdentifier", programIdentifier), db.CreateParameter("Settings", writer.ToString()));
            }
            if (ScheduleIsChanged != null)
                ScheduleIsChanged(programIdentifier);
        }
    }
}
