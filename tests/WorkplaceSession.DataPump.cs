using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.DataPumpUI;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>The "Закачка данных" panel: the list of pump programs and the control screen of the selected one.</summary>
    public sealed partial class WorkplaceSession
    {
        public const string PumpsKey = "DC76123D-734A-4541-B956-865413451545";

        /// <summary>Adds the panel, shows it and checks its item: the list of pump programs opens as a tab.</summary>
        public DataPumpsListUI OpenPumps()
        {
            DataPumpNavigation navigation = new DataPumpNavigation();
            Workplace.AddNavigation(navigation);
            Workplace.SwitchTo(navigation.Caption);
            ((Button)navigation.Controls.Find(PumpsKey, true)[0]).PerformClick();
            Application.DoEvents();
            return (DataPumpsListUI)ActiveView;
        }

        /// <summary>A file of the pump program for the year, in the program's folder.</summary>
        public string PumpFile(string programIdentifier, int year, string name, string text)
        {
            string folder = Path.Combine(Scheme.DataPumpManager.DataPumpInfo.PumpRegistry[programIdentifier].DataSourcesUNCPath, year.ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), text);
            return Path.Combine(folder, name);
        }

        /// <summary>Makes the program's row active in the list, as a click on it does.</summary>
        public void SelectPump(string programIdentifier)
        {
            UltraGrid registry = PumpControl<UltraGrid>("ugPumpRegistry");
            registry.ActiveRow = registry.Rows.First(r => (string)r.Cells["ProgramIdentifier"].Value == programIdentifier);
            Application.DoEvents();
        }

        /// <summary>A control of the list or of the shown pump screen, by name.</summary>
        public T PumpControl<T>(string name) where T : Control
        {
            return (T)ActiveView.ViewCtrl.Controls.Find(name, true).First(c => c is T);
        }

        /// <summary>Selects a tab of the pump screen (PumpRuling, PumpParams, Schedule, FileManager, ExecutedOps, Logs).</summary>
        public void SelectPumpTab(string key, params Action<Form>[] answers)
        {
            UltraTabControl tabs = AllControls(ActiveView.ViewCtrl).OfType<UltraTabControl>().First(t => t.Tabs.Exists("PumpRuling"));
            Run(() => tabs.SelectedTab = tabs.Tabs[key], answers);
        }

        /// <summary>Clicks a button of the pump screen.</summary>
        public void PressPump(string name, params Action<Form>[] answers)
        {
            Run(() => PumpControl<Button>(name).PerformClick(), answers);
        }

        /// <summary>Lets the window work until the condition holds (at most 20 s).</summary>
        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 20000, "Не дождались.");
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // The events that the server raised meanwhile are handled in the window's thread.
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Clicks the button of a cell of a grid of the pump screen (the button column's cell of the row).</summary>
        public void ClickCellButton(UltraGrid grid, UltraGridRow row, string columnKey, params Action<Form>[] answers)
        {
            DataGridView view = AllControls(grid).OfType<DataGridView>().First(v => v.Rows.Cast<DataGridViewRow>().Any(r => r.Tag == row));
            DataGridViewRow viewRow = view.Rows.Cast<DataGridViewRow>().First(r => r.Tag == row);
            DataGridViewCellEventArgs click = new DataGridViewCellEventArgs(view.Columns[columnKey].Index, viewRow.Index);
            Run(() => typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { click }), answers);
        }

        /// <summary>The progress of a pump program on the server.</summary>
        public IDataPumpProgress PumpProgress(string programIdentifier)
        {
            return Scheme.DataPumpManager.DataPumpInfo[programIdentifier];
        }
    }
}
