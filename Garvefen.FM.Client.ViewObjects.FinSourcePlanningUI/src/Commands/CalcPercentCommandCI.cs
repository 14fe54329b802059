/*
 * Variant of CalcPercentCommand whose constructor only sets its own fixed detailKey after the base
 * runs.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalcPercentCommandCI : CalcPercentCommand
    {
        public CalcPercentCommandCI()
            : base()
        {
            detailKey = "28385425-8d75-4558-ab5a-fd4c7576694a";
        }
    }
}
