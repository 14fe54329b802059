namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Суммы кредитов долговой книги (общие у f_S_SchBCreditincome и f_S_SchBCreditincomePos).
    /// </summary>
    public abstract class DebtorBookCreditFactBase : DebtorBookFactBase
    {
        /// <summary>0 - кредиты организаций, 1 - бюджетные кредиты.</summary>
        public virtual int? RefTypeCredit { get; set; }
        public virtual decimal? Attract { get; set; }
        public virtual decimal? Discharge { get; set; }
        public virtual decimal? PlanService { get; set; }
        public virtual decimal? FactService { get; set; }
        public virtual decimal? CapitalDebt { get; set; }
        public virtual decimal? ServiceDebt { get; set; }
        public virtual decimal? StaleDebt { get; set; }
    }
}
