/*
 * Differs from CalculatePenaltiesForPercentCommand only in detailKey, which is assigned after the
 * base constructor runs.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalculatePenaltiesPercentCreditIncomesCommand : CalculatePenaltiesForPercentCommand
    {
        public CalculatePenaltiesPercentCreditIncomesCommand()
            : base()
        {
            detailKey = "ae4a780e-c1a0-417c-a62a-ed163d2dbc11";
        }

    }
}
