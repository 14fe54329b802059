using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Перечень праздников: нерабочие дни, на которые не назначаются платежи; записи по дате.
    /// </summary>
    public class HolydaysUI : ReferenceUI
    {
        public HolydaysUI(IEntity entity)
            : base(entity)
        {
            dataQuery = "ID is not null order by DateHoliday";
        }
    }
}
