/*
 * Passes the caption on to CalcAttractionPlanCommand, then gives this variant its own fixed
 * detailKey string.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalcAttractionPlanCommandCI : CalcAttractionPlanCommand
    {
        public CalcAttractionPlanCommandCI(string caption)
            : base(caption)
        {
            detailKey =  "389e43c5-dd23-45d6-bc00-73f9ef0eca71";
        }

    }
}
