using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.DataSourcesUI;
using Garvefen.FM.Server;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinGrid;
using Xunit;
using WorkplaceForm = Garvefen.FM.Client.Workplace.Gui.Workplace;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarvefenFM.Tests
{
    /// <summary>
    /// The Workplace window on the server stand-in with a fresh temporary database, with the
    /// "Источники данных" panel, and the user's clicks and answers to the dialogs that open.
    /// </summary>
    public sealed partial class WorkplaceSession : IDisposable
    {
        private readonly string databasePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db3");
        private readonly List<string> dialogsSeen = new List<string>();

        public WorkplaceSession(params string[] setupQueries)
        {
            Scheme = new Scheme(databasePath);
            foreach (string query in setupQueries)
                Exec(query);
            Workplace = new WorkplaceForm(Scheme, false);
            Workplace.Show();
            Workplace.AddNavigation(new DataSourcesNavigation());
            Application.DoEvents();
        }

        public Scheme Scheme { get; private set; }

        public WorkplaceForm Workplace { get; private set; }

        /// <summary>Texts of the dialogs answered so far, message boxes included.</summary>
        public List<string> DialogsSeen
        {
            get { return dialogsSeen; }
        }

        public object Exec(string query, params object[] values)
        {
            using (IDatabase db = Scheme.SchemeDWH.DB)
            {
                return db.ExecQuery(query, QueryResultTypes.DataTable,
                    values.Select((v, i) => db.CreateParameter("p" + i, v)).ToArray());
            }
        }

        public DataTable Query(string query, params object[] values)
        {
            return (DataTable)Exec(query, values);
        }

        public int AddSource(int year, string dataCode = "0029")
        {
            IDataSource source = Scheme.DataSourceManager.DataSources.CreateElement();
            source.SupplierCode = "ФО";
            source.DataCode = dataCode;
            source.DataName = "Проект бюджета";
            source.ParametersType = ParamKindTypes.YearOnly;
            source.Year = year;
            return source.Save();
        }

        /// <summary>Checks the panel's only item, as a click on it does, and returns the grid of the tab.</summary>
        public UltraGridEx OpenSources()
        {
            ((Button)Workplace.Controls.Find("4CD14FBE-1C08-483b-A433-463B4542DEB3", true)[0]).PerformClick();
            Application.DoEvents();
            return Grid;
        }

        public BaseViewObj ActiveView
        {
            get { return (BaseViewObj)Workplace.ActiveContent; }
        }

        public UltraGridEx Grid
        {
            get { return AllControls(ActiveView.ViewCtrl).OfType<UltraGridEx>().First(); }
        }

        /// <summary>A tool of a toolbar of the active tab.</summary>
        public ToolStripItem Tool(string key)
        {
            return AllControls(ActiveView.ViewCtrl).OfType<ToolStrip>()
                .SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Name == key);
        }

        /// <summary>The grid row of a source, made active as a click on it does.</summary>
        public UltraGridRow SelectSource(int sourceID)
        {
            UltraGridRow row = Grid.ugData.Rows.First(r => Convert.ToInt32(r.Cells["ID"].Value) == sourceID);
            Grid.ugData.ActiveRow = row;
            Application.DoEvents();
            return row;
        }

        /// <summary>
        /// Clicks a tool; each dialog that opens meanwhile gets the next answer, in order.
        /// </summary>
        public void Click(string toolKey, params Action<Form>[] answers)
        {
            Run(() => ((ToolStripButton)Tool(toolKey)).PerformClick(), answers);
        }

        /// <summary>
        /// Runs the user's action; each dialog that opens meanwhile gets the next answer, in order.
        /// </summary>
        public void Run(Action action, params Action<Form>[] answers)
        {
            Answering(action, dialogsSeen, answers);
        }

        /// <summary>
        /// Runs the user's action; each dialog that opens meanwhile gets the next answer, in order,
        /// and its text and the texts of its controls go to seen.
        /// </summary>
        public static void Answering(Action action, List<string> seen, params Action<Form>[] answers)
        {
            Queue<Action<Form>> dialogAnswers = new Queue<Action<Form>>(answers);
            HashSet<Form> answered = new HashSet<Form>();
            List<string> unexpected = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // A message box with an owner is among the owner's forms only.
                Form dialog = Application.OpenForms.Cast<Form>().SelectMany(f => new[] { f }.Concat(f.OwnedForms))
                    .LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
                if (dialog == null)
                    return;
                answered.Add(dialog);
                seen.Add(dialog.Text + ": " + string.Join(" | ", AllControls(dialog).Select(c => c.Text)));
                // A dialog no answer was given for is closed, so that the test fails instead of waiting.
                if (dialogAnswers.Count == 0)
                {
                    unexpected.Add(seen[seen.Count - 1]);
                    dialog.BeginInvoke(new Action(dialog.Close));
                    return;
                }
                // The answer runs after the tick: a timer does not tick again while its handler runs.
                dialog.BeginInvoke(dialogAnswers.Dequeue(), dialog);
            };
            timer.Start();
            try
            {
                action();
                Application.DoEvents();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.Empty(unexpected);
            Assert.Empty(dialogAnswers);
        }

        public static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        /// <summary>Types a text into a cell of the grid, as the user does; false if the cell takes no typing.</summary>
        public static bool Type(UltraGrid grid, UltraGridRow row, string column, string text)
        {
            DataGridView view = AllControls(grid).OfType<DataGridView>().First(v => v.Rows.Cast<DataGridViewRow>().Any(r => r.Tag == row));
            view.CurrentCell = view.Rows.Cast<DataGridViewRow>().First(r => r.Tag == row).Cells[column];
            if (!view.BeginEdit(true))
                return false;
            view.EditingControl.Text = text;
            view.EndEdit();
            Application.DoEvents();
            return true;
        }

        /// <summary>Answers a dialog with the button of that text.</summary>
        public static Action<Form> Press(string buttonText)
        {
            return dialog => AllControls(dialog).OfType<Button>().First(b => b.Text == buttonText).PerformClick();
        }

        public void Dispose()
        {
            Workplace.Close();
            Workplace.Dispose();
            Application.DoEvents();
            File.Delete(databasePath);
            if (Directory.Exists(Path.ChangeExtension(databasePath, ".DataPump")))
                Directory.Delete(Path.ChangeExtension(databasePath, ".DataPump"), true);
        }
    }
}
