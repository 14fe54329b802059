/*
 * Guarantee-issued fact entity that adds document, organization and other reference details to the
 * shared guarantee amounts. DomainMapping maps each property by name in the callback passed to
 * GuaranteeFact.
 */
namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Гарантии предоставленные (f_S_SchBGuarantissued).
    /// </summary>
    public class F_S_SchBGuarantissued : DebtorBookGuaranteeFactBase
    {
        public virtual int? PumpID { get; set; }
        public virtual string RegNum { get; set; }
        public virtual string Num { get; set; }
        public virtual string Occasion { get; set; }
        /// <summary>
        /// DateDoc, StartDate and EndDate are strings, while Sum is a nullable decimal.
        /// </summary>
        public virtual string DateDoc { get; set; }
        public virtual decimal? Sum { get; set; }
        public virtual string Regress { get; set; }
        public virtual string Collateral { get; set; }
        public virtual string FurtherConvention { get; set; }
        public virtual string StartDate { get; set; }
        public virtual string EndDate { get; set; }
        /// <summary>
        /// The Ref properties are plain nullable int columns rather than ManyToOne associations, so
        /// no related entity is loaded through them.
        /// </summary>
        public virtual int? RefOrganizations { get; set; }
        public virtual int? RefOrganizationsPlan3 { get; set; }
        public virtual int? RefOKV { get; set; }
        public virtual int? RefTypeContract { get; set; }
        public virtual bool FromFinSource { get; set; }
    }
}
