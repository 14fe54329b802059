using System;
using System.Data;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Кредитные договоры (полученные или предоставленные): детали фактов привлечения и погашения,
    /// сервер расчетов планов, процентов и пени.
    /// </summary>
    public abstract class BaseCreditUI : FinSourcePlanningUI
    {
        protected BaseCreditUI(IFinSourceBaseService service, string key)
            : base(service, key)
        {
        }

        /// <summary>Ключ объекта факта привлечения.</summary>
        protected abstract string t_S_FactAttract { get; }

        /// <summary>Ключ объекта факта погашения основного долга.</summary>
        protected abstract string t_S_FactDebt { get; }

        /// <summary>Ключ ассоциации факта привлечения с договором.</summary>
        protected abstract string a_S_FactAttract { get; }

        /// <summary>Ключ ассоциации факта погашения с договором.</summary>
        protected abstract string a_S_FactDebt { get; }

        /// <summary>Сервер расчетов по активному договору (рублевый или валютный).</summary>
        public virtual FinSourcePlanningServer GetFinSourcePlanningServer()
        {
            return FinSourcePlanningServer.GetPlaningIncomesServer();
        }

        /// <summary>Есть ли у активного договора факт привлечения.</summary>
        internal virtual bool HasFactAttractionData()
        {
            return false;
        }

        internal override bool HasFacts()
        {
            return HasFactAttractionData();
        }
    }
}
