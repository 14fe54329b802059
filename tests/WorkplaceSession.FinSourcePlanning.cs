using System;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI;
using Infragistics.Win.UltraWinGrid;

namespace GarvefenFM.Tests
{
    /// <summary>The "ПСП" panel (FinSourcePlanningUI): its explorer items, variant button and the classifier views it opens.</summary>
    public sealed partial class WorkplaceSession
    {
        public const string VariantKey = "94a75cd5-351c-41dc-8962-a9ffc80c4419";

        private FinSourcePlanningNavigation finSourcePlanning;

        /// <summary>Adds the panel (once) and shows it, as a click on its button does.</summary>
        public FinSourcePlanningNavigation FinSourcePlanning()
        {
            if (finSourcePlanning == null)
            {
                finSourcePlanning = new FinSourcePlanningNavigation();
                Workplace.AddNavigation(finSourcePlanning);
            }
            Workplace.SwitchTo(finSourcePlanning.Caption);
            Application.DoEvents();
            return finSourcePlanning;
        }

        /// <summary>The text of a control of the panel (a variant label).</summary>
        public string PanelText(string name)
        {
            return FinSourcePlanning().Controls.Find(name, true)[0].Text;
        }

        /// <summary>The item button of the panel, expanding its collapsed group first; null if the item is not shown.</summary>
        public Button PanelItem(string key)
        {
            Control panel = FinSourcePlanning();
            Label references = AllControls(panel).OfType<Label>().FirstOrDefault(l => l.Text == "Справочники");
            if (panel.Controls.Find(key, true).Length == 0 && references != null)
                ClickControl(references);
            return (Button)panel.Controls.Find(key, true).FirstOrDefault();
        }

        /// <summary>Clicks an explorer item; each dialog that opens meanwhile gets the next answer.</summary>
        public void OpenItem(string key, params Action<Form>[] answers)
        {
            Button item = PanelItem(key);
            Run(() => item.PerformClick(), answers);
        }

        /// <summary>The records grid of the classifier view of the active tab.</summary>
        public UltraGridEx ClsGrid
        {
            get { return (UltraGridEx)ActiveView.ViewCtrl.Controls.Find("ugeCls", true)[0]; }
        }

        public UltraGridRow ClsRow(int id)
        {
            UltraGridRow row = ClsGrid.ugData.Rows.First(r => Convert.ToInt32(r.Cells["ID"].Value) == id);
            ClsGrid.ugData.ActiveRow = row;
            Application.DoEvents();
            return row;
        }

        /// <summary>Answers the classifier picker with the record of this ID.</summary>
        public static Action<Form> ChooseRecord(int id)
        {
            return dialog =>
            {
                DataGridView grid = AllControls(dialog).OfType<DataGridView>().Single();
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToInt32(r.Cells["ID"].Value) == id);
                grid.CurrentCell = row.Cells["ID"];
                Press("Выбрать")(dialog);
            };
        }
    }
}
