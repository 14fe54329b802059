/*
 * Variant of CalcPercentCommand that differs only by the fixed detailKey assigned in its
 * constructor.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalcPercentCommandCO : CalcPercentCommand
    {
        public CalcPercentCommandCO()
            : base()
        {
             detailKey = "927b4cbe-70a2-4fd4-b6bd-00b3daa8e6bc";
        }
    }
}
