// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Server
{
    public partial class Scheme
    {
        private TemplatesRepository templatesRepository;

        public ITemplatesService TemplatesService
        {
            get { return templatesRepository ?? (templatesRepository = new TemplatesRepository(this)); }
        }
    }
}
