// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The pump engine of the server: the programs of the table PumpRegistry, one progress object
    /// each (its stages run on a thread of their own), and their schedules. The files of a
    /// program lie in its folder under the setting DataPumpDirectory (relative to the program's
    /// folder), else under the folder "&lt;database file name&gt;.DataPump" beside the database file.
    /// </summary>
    internal class DataPumpManager : IDataPumpManager, IDataPumpInfo
    {
        private readonly Scheme scheme;
        private readonly PumpRegistry registry;
        private readonly PumpScheduler scheduler;
        private readonly Dictionary<string, DataPumpProgress> progresses = new Dictionary<string, DataPumpProgress>();

        public DataPumpManager(Scheme scheme)
        {
            this.scheme = scheme;
            string setting = ConfigurationManager.AppSettings["DataPumpDirectory"];
            registry = new PumpRegistry(scheme, string.IsNullOrEmpty(setting)
                ? Path.ChangeExtension(scheme.Warehouse.DatabasePath, ".DataPump")
                : Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting)));
            scheduler = new PumpScheduler(scheme);
        }

        public IPumpScheduler PumpScheduler
        {
            get { return scheduler; }
        }

        public IDataPumpInfo DataPumpInfo
        {
            get { return this; }
        }

        public IPumpRegistry PumpRegistry
        {
            get { return registry; }
        }

        /// <summary>The progress of a program of the registry.</summary>
        public IDataPumpProgress this[string programIdentifier]
        {
            get { return Progress(programIdentifier); }
        }

        public string StartPumpProgram(string programIdentifier, PumpProcessStates state, string userParams)
        {
            if (!scheme.UsersManager.CheckPermissionForSystemObject(programIdentifier, 14001, false))
                return "Нет прав на запуск закачки.";
            return Progress(programIdentifier).Start(state, userParams);
        }

        public string DeleteData(string programIdentifier, int pumpHistoryId, int dataSourceId)
        {
            if (!scheme.UsersManager.CheckPermissionForSystemObject(programIdentifier, 14003, false))
                return "Нет прав на удаление данных закачки.";
            return Progress(programIdentifier).DeleteData(pumpHistoryId, dataSourceId);
        }

        private DataPumpProgress Progress(string programIdentifier)
        {
            lock (progresses)
            {
                DataPumpProgress progress;
                if (!progresses.TryGetValue(programIdentifier, out progress))
                {
                    PumpRegistryElement element = registry.Element(programIdentifier);
                    if (element == null)
                        throw new ArgumentException(string.Format("Программа закачки \"{0}\" не зарегистрирована.", programIdentifier), "programIdentifier");
                    progresses.Add(programIdentifier, progress = new DataPumpProgress(scheme, element));
                }
                return progress;
            }
        }
    }
}
