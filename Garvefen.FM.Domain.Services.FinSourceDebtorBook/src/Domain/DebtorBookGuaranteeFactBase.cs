/*
 * Adds the nullable guarantee amounts shared by both guarantee fact entities to the common fact
 * base. DomainMapping maps each of these properties in GuaranteeFact, so a new property here needs
 * a matching line there.
 */
namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Суммы гарантий долговой книги (общие у f_S_SchBGuarantissued и f_S_SchBGuarantissuedPos).
    /// </summary>
    public abstract class DebtorBookGuaranteeFactBase : DebtorBookFactBase
    {
        public virtual decimal? UpDebt { get; set; }
        public virtual decimal? UpService { get; set; }
        public virtual decimal? DownDebt { get; set; }
        public virtual decimal? DownService { get; set; }
        public virtual decimal? DownGarant { get; set; }
        public virtual decimal? TotalDebt { get; set; }
        public virtual decimal? CapitalDebt { get; set; }
        public virtual decimal? ServiceDebt { get; set; }
        public virtual decimal? StalePrincipalDebt { get; set; }
        public virtual decimal? StaleGarantDebt { get; set; }
    }
}
