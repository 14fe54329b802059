// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    public partial class Scheme
    {
        private MessageFactory messageFactory;

        public IMessageFactory MessageFactory
        {
            get { return messageFactory ?? (messageFactory = new MessageFactory(this)); }
        }
    }
}
