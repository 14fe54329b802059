using System;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI;

namespace GarvefenFM.Tests
{
    /// <summary>The securities of the "ПСП" panel (FinSourcePlanningUI): the securities view and its commands.</summary>
    public sealed partial class WorkplaceSession
    {
        public const string CapitalKey = "799c95c4-1816-45dc-8faf-1326767c0a98_if";

        /// <summary>Adds the panel and clicks its securities item; the securities view is the active tab.</summary>
        public FinSourcePlanningUI OpenCapital()
        {
            if (creditsPanel == null)
            {
                creditsPanel = new FinSourcePlanningNavigation();
                Workplace.AddNavigation(creditsPanel);
            }
            Workplace.SwitchTo(creditsPanel.Caption);
            Application.DoEvents();
            ((Button)creditsPanel.Controls.Find(CapitalKey, true).Single()).PerformClick();
            Application.DoEvents();
            return (FinSourcePlanningUI)ActiveView;
        }

        public UltraGridEx CapitalGrid
        {
            get { return ((FinSourcePlanningUI)ActiveView).ViewCtrl.ugeCls; }
        }

        /// <summary>Clicks a command of the securities toolbar (in its menus too).</summary>
        public void CapitalCommand(string key, params Action<Form>[] answers)
        {
            ToolStripItem item = AllControls(((FinSourcePlanningUI)ActiveView).ViewCtrl).OfType<ToolStrip>()
                .SelectMany(t => AllItems(t.Items)).First(i => i.Name == key);
            Run(() => item.PerformClick(), answers);
        }
    }
}
