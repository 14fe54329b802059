/*
 * Specializes PercentPenaltyWizardCommand: after the base constructor runs, the constructor
 * assigns a fixed detailKey string and sets IsMainDebt to false.
 */
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.Workplace.Gui;

using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CIPercentPenaltyWizardCommand : PercentPenaltyWizardCommand
    {
        public CIPercentPenaltyWizardCommand()
            : base()
        {            
            detailKey = "ae4a780e-c1a0-417c-a62a-ed163d2dbc11";

            IsMainDebt = false;
        }
    }
}
