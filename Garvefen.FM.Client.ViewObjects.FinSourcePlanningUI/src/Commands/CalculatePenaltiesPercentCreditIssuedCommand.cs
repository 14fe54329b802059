/*
 * Same as its base class except detailKey, set after the base constructor and so replacing any
 * value it assigned.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalculatePenaltiesPercentCreditIssuedCommand : CalculatePenaltiesForPercentCommand
    {
        public CalculatePenaltiesPercentCreditIssuedCommand()
            : base()
        {
            detailKey = "108dc860-fec9-4df5-85f0-cd02dfc88bf7";
        }
    }
}
