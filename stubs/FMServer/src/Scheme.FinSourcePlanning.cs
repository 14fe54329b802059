// Part of the stand-in for the FM application server, written for this project.
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Server
{
    public partial class Scheme
    {
        private FinSourcePlanningFace finSourcePlanningFace;

        public IFinSourcePlanningFace FinSourcePlanningFace
        {
            get { return finSourcePlanningFace ?? (finSourcePlanningFace = new FinSourcePlanningFace(this)); }
        }
    }
}
