using System.Collections.Generic;
using System.Linq;
using Garvefen.FM.Domain;
using Garvefen.FM.Domain.Reporitory.NHibernate;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook
{
    /// <summary>
    /// Соответствие районов разных лет по таблице сопоставления d_S_RegionMatchOperation.
    /// </summary>
    public class RegionsAccordanceService
    {
        /// <summary>
        /// Районы года sourceYear, соответствующие району regionId года targetYear.
        /// </summary>
        public List<int> GetRegionsByYear(int sourceYear, int regionId, int targetYear)
        {
            if (sourceYear == targetYear)
                return new List<int> { regionId };
            var matches = new NHibernateLinqRepository<D_S_RegionMatchOperation>().FindAll();
            // Сопоставление ведет от района прошлого года (RefRegionOld) к району нового (RefRegionNew).
            if (sourceYear < targetYear)
                return matches.Where(m => m.RefRegionNew.ID == regionId).Select(m => m.RefRegionOld.ID).ToList();
            return matches.Where(m => m.RefRegionOld.ID == regionId).Select(m => m.RefRegionNew.ID).ToList();
        }
    }
}
