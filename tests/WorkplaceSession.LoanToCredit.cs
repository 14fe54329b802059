using System;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredit;

namespace GarvefenFM.Tests
{
    /// <summary>Replacing a bond loan with a credit (FinSourcePlanningUI): the calculator view and its toolbar.</summary>
    public sealed partial class WorkplaceSession
    {
        public const string LoanToCreditKey = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredit.LoanToCreditUI";

        /// <summary>Adds the panel and clicks its "Замена займа на кредит" item; returns the calculator's view.</summary>
        public LoanToCreditView OpenLoanToCredit()
        {
            if (creditsPanel == null)
            {
                creditsPanel = new FinSourcePlanningNavigation();
                Workplace.AddNavigation(creditsPanel);
            }
            Workplace.SwitchTo(creditsPanel.Caption);
            Application.DoEvents();
            ((Button)creditsPanel.Controls.Find(LoanToCreditKey, true).Single()).PerformClick();
            Application.DoEvents();
            return (LoanToCreditView)ActiveView.ViewCtrl;
        }

        /// <summary>Clicks a tool of the calculator's toolbar.</summary>
        public void LoanToCreditTool(string key, params Action<Form>[] answers)
        {
            ToolStripItem item = AllControls(ActiveView.ViewCtrl).OfType<ToolStrip>().SelectMany(t => AllItems(t.Items)).First(i => i.Name == key);
            Run(() => item.PerformClick(), answers);
        }

        /// <summary>Picks the item of this text in a drop-down list of the calculator's toolbar.</summary>
        public void LoanToCreditPick(string key, string text)
        {
            ToolStripComboBox box = AllControls(ActiveView.ViewCtrl).OfType<ToolStrip>().SelectMany(t => AllItems(t.Items))
                .OfType<ToolStripComboBox>().First(i => i.Name == key);
            box.SelectedIndex = box.Items.IndexOf(text);
            Application.DoEvents();
        }
    }
}
