using System.Data;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Данные расчета пени по договору: план, факт и валюта.
    /// </summary>
    public class Penalties
    {
        public Penalties(DataTable plan, DataTable fact, int refOKV)
        {
            Plan = plan;
            Fact = fact;
            RefOKV = refOKV;
        }

        public DataTable Plan { get; private set; }

        public DataTable Fact { get; private set; }

        public int RefOKV { get; private set; }
    }
}
