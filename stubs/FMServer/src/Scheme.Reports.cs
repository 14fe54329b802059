// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The reports tree of the scheme.
    /// </summary>
    public partial class Scheme
    {
        public IReportsTreeService ReportsTreeService
        {
            get { return new ReportsTreeService(this); }
        }
    }
}
