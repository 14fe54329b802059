/*
 * Credit-received fact entity that adds contract details to the shared credit fact columns. Every
 * property is virtual, as NHibernate proxies need, and DomainMapping maps each one by name in the
 * callback passed to CreditFact.
 */
namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Кредиты полученные (f_S_SchBCreditincome).
    /// </summary>
    public class F_S_SchBCreditincome : DebtorBookCreditFactBase
    {
        public virtual string RegNum { get; set; }
        public virtual string Num { get; set; }
        public virtual System.DateTime? ContractDate { get; set; }
        public virtual string Occasion { get; set; }
        public virtual decimal? Sum { get; set; }
        public virtual string CreditPercent { get; set; }
        public virtual string Collateral { get; set; }
        public virtual string FurtherConvention { get; set; }
        /// <summary>
        /// StartDate, EndDate and FactDate are held as strings, unlike ContractDate, which is a
        /// nullable date.
        /// </summary>
        public virtual string StartDate { get; set; }
        public virtual string EndDate { get; set; }
        public virtual string FactDate { get; set; }
        public virtual int? RefTypeContract { get; set; }
        public virtual int? RefOrganizations { get; set; }
        public virtual bool FromFinSource { get; set; }
    }
}
