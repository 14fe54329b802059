// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The scheme's services of the consolidated budget forecast (ConsBudgetForecastUI).
    /// </summary>
    public partial class Scheme
    {
        private DisintRules disintRules;

        public IDisintRules DisintRules
        {
            get { return disintRules ?? (disintRules = new DisintRules(this)); }
        }
    }
}
