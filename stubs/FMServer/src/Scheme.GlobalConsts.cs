// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    public partial class Scheme
    {
        private GlobalConstsManager globalConstsManager;

        public IGlobalConstsManager GlobalConstsManager
        {
            get { return globalConstsManager ?? (globalConstsManager = new GlobalConstsManager(this)); }
        }
    }
}
