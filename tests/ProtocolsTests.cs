/*
 * Checks the protocol views of the workplace: events the server writes when a data source is
 * locked and unlocked, filtering by event type and period, saving a log to XML, the audit of table
 * changes with its filters, archiving events to files, and the inplace view that other parts
 * attach. Each test creates its own session, makes data sources to produce events, and opens a
 * protocol by its module key. Grids are found by control name and refreshed through their own
 * commands.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    public class ProtocolsTests
    {
        [Fact]
        public void ALogShowsTheEventsTheServerWrote()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int sourceID = session.AddSource(2025);
                // Locking and then unlocking writes two events, which appear below in the order
                // they were written.
                session.Scheme.DataSourceManager.DataSources[sourceID].LockDataSource();
                session.Scheme.DataSourceManager.DataSources[sourceID].UnlockDataSource();

                Control view = session.OpenProtocol("DataSourceModule");

                // The view's key is its protocol's name, which must be the item's key for the panel to follow the active tab.
                Assert.Equal("DataSourceModule", session.ActiveView.Key);
                // Every protocol key must be the name of a ModulesTypes member, because parsing it
                // and calling ToString returns the same text.
                foreach (string key in new[] { "UsersOperationsModule", "ProcessDataModule", "DataPumpModule", "BridgeOperationsModule",
                    "ClassifiersModule", "MDProcessingModule", "ReviseDataModule", "DeleteDataModule", "SystemEventsModule", "PreviewDataModule",
                    "AuditModule", "UpdateModule", "TransferDBToNewYearModule", "MessagesExchangeModule" })
                    Assert.Equal(key, Enum.Parse(typeof(ModulesTypes), key).ToString());
                Assert.Equal("Источники данных", view.Text);
                string[] events = WorkplaceSession.Events(WorkplaceSession.Find<UltraGridEx>(view, "ugex1"));
                Assert.Equal(2, events.Length);
                Assert.StartsWith("Источник закрыт от изменений: Источник данных \"ФО\\29", events[0]);
                Assert.StartsWith("Источник открыт для изменений: ", events[1]);
                Assert.Equal(sourceID, Convert.ToInt32(WorkplaceSession.Find<UltraGridEx>(view, "ugex1").ugData.Rows[0].Cells["DataSourceID"].Value));
            }
        }

        [Fact]
        public void FilterALogByEventTypeAndPeriod()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int sourceID = session.AddSource(2025);
                session.Scheme.DataSourceManager.DataSources[sourceID].LockDataSource();
                session.Scheme.DataSourceManager.DataSources[sourceID].UnlockDataSource();
                // Three events in all: lock, unlock, lock.
                session.Scheme.DataSourceManager.DataSources[sourceID].LockDataSource();
                Control view = session.OpenProtocol("DataSourceModule");
                UltraGridEx grid = WorkplaceSession.Find<UltraGridEx>(view, "ugex1");

                WorkplaceSession.Find<CheckBox>(view, "cbUseEventType").Checked = true;
                WorkplaceSession.Find<UltraCombo>(view, "ucEvents").Text = "Источник открыт для изменений";
                session.ClickIn(grid, "Refresh");
                // Only the unlock event has this type.
                Assert.Single(WorkplaceSession.Events(grid));

                WorkplaceSession.Find<CheckBox>(view, "cbUseEventType").Checked = false;
                WorkplaceSession.Find<CheckBox>(view, "cbUsePeriod").Checked = true;
                WorkplaceSession.Find<UltraDateTimeEditor>(view, "udteBeginPeriod").Value = DateTime.Today.AddDays(-3);
                // A period ending yesterday leaves out today's events; extending it to today shows
                // all three.
                WorkplaceSession.Find<UltraDateTimeEditor>(view, "udteEndPeriod").Value = DateTime.Today.AddDays(-1);
                session.ClickIn(grid, "Refresh");
                Assert.Empty(WorkplaceSession.Events(grid));

                WorkplaceSession.Find<UltraDateTimeEditor>(view, "udteEndPeriod").Value = DateTime.Today;
                session.ClickIn(grid, "Refresh");
                Assert.Equal(3, WorkplaceSession.Events(grid).Length);
            }
        }

        [Fact]
        public void AnEmptyLogIsNotSaved()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                Control view = session.OpenProtocol("DataPumpModule");

                session.ClickIn(WorkplaceSession.Find<UltraGridEx>(view, "ugex1"), "menuSave", WorkplaceSession.Press("OK"));

                // Saving an empty log only shows a single warning dialog.
                Assert.Equal("Предупреждение: OK", session.DialogsSeen.Single());
            }
        }

        [Fact]
        public void ALogIsSavedToXml()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int sourceID = session.AddSource(2025);
                session.Scheme.DataSourceManager.DataSources[sourceID].LockDataSource();
                Control view = session.OpenProtocol("DataSourceModule");
                string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");

                session.ClickIn(WorkplaceSession.Find<UltraGridEx>(view, "ugex1"), "menuSave", WorkplaceSession.ChooseFile(file));

                DataSet saved = new DataSet();
                saved.ReadXml(file);
                File.Delete(file);
                // The DataSet is named after the module key and holds one row per event.
                Assert.Equal("DataSourceModule", saved.DataSetName);
                Assert.StartsWith("Источник данных \"ФО\\29", saved.Tables[0].Rows.Cast<DataRow>().Single()["InfoMessage"].ToString());
            }
        }

        [Fact]
        public void TheAuditShowsTheChangesOfTheServerFilteredRecords()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int sourceID = session.AddSource(2025);
                session.Exec("insert into d_Regions_Plan (ID, SourceID, Code, Name) values (?, ?, ?, ?)", 10, sourceID, 1, "Район 1");
                session.Exec("insert into d_Regions_Plan (ID, SourceID, Code, Name) values (?, ?, ?, ?)", 11, sourceID, 2, "Район 2");
                session.Exec("update d_Regions_Plan set Name = ? where ID = ?", "Район 2а", 11);

                Control view = session.OpenProtocol("AuditModule");
                UltraGridEx audit = WorkplaceSession.Find<UltraGridEx>(view, "ugeAudit");
                DataTable shown = (DataTable)audit.DataSource;
                // Two inserts and one update give KINDOFOPERATION 0 for an insert and 1 for an
                // update, each with its record ID.
                Assert.Equal(new[] { "0 10", "0 11", "1 11" }, shown.Rows.Cast<DataRow>().Select(r => r["KINDOFOPERATION"] + " " + r["RECORDID"]).ToArray());
                Assert.All(shown.Rows.Cast<DataRow>(), r => Assert.Equal(Environment.UserName, r["USERNAME"]));

                ((DataTable)audit.ugFilter.DataSource).Rows[0]["RECORDID"] = "11";
                session.ClickIn(audit, "Refresh");
                shown = (DataTable)audit.DataSource;
                Assert.Equal(new[] { "0 11", "1 11" }, shown.Rows.Cast<DataRow>().Select(r => r["KINDOFOPERATION"] + " " + r["RECORDID"]).ToArray());
            }
        }

        [Fact]
        public void ADoubleClickOnTheAuditUserFilterPicksAUser()
        {
            using (WorkplaceSession session = new WorkplaceSession("insert into Users (ID, Name) values (1, 'Администратор')"))
            {
                session.Administration();
                UltraGridEx audit = WorkplaceSession.Find<UltraGridEx>(session.OpenProtocol("AuditModule"), "ugeAudit");
                DataGridView filter = WorkplaceSession.AllControls(audit.ugFilter).OfType<DataGridView>().First();
                filter.CurrentCell = filter.Rows[0].Cells["USERNAME"];
                // OnDoubleClick is protected, so it is raised through reflection. The handler then
                // picks the user in the list dialog that opens.
                session.Run(() => typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(filter, new object[] { EventArgs.Empty }), form =>
                {
                    ListBox list = WorkplaceSession.AllControls(form).OfType<ListBox>().Single();
                    list.SelectedIndex = list.Items.Cast<DataRowView>().ToList().FindIndex(r => (string)r["Name"] == "Администратор");
                    WorkplaceSession.Press("OK")(form);
                });
                Assert.Equal("Администратор", ((DataTable)audit.ugFilter.DataSource).Rows[0]["USERNAME"]);
            }
        }

        [Fact]
        public void ArchiveProtocolsToFilesAndDeleteThem()
        {
            string archive = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(archive);
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.Scheme.ArchiveDirectory = archive;
                int sourceID = session.AddSource(2025);
                session.Scheme.DataSourceManager.DataSources[sourceID].LockDataSource();
                Control panel = session.Protocols();
                WorkplaceSession.Find<UltraDateTimeEditor>(panel, "udteBeginPeriodArch").Value = DateTime.Today;

                // The archive needs a Yes confirmation and then shows a message closed with OK.
                session.Run(() => WorkplaceSession.Find<Button>(panel, "btnSaveToArchive").PerformClick(),
                    WorkplaceSession.Press("Yes"), WorkplaceSession.Press("OK"));

                // One XML file is written, named after the protocol's caption.
                string file = Directory.GetFiles(archive, "*.xml", SearchOption.AllDirectories).Single();
                Assert.EndsWith("Источники данных.xml", file);
                DataSet saved = new DataSet();
                saved.ReadXml(file);
                Assert.Equal("Источник данных \"ФО\\29 Проект бюджета (2025 год)\" закрыт от изменений.", saved.Tables[0].Rows[0]["InfoMessage"]);
                // After archiving, a single row with these two values is left in the protocol
                // table.
                DataTable left = session.Query("select ClassOfProtocol, KindsOfEvents from HUB_EventProtocol");
                Assert.Equal(new[] { "1 40701" }, left.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]).ToArray());
            }
            // Deleted after the session is disposed.
            Directory.Delete(archive, true);
        }

        [Fact]
        public void AnotherPartAttachesTheInplaceProtocolView()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                int sourceID = session.AddSource(2025);
                int other = session.AddSource(2026);
                session.Scheme.DataSourceManager.DataSources[sourceID].LockDataSource();
                session.Scheme.DataSourceManager.DataSources[other].LockDataSource();
                // The inplacer exists only once the protocols panel has been opened.
                Assert.Null(session.Workplace.ProtocolsInplacer);
                session.Protocols();

                IInplaceProtocolView inplace = session.Workplace.ProtocolsInplacer;
                Panel area = new Panel();
                // Attaching builds a separate inplacer and places one grid in the given panel,
                // filtered by the parameter. Only the other source's lock event shows.
                inplace.AttachViewObject(ModulesTypes.DataSource, area, "DataSourceID = ?", new Garvefen.FM.Common.DbParameterDescriptor("DataSourceID", other));

                Assert.NotSame(inplace, session.Workplace.ProtocolsInplacer);
                UltraGridEx grid = (UltraGridEx)area.Controls.Cast<Control>().Single();
                Assert.Single(WorkplaceSession.Events(grid));
                Assert.Equal(other, Convert.ToInt32(grid.ugData.Rows[0].Cells["DataSourceID"].Value));
            }
        }
    }
}
