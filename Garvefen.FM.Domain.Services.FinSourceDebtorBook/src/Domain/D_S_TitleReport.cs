/*
 * Title-page details of a region's report, mapped by NHibernate and able to copy itself.
 */
namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Реквизиты титульного листа отчета района (d_S_TitleReport).
    /// </summary>
    public class D_S_TitleReport
    {
        public virtual int ID { get; set; }
        public virtual D_Regions_Analysis RefRegion { get; set; }
        public virtual string TitleManager { get; set; }

        public virtual D_S_TitleReport Copy()
        {
            // The shallow copy shares RefRegion with the original, and setting ID to zero makes it
            // count as a new, unsaved record.
            D_S_TitleReport copy = (D_S_TitleReport)MemberwiseClone();
            copy.ID = 0;
            return copy;
        }
    }
}
