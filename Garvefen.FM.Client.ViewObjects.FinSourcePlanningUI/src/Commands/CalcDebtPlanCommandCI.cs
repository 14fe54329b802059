/*
 * Variant of CalcAcquittanceMainPlanCommand whose only change is a fixed detailKey set after
 * construction.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalcDebtPlanCommandCI : CalcAcquittanceMainPlanCommand
    {
        public CalcDebtPlanCommandCI() : base() 
        {
            detailKey = "fa3aea1c-e4eb-4fbf-9de4-934caa850749";
        }
    }
}
