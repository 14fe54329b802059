/*
 * Opens the penalty wizard for the principal debt. The shared base sets the key and caption and
 * shows CalculatePenaltiesWizard modally for the active row; the two subclasses only add their own
 * detailKey.
 */
using System.Data;

using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.Workplace.Gui;

using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class DebtPenaltyWizardCommand : PenaltyWizardCommand
    {
        /// <summary>
        /// Because the constructor is protected, only subclasses can create it, so both subclasses
        /// share this key.
        /// </summary>
        protected DebtPenaltyWizardCommand() 
        {
            key = "DebtPenaltyWizardCommand";
            caption = "Мастер начисления пени по основному долгу";
        }

        protected override void ShowWizard(FinSourcePlanningServer planningServer, DataRow activeRow)
        {
            // Passes FinSourcePlanningNavigation.BaseYear and true; ShowDialog blocks until the
            // wizard closes.
            CalculatePenaltiesWizard wizard = new CalculatePenaltiesWizard(planningServer, activeRow, FinSourcePlanningNavigation.BaseYear, true);            
            wizard.ShowDialog();
        }
    }

    public class DebtPenaltyWizardCommandCI : DebtPenaltyWizardCommand
    {
        public DebtPenaltyWizardCommandCI()
        {
            detailKey = "c6bb91cb-b301-4b0f-97e7-b4985985ead7";
        }
    }

    public class DebtPenaltyWizardCommandCO : DebtPenaltyWizardCommand
    {
        public DebtPenaltyWizardCommandCO()
        {
            detailKey = "2c6eed78-f5c7-4e6c-9eed-1243803f6c94";
        }
    }
}
