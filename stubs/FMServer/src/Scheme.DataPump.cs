// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The data pump: the registry of pump programs, their runs and schedules.
    /// </summary>
    public partial class Scheme
    {
        private readonly object dataPumpSync = new object();
        private DataPumpManager dataPumpManager;

        public IDataPumpManager DataPumpManager
        {
            get
            {
                lock (dataPumpSync)
                    return dataPumpManager ?? (dataPumpManager = new DataPumpManager(this));
            }
        }
    }
}
