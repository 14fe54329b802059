using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.DataSourcesUI;
using Garvefen.FM.Client.ViewObjects.GlobalConstsUI;
using Garvefen.FM.Server;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinGrid;
using Xunit;
using WorkplaceForm = Garvefen.FM.Client.Workplace.Gui.Workplace;

namespace GarvefenFM.Tests
{
    /// <summary>
    /// The "Глобальные константы" panel: its pages, the constants in the database, the grid's rows.
    /// </summary>
    public sealed partial class WorkplaceSession
    {
        /// <summary>Page keys in the order of GlobalConstsTypes.</summary>
        private static readonly string[] constsPageKeys =
        {
            "976E81D7-AEA2-4e66-A583-9121B77D1324", "1F0EB52E-5A59-4a3c-BD58-0D5F02D9A235", "7B0506E4-5A8C-4c05-BC36-5A4FF0A3B471"
        };

        /// <summary>A session whose Workplace runs in developer mode or not.</summary>
        public WorkplaceSession(bool developerMode)
        {
            Scheme = new Scheme(databasePath);
            Workplace = new WorkplaceForm(Scheme, developerMode);
            Workplace.Show();
            Workplace.AddNavigation(new DataSourcesNavigation());
            Application.DoEvents();
        }

        /// <summary>Writes a constant to the database as the server keeps it.</summary>
        public void AddConst(int id, string name, string caption, object value, DataAttributeTypes valueType, GlobalConstsTypes type)
        {
            Exec("insert into GlobalConsts (ID, Name, Caption, Description, Value, ConstValueType, ConstCategory, ConstType) values (?, ?, ?, ?, ?, ?, ?, ?)",
                id, name, caption, "Описание " + name, Convert.ToString(value), (int)valueType, 0, (int)type);
        }

        /// <summary>Brings the panel forward (adding it at first use) and checks the page's item, as clicks do; returns the page's grid.</summary>
        public DataTable OpenConsts(GlobalConstsTypes type)
        {
            Button panelButton = AllControls(Workplace).OfType<Button>().FirstOrDefault(b => b.Text == "Глобальные константы");
            if (panelButton == null)
            {
                Workplace.AddNavigation(new GlobalConstsNavigation());
                panelButton = AllControls(Workplace).OfType<Button>().First(b => b.Text == "Глобальные константы");
            }
            panelButton.PerformClick();
            ((Button)Workplace.Controls.Find(constsPageKeys[(int)type], true)[0]).PerformClick();
            Application.DoEvents();
            return (DataTable)Grid.DataSource;
        }

        public DataTable ConstsTable
        {
            get { return (DataTable)Grid.DataSource; }
        }

        /// <summary>The grid row of the constant with this ID, made active as a click on it does.</summary>
        public UltraGridRow SelectConst(int id)
        {
            UltraGridRow row = Grid.ugData.Rows.First(r => Convert.ToInt32(r.Cells["ID"].Value) == id);
            Grid.ugData.ActiveRow = row;
            Application.DoEvents();
            return row;
        }

        /// <summary>Fills the values of a constant's row, as typing into its cells does.</summary>
        public static void FillConst(UltraGridRow row, string caption, object value, DataAttributeTypes valueType)
        {
            row.Cells["CAPTION"].Value = caption;
            row.Cells["DESCRIPTION"].Value = "Описание";
            row.Cells["VALUE"].Value = value;
            row.Cells["CONSTVALUETYPE"].Value = (int)valueType;
            row.Cells["CONSTCATEGORY"].Value = (int)GlobalConstCategories.Planning;
        }

        /// <summary>Texts of the message boxes answered by PressReading.</summary>
        public List<string> MessageTexts { get; } = new List<string>();

        /// <summary>Answers a message box with the button of that text, keeping the box's message in MessageTexts.</summary>
        public Action<Form> PressReading(string buttonText)
        {
            return dialog =>
            {
                MessageTexts.Add((string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog));
                Press(buttonText)(dialog);
            };
        }

        /// <summary>Moves the mouse onto the row selector of the row with this ID and right-clicks it, and clicks the menu item that opens.</summary>
        public void ShowConstAudit(int id, Action<Form> answer)
        {
            UltraGridRow row = SelectConst(id);
            DataGridView view = AllControls(Grid.ugData).OfType<DataGridView>().First();
            Rectangle selector = view.GetCellDisplayRectangle(-1, view.Rows.Cast<DataGridViewRow>().First(r => r.Tag == row).Index, false);
            MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Right, 1, selector.X + 3, selector.Y + 3, 0);
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { mouse });
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { mouse });
            ContextMenuStrip menu = (ContextMenuStrip)ActiveView.ViewCtrl.GetType().GetField("cmsAudit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ActiveView.ViewCtrl);
            Assert.True(menu.Visible);
            // A click on a menu item raises the menu's ItemClicked.
            Run(() => typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items["аудитToolStripMenuItem"]) }), answer);
        }

        /// <summary>The constants of the database, by ID.</summary>
        public DataTable StoredConsts()
        {
            return Query("select * from GlobalConsts order by ID");
        }
    }
}
