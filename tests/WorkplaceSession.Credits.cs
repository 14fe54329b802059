using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;

namespace GarvefenFM.Tests
{
    /// <summary>The credits of the "ПСП" panel (FinSourcePlanningUI): the credit views, their details and commands.</summary>
    public sealed partial class WorkplaceSession
    {
        public const string CreditIncomesBudKey = "d3a9668b-0a65-4a6a-bca6-090768c822d0_Bud_if";
        public const string CreditIncomesOrgKey = "d3a9668b-0a65-4a6a-bca6-090768c822d0_Org_if";
        public const string CreditIssuedBudKey = "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5_Bud_if";
        public const string CreditIssuedOrgKey = "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5_Org_if";

        private FinSourcePlanningNavigation creditsPanel;

        /// <summary>Adds the panel and clicks its credits item; the credit view is the active tab.</summary>
        public BaseCreditUI OpenCredits(string itemKey)
        {
            if (creditsPanel == null)
            {
                creditsPanel = new FinSourcePlanningNavigation();
                Workplace.AddNavigation(creditsPanel);
            }
            Workplace.SwitchTo(creditsPanel.Caption);
            Application.DoEvents();
            ((Button)creditsPanel.Controls.Find(itemKey, true).Single()).PerformClick();
            Application.DoEvents();
            return (BaseCreditUI)ActiveView;
        }

        public BaseCreditUI Credits
        {
            get { return (BaseCreditUI)ActiveView; }
        }

        /// <summary>The credits grid of the active tab.</summary>
        public UltraGridEx CreditsGrid
        {
            get { return Credits.ViewCtrl.ugeCls; }
        }

        /// <summary>Makes the credit of this ID the active row, as a click on it does.</summary>
        public UltraGridRow SelectCredit(int id)
        {
            UltraGridRow row = CreditsGrid.ugData.Rows.First(r => Convert.ToInt32(r.Cells["ID"].Value) == id);
            CreditsGrid.ugData.ActiveRow = row;
            Application.DoEvents();
            return row;
        }

        /// <summary>Clicks a command of the credits toolbar (in its menus too).</summary>
        public void CreditCommand(string key, params Action<Form>[] answers)
        {
            ToolStripItem item = AllControls(Credits.ViewCtrl).OfType<ToolStrip>().SelectMany(t => AllItems(t.Items)).First(i => i.Name == key);
            Run(() => item.PerformClick(), answers);
        }

        private static System.Collections.Generic.IEnumerable<ToolStripItem> AllItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
                if (dropDown != null)
                    foreach (ToolStripItem child in AllItems(dropDown.DropDownItems))
                        yield return child;
            }
        }

        /// <summary>The tab of the detail with this entity key, selected.</summary>
        public UltraGridEx Detail(string detailKey)
        {
            UltraTab tab = Credits.GetDetailTab(detailKey);
            tab.Selected = true;
            Application.DoEvents();
            return Credits.GetDetailGridEx(detailKey);
        }

        /// <summary>The rows shown by a grid.</summary>
        public static DataTable Shown(UltraGridEx grid)
        {
            return (DataTable)grid.DataSource;
        }

        /// <summary>Fills the fields of a dialog of credit parameters by name and presses "Готово".</summary>
        public static Action<Form> Fill(params object[] nameValues)
        {
            return dialog =>
            {
                for (int i = 0; i < nameValues.Length; i += 2)
                    SetField(dialog.Controls.Find((string)nameValues[i], true).Single(), nameValues[i + 1]);
                Press("Готово")(dialog);
            };
        }

        /// <summary>
        /// Goes through a wizard page by page: fills the fields of these names that the page shows,
        /// then presses "Далее >", on the last page "Готово". A combo of Infragistics takes the text
        /// of its item (or its own text, if it has no such item).
        /// </summary>
        public static Action<Form> Wizard(params object[] nameValues)
        {
            return dialog =>
            {
                try
                {
                    for (int page = 0; page < 10; page++)
                    {
                        for (int i = 0; i < nameValues.Length; i += 2)
                            foreach (Control field in dialog.Controls.Find((string)nameValues[i], true))
                                SetField(field, nameValues[i + 1]);
                        Button finish = AllControls(dialog).OfType<Button>().Single(b => b.Text == "Готово");
                        if (finish.Enabled)
                        {
                            finish.PerformClick();
                            return;
                        }
                        Press("Далее >")(dialog);
                    }
                }
                finally
                {
                    // A wizard that did not finish is closed, so that the test fails instead of waiting.
                    if (dialog.Visible)
                        dialog.Close();
                }
            };
        }

        private static void SetField(Control field, object value)
        {
            UltraComboEditor combo = field as UltraComboEditor;
            if (combo != null)
            {
                ValueListItem item = combo.Items.Cast<ValueListItem>().FirstOrDefault(i => i.DisplayText == (string)value);
                if (item != null)
                    combo.SelectedItem = item;
                else
                    combo.Text = (string)value;
            }
            else if (field is DateTimePicker)
                ((DateTimePicker)field).Value = (DateTime)value;
            else if (field is ComboBox && ((ComboBox)field).DropDownStyle == ComboBoxStyle.DropDownList)
                ((ComboBox)field).SelectedItem = value;
            else if (field is CheckBox)
                ((CheckBox)field).Checked = (bool)value;
            else
                field.Text = Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
