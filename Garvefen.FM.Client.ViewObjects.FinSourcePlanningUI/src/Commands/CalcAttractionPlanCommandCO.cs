/*
 * Passes the caption to CalcAttractionPlanCommand, then assigns this variant's own fixed detailKey
 * string.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalcAttractionPlanCommandCO : CalcAttractionPlanCommand
    {
        public CalcAttractionPlanCommandCO(string caption)
            : base(caption)
        {
            detailKey =  "91843930-59a1-439a-ae0c-d637f5ddbb81";
        }

    }
}
