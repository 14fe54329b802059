// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The global constants of the scheme: the table GlobalConsts.
    /// </summary>
    internal class GlobalConstsManager : IGlobalConstsManager
    {
        private readonly GlobalConstsCollection consts;

        public GlobalConstsManager(Scheme scheme)
        {
            consts = new GlobalConstsCollection(scheme);
        }

        public IGlobalConstsCollection Consts
        {
            get { return consts; }
        }
    }
}
