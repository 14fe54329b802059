using System;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI;
using Infragistics.Win.UltraWinGrid;

namespace GarvefenFM.Tests
{
    /// <summary>The guarantees of the "ПСП" panel (FinSourcePlanningUI): the guarantee view, its details and commands.</summary>
    public sealed partial class WorkplaceSession
    {
        public const string GuaranteesKey = "042556fd-89a9-4b44-bc3e-2e645560a6bf_if";

        /// <summary>Adds the panel and clicks its guarantees item; the guarantee view is the active tab.</summary>
        public FinSourcePlanningUI OpenGuarantees()
        {
            if (creditsPanel == null)
            {
                creditsPanel = new FinSourcePlanningNavigation();
                Workplace.AddNavigation(creditsPanel);
            }
            Workplace.SwitchTo(creditsPanel.Caption);
            Application.DoEvents();
            ((Button)creditsPanel.Controls.Find(GuaranteesKey, true).Single()).PerformClick();
            Application.DoEvents();
            return Guarantees;
        }

        public FinSourcePlanningUI Guarantees
        {
            get { return (FinSourcePlanningUI)ActiveView; }
        }

        public UltraGridEx GuaranteesGrid
        {
            get { return Guarantees.ViewCtrl.ugeCls; }
        }

        /// <summary>Makes the guarantee of this ID the active row.</summary>
        public void SelectGuarantee(int id)
        {
            GuaranteesGrid.ugData.ActiveRow = GuaranteesGrid.ugData.Rows.First(r => Convert.ToInt32(r.Cells["ID"].Value) == id);
            Application.DoEvents();
        }

        /// <summary>Clicks a command of the guarantees toolbar (in its menus too).</summary>
        public void GuaranteeCommand(string key, params Action<Form>[] answers)
        {
            ToolStripItem item = AllControls(Guarantees.ViewCtrl).OfType<ToolStrip>().SelectMany(t => AllItems(t.Items)).First(i => i.Name == key);
            Run(() => item.PerformClick(), answers);
        }

        /// <summary>The selected tab of the guarantee detail with this entity key.</summary>
        public UltraGridEx GuaranteeDetail(string detailKey)
        {
            Guarantees.GetDetailTab(detailKey).Selected = true;
            Application.DoEvents();
            return Guarantees.GetDetailGridEx(detailKey);
        }
    }
}
