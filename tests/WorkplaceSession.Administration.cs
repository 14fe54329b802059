using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.AdministrationUI;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>The "Администрирование" panel: its explorer items, toolbar and the view it opens.</summary>
    public sealed partial class WorkplaceSession
    {
        public const string GroupsKey = "FFA006FE-2303-421a-AF50-125030E0B395";
        public const string UsersKey = "9DB8F522-0800-44db-A686-C93D9054F98C";
        public const string ObjectsKey = "92224422-C6C7-4010-90BE-E34D99B0DA8F";
        public const string SessionsKey = "9522B26F-3543-49f8-BF0C-C20C44FF3698";
        public const string OrgsKey = "D88EED65-54B1-4b07-A233-9025EF8B9697";
        public const string DepartmentsKey = "7A7EFFBC-F96C-4a93-B2BD-3F95BC79A2AF";
        public const string TaskKindsKey = "4DB25563-2039-47e3-A132-92DF6BCD7D79";

        private AdministrationNavigation administration;

        /// <summary>Adds the panel (once) and shows it, as a click on its button does.</summary>
        public AdministrationNavigation Administration()
        {
            if (administration == null)
            {
                administration = new AdministrationNavigation();
                Workplace.AddNavigation(administration);
            }
            Workplace.SwitchTo("Администрирование");
            Application.DoEvents();
            return administration;
        }

        /// <summary>Clicks the explorer item (expanding "Справочники" first if needed) and returns the view of the tab.</summary>
        public AdministrationView OpenAdmin(string key)
        {
            Control panel = Administration();
            if (panel.Controls.Find(key, true).Length == 0)
                ClickControl(AllControls(panel).OfType<Label>().First(l => l.Text == "Справочники"));
            ((Button)panel.Controls.Find(key, true)[0]).PerformClick();
            Application.DoEvents();
            return AdminView;
        }

        public AdministrationView AdminView
        {
            get { return (AdministrationView)ActiveView.ViewCtrl; }
        }

        /// <summary>Clicks a tool of the grid; each dialog that opens meanwhile gets the next answer.</summary>
        public void ClickIn(UltraGridEx grid, string toolKey, params Action<Form>[] answers)
        {
            ToolStripItem tool = grid.Controls.Find("utbMain", true).Concat(grid.Controls.Find("utbColumns", true))
                .Cast<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Name == toolKey);
            Assert.True(tool.Visible && tool.Enabled, toolKey);
            Run(() => ((ToolStripButton)tool).PerformClick(), answers);
        }

        /// <summary>Clicks a button of the panel's export and import toolbar.</summary>
        public void ClickAdminTool(string toolKey, params Action<Form>[] answers)
        {
            ToolStripItem tool = Administration().Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Name == toolKey);
            Run(() => ((ToolStripButton)tool).PerformClick(), answers);
        }

        /// <summary>The grid row whose column has this value, made active as a click on it does.</summary>
        public static UltraGridRow SelectRow(UltraGridEx grid, string column, object value)
        {
            UltraGridRow row = grid.ugData.Rows.First(r => Equals(Convert.ToString(r.Cells[column].Value), Convert.ToString(value)));
            grid.ugData.ActiveRow = row;
            Application.DoEvents();
            return row;
        }

        /// <summary>Answers a file dialog with this path.</summary>
        public static Action<Form> ChooseFile(string path)
        {
            return dialog =>
            {
                AllControls(dialog).OfType<ComboBox>().First(c => c.Name == "fileNameComboBox" || c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                AllControls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open").PerformClick();
            };
        }

        private static void ClickControl(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }
    }
}
