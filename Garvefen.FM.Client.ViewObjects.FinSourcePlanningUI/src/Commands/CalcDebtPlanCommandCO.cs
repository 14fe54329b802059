/*
 * Variant of CalcAcquittanceMainPlanCommand that only replaces detailKey with its own fixed
 * string.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalcDebtPlanCommandCO : CalcAcquittanceMainPlanCommand
    {
        public CalcDebtPlanCommandCO() : base() 
        {
            detailKey = "8ab4b2f9-0744-4661-bacf-7d491cb2706e";
        }
    }
}
