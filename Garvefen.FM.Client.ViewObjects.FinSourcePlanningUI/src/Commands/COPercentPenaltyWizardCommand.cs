/*
 * Specializes PercentPenaltyWizardCommand with its own fixed detailKey and IsMainDebt set to
 * false, both assigned after the base constructor has run.
 */
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.Workplace.Gui;

using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{ 
    public class COPercentPenaltyWizardCommand : PercentPenaltyWizardCommand
    {
        public COPercentPenaltyWizardCommand() : base()
        {        
            detailKey = "108dc860-fec9-4df5-85f0-cd02dfc88bf7";

            IsMainDebt = false;
        }
    }
}
