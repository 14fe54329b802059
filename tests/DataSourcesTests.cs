/*
 * Exercises the data sources view of the workplace. Tests seed sources and dependent rows through
 * AddSource and Exec, open the view with OpenSources and act on a selected row through toolbar
 * tools named by key. They then check the grid and the DataSources table. Dialogs raised by a
 * click are answered in order by the handlers passed after the tool key, and DialogsSeen keeps
 * what each box showed. Deleting a source is checked as a Deleted flag on its row and a hidden
 * grid row.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    public class DataSourcesTests
    {
        [Fact]
        public void CheckingThePanelItemOpensTheListOfSources()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int sourceID = session.AddSource(2025);
                // The object returned by OpenSources exposes the DataTable bound to its grid,
                // which is read directly.
                DataTable table = (DataTable)session.OpenSources().DataSource;

                // The navigation item is found by its control name with a recursive search. It and
                // the opened view both carry the all-sources caption.
                Assert.Equal("Все источники данных", session.Workplace.Controls.Find("4CD14FBE-1C08-483b-A433-463B4542DEB3", true)[0].Text);
                Assert.Equal("Все источники данных", session.ActiveView.ViewCtrl.Text);
                DataRow row = table.Rows.Cast<DataRow>().Single();
                Assert.Equal(sourceID, Convert.ToInt32(row["ID"]));
                // A source added with only a year is shown with the year parameter kind text.
                Assert.Equal("Год", row["KindsOfParamsStr"]);
                Assert.Equal(2025, Convert.ToInt32(row["Year"]));
            }
        }

        [Fact]
        public void LockAndUnlockASource()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int sourceID = session.AddSource(2025);
                session.OpenSources();
                session.SelectSource(sourceID);

                // One button both locks and unlocks, and each press asks for confirmation,
                // answered Yes. A locked source disables the delete tool, and unlocking enables it
                // again.
                session.Click("btnLockUnlockSource", WorkplaceSession.Press("Yes"));
                Assert.True(Convert.ToBoolean(session.Query("select Locked from DataSources where ID = ?", sourceID).Rows[0][0]));
                Assert.False(session.Tool("DeleteSelectedRows").Enabled);

                session.Click("btnLockUnlockSource", WorkplaceSession.Press("Yes"));
                Assert.False(Convert.ToBoolean(session.Query("select Locked from DataSources where ID = ?", sourceID).Rows[0][0]));
                Assert.True(session.Tool("DeleteSelectedRows").Enabled);
            }
        }
    
        [Fact]
        public void ClosingTheTabLetsTheItemOpenAFreshView()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.OpenSources();
                var first = session.ActiveView;
                // Closing the view leaves no active content. Opening the item again must then
                // build a new view rather than return the closed one.
                session.Workplace.CloseView(first);
                Assert.Null(session.Workplace.ActiveContent);

                session.OpenSources();
                Assert.NotNull(session.ActiveView);
                Assert.NotSame(first, session.ActiveView);
            }
        }

        [Fact]
        public void AddASourceThroughTheWizard()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.OpenSources();
                IDataKind[] kinds = session.Scheme.DataSourceManager.DataKinds;
                // The wizard's kind combo is expected to list kinds in DataKinds order, so the
                // index of the year-and-name kind is taken from that array.
                int kindIndex = Array.FindIndex(kinds, k => k.ParamKind == ParamKindTypes.YearAndName);
                bool nextWhileEmpty = true;

                session.Click("btnAddSource", wizard =>
                {
                    WorkplaceSession.AllControls(wizard).OfType<UltraComboEditor>().Single().SelectedIndex = kindIndex;
                    WorkplaceSession.Press("Далее >")(wizard);
                    // After the kind page, Next must stay disabled while the name box is empty.
                    // Its state is captured before typing and asserted false later.
                    Button next = WorkplaceSession.AllControls(wizard).OfType<Button>().Single(b => b.Text == "Далее >");
                    nextWhileEmpty = next.Enabled;
                    WorkplaceSession.AllControls(wizard).OfType<UltraTextEditor>().Single().Text = "Минфин";
                    next.PerformClick();
                    WorkplaceSession.Press("Готово")(wizard);
                });

                Assert.False(nextWhileEmpty);
                DataRow source = session.Query("select * from DataSources").Rows.Cast<DataRow>().Single();
                Assert.Equal(kinds[kindIndex].Name, source["DataName"]);
                Assert.Equal("Минфин", source["Name"]);
                // No year is entered in the wizard, so the stored year is expected to be the
                // current one.
                Assert.Equal(DateTime.Now.Year, Convert.ToInt32(source["Year"]));
                Assert.Equal((int)ParamKindTypes.YearAndName, Convert.ToInt32(source["KindsOfParams"]));
                // The new source shows in the grid without reopening the view.
                Assert.Single(((DataTable)session.Grid.DataSource).Rows.Cast<DataRow>());
            }
        }

        [Fact]
        public void ShowTheDataThatDependsOnASource()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int sourceID = session.AddSource(2025);
                // Two d_Regions_Plan rows reference the source, so the dependent data dialog
                // should list that one table with a count of 2.
                session.Exec("insert into d_Regions_Plan (SourceID, Code, Name) values (?, ?, ?)", sourceID, 1, "Район 1");
                session.Exec("insert into d_Regions_Plan (SourceID, Code, Name) values (?, ?, ?)", sourceID, 2, "Район 2");
                session.OpenSources();
                session.SelectSource(sourceID);
                DataTable shown = null;

                session.Click("ShowDependedData", dialog =>
                {
                    // The dialog grid's table is captured inside the handler, while the dialog is
                    // still open, and only then is it closed.
                    shown = (DataTable)WorkplaceSession.AllControls(dialog).OfType<UltraGrid>().Single().DataSource;
                    WorkplaceSession.Press("Закрыть")(dialog);
                });

                DataRow row = shown.Rows.Cast<DataRow>().Single();
                Assert.Equal("d_Regions_Plan", row["FullDBName"]);
                Assert.Equal(2, Convert.ToInt32(row["RecordsCount"]));
            }
        }

        [Fact]
        public void DeleteASourceWithItsData()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // A second source is kept to show that deletion touches only the selected row.
                int kept = session.AddSource(2024);
                int sourceID = session.AddSource(2025);
                session.Exec("insert into d_Regions_Plan (SourceID, Code, Name) values (?, ?, ?)", sourceID, 1, "Район 1");
                session.OpenSources();
                UltraGridRow row = session.SelectSource(sourceID);

                // After the confirmation, the source's d_Regions_Plan rows are removed, the source
                // is flagged Deleted and its grid row is hidden.
                session.Click("DeleteSelectedRows", WorkplaceSession.Press("Удалить"));

                Assert.Equal(0, session.Query("select * from d_Regions_Plan").Rows.Count);
                Assert.True(Convert.ToBoolean(session.Query("select Deleted from DataSources where ID = ?", sourceID).Rows[0][0]));
                Assert.False(Convert.ToBoolean(session.Query("select Deleted from DataSources where ID = ?", kept).Rows[0][0]));
                Assert.True(session.Grid.ugData.Rows.Single(r => Convert.ToInt32(r.Cells["ID"].Value) == sourceID).Hidden);
            }
        }

        [Fact]
        public void ASourceWhoseDataOtherSourcesReferenceStaysAndTheErrorsAreShown()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int sourceID = session.AddSource(2025);
                int other = session.AddSource(2026);
                // Row 10 belongs to the source being deleted but is referenced from f_D_Plan by a
                // row of the other source, which keeps it from being removed.
                session.Exec("insert into d_Regions_Plan (ID, SourceID, Code, Name) values (?, ?, ?, ?)", 10, sourceID, 1, "Район 1");
                session.Exec("insert into f_D_Plan (SourceID, RefRegions, Summa) values (?, ?, ?)", other, 10, 100.0);
                session.OpenSources();
                session.SelectSource(sourceID);
                DataTable errors = null;

                // Three handlers answer three dialogs in order: the delete confirmation, an
                // information box, and the error list. The error list's table is captured before
                // it closes.
                session.Click("DeleteSelectedRows", WorkplaceSession.Press("Удалить"), WorkplaceSession.Press("OK"), dialog =>
                {
                    errors = (DataTable)WorkplaceSession.AllControls(dialog).OfType<UltraGrid>().Single().DataSource;
                    WorkplaceSession.Press("Закрыть")(dialog);
                });

                Assert.StartsWith("Информация:", session.DialogsSeen[1]);
                Assert.Single(errors.Rows.Cast<DataRow>());
                // Nothing is deleted: the referenced row remains and the source is not flagged.
                Assert.Equal(1, session.Query("select * from d_Regions_Plan").Rows.Count);
                Assert.False(Convert.ToBoolean(session.Query("select Deleted from DataSources where ID = ?", sourceID).Rows[0][0]));
            }
        }

        [Fact]
        public void TransferTheDatabaseToANewYear()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.AddSource(2025);
                session.OpenSources();

                session.Click("btnNewYear", form =>
                {
                    // The transfer is started from 2025, and afterwards exactly one source for
                    // 2026 must exist.
                    WorkplaceSession.AllControls(form).OfType<UltraNumericEditor>().Single().Value = 2025;
                    WorkplaceSession.Press("Перевести на новый год")(form);
                }, WorkplaceSession.Press("OK"));

                Assert.Equal(1, session.Query("select * from DataSources where Year = ?", 2026).Rows.Count);
            }
        }

        [Fact]
        public void AddAndDeleteToolsFollowTheUsersRights()
        {
            using (WorkplaceSession session = new WorkplaceSession(
                "insert into Users (ID, Name) values (1, 'Администратор')"))
            {
                // The permission is granted to the current user's ID as read from the server, and
                // that ID is asserted not to be the seeded user 1. With this one row on
                // DataSources, the add tool is off and the delete tool is on.
                int userID = session.Scheme.UsersManager.GetCurrentUserID();
                session.Exec("insert into Permissions (ObjectID, UserID, Operation) select ID, ?, ? from Objects where Name = 'DataSources'", userID, 12002);
                session.AddSource(2025);
                session.OpenSources();

                Assert.NotEqual(1, userID);
                Assert.False(session.Tool("btnAddSource").Enabled);
                Assert.True(session.Tool("DeleteSelectedRows").Enabled);
            }
        }
    }
}
