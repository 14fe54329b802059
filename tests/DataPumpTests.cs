/*
 * Drives the data pump panel of the workplace through WorkplaceSession. Each test seeds pump files
 * or users, opens the pump panel, then presses its buttons or edits its controls. It then checks
 * the outcome in the UI, in the PumpHistory, DataSources and PumpedFiles tables, and in the
 * scheme's stage queue. Stages run in the background, so every start, stop or delete is followed
 * by WorkplaceSession.WaitFor on the pump's progress before anything is asserted. Dialogs raised
 * by an action are answered by the handlers passed after it, such as Press("OK"), and DialogsSeen
 * lets a test assert how many appeared.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    public class DataPumpTests
    {
        /// <summary>
        /// Program identifier of the pump every test drives. The registry test expects it first in
        /// the list, ahead of FO30Pump.
        /// </summary>
        private const string Pump = "FO0029Pump";

        [Fact]
        public void ThePanelOpensTheListAndAStageRunsToTheEnd()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // One file for 2025 gives the pump stage something to load. Its stored name is
                // expected to be the year folder plus the file name, 2025/budget.txt.
                session.PumpFile(Pump, 2025, "budget.txt", "проект бюджета");
                session.OpenPumps();
                UltraGrid registry = session.PumpControl<UltraGrid>("ugPumpRegistry");
                // The registry grid must list exactly these two programs, in this order, so a
                // newly registered pump or a changed sort breaks this check.
                Assert.Equal(new[] { Pump, "FO30Pump" }, registry.Rows.Select(r => (string)r.Cells["ProgramIdentifier"].Value));
                // After the panel opens, the main window caption is expected to carry the title of
                // FO0029Pump.
                Assert.Equal("Garvefen FM - ФО\\0029 Закачка проекта бюджета", session.Workplace.Text);

                session.PressPump("ubtnStartPumpData");
                // Pressing start returns at once while the stage keeps running, so the test polls
                // PumpIsAlive until the run ends before it reads any table.
                WorkplaceSession.WaitFor(() => !session.PumpProgress(Pump).PumpIsAlive);

                // Single() both fetches the row and asserts that exactly one run and one source
                // were recorded. The pumped file is then looked up by both of their IDs, which
                // ties the three tables together.
                DataRow run = session.Query("select * from PumpHistory").Rows.Cast<DataRow>().Single();
                DataRow source = session.Query("select * from DataSources").Rows.Cast<DataRow>().Single();
                Assert.Equal(2025, Convert.ToInt32(source["Year"]));
                Assert.Equal("2025/budget.txt", session.Query("select FileName from PumpedFiles where PumpID = ? and SourceID = ?", run["ID"], source["ID"]).Rows[0][0]);
                // Once the run ends, the start button is enabled again and the check stage's
                // end-time label no longer shows the no-data text. The CheckData stage is Finished
                // and the status bar counts one run.
                Assert.True(session.PumpControl<UltraButton>("ubtnStartPumpData").Enabled);
                Assert.NotEqual("Нет данных", session.PumpControl<UltraLabel>("ulCheckDataEndTime").Text);
                Assert.Equal(StageState.Finished, session.Scheme.DataPumpManager.DataPumpInfo.PumpRegistry[Pump].StagesQueue[PumpProcessStates.CheckData].StageCurrentState);
                Assert.Equal("Закачек: 1", session.Workplace.MainStatusBar.Panels["DataPumpInfo"].Text);
            }
        }

        [Fact]
        public void APumpWithoutFilesFailsWithItsErrorAndRecordsNoRun()
        {
            // No file is seeded, so the pump stage fails and reports its error in a message box.
            // The click and the wait therefore run inside session.Run, whose Press("OK") handler
            // answers that box.
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.OpenPumps();
                session.Run(() =>
                {
                    session.PumpControl<UltraButton>("ubtnStartPumpData").PerformClick();
                    WorkplaceSession.WaitFor(() => !session.PumpProgress(Pump).PumpIsAlive);
                }, WorkplaceSession.Press("OK"));

                // A failed pump stage leaves no PumpHistory row, and the following ProcessData
                // stage is never executed.
                Assert.Empty(session.Query("select * from PumpHistory").Rows);
                Assert.Equal(StageState.Failed, session.Scheme.DataPumpManager.DataPumpInfo.PumpRegistry[Pump].StagesQueue[PumpProcessStates.PumpData].StageCurrentState);
                Assert.False(session.Scheme.DataPumpManager.DataPumpInfo.PumpRegistry[Pump].StagesQueue[PumpProcessStates.ProcessData].IsExecuted);
                // Exactly one dialog, the error box, must have appeared. The start button is
                // usable again afterwards.
                Assert.Single(session.DialogsSeen);
                Assert.True(session.PumpControl<UltraButton>("ubtnStartPumpData").Enabled);
            }
        }

        [Fact]
        public void PauseResumeAndStopARunningStageSkipAndUnskipAnother()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // Twenty files give the stage enough work for pause and stop to land before it
                // finishes. The final range check allows at most 19 loaded files.
                for (int i = 0; i < 20; i++)
                    session.PumpFile(Pump, 2025, "file" + i + ".txt", "данные " + i);
                session.OpenPumps();
                IStagesQueue queue = session.Scheme.DataPumpManager.DataPumpInfo.PumpRegistry[Pump].StagesQueue;
                IDataPumpProgress progress = session.PumpProgress(Pump);

                // Skip is a toggle. The first press marks ProcessData as Exclude and disables its
                // start button, and the second press restores NotExecuted and re-enables the
                // button.
                session.PressPump("ubtnSkipProcessData");
                Assert.Equal(StageState.Exclude, queue[PumpProcessStates.ProcessData].StageInitialState);
                Assert.False(session.PumpControl<UltraButton>("ubtnStartProcessData").Enabled);
                session.PressPump("ubtnSkipProcessData");
                Assert.Equal(StageState.NotExecuted, queue[PumpProcessStates.ProcessData].StageInitialState);
                Assert.True(session.PumpControl<UltraButton>("ubtnStartProcessData").Enabled);

                session.PressPump("ubtnStartPumpData");
                // Waiting until at least two files are done makes sure the stage is really running
                // before it is paused.
                WorkplaceSession.WaitFor(() => progress.State == PumpProcessStates.PumpData && progress.ProgressCurrentPos >= 2);
                Assert.True(session.PumpControl<UltraButton>("ubtnPausePumpData").Enabled);
                session.PressPump("ubtnPausePumpData");
                WorkplaceSession.WaitFor(() => progress.State == PumpProcessStates.Pause);
                // The count taken while paused must not change over 600 ms. Any file loaded during
                // the pause would raise it.
                int pumped = session.Query("select * from PumpedFiles").Rows.Count;
                System.Threading.Thread.Sleep(600);
                Assert.Equal(pumped, session.Query("select * from PumpedFiles").Rows.Count);
                // While paused, the start button is enabled, and pressing it resumes the same
                // PumpData stage.
                Assert.True(session.PumpControl<UltraButton>("ubtnStartPumpData").Enabled);

                session.PressPump("ubtnStartPumpData");
                WorkplaceSession.WaitFor(() => progress.State == PumpProcessStates.PumpData);
                session.PressPump("ubtnStopPumpData");
                WorkplaceSession.WaitFor(() => !progress.PumpIsAlive);

                // Stopping keeps what was already loaded, so the count must lie between the paused
                // count and 19, one short of all twenty files. A stopped stage ends as Failed and
                // ProcessData never runs, yet its start button stays enabled.
                Assert.InRange(session.Query("select * from PumpedFiles").Rows.Count, pumped, 19);
                Assert.Equal(StageState.Failed, queue[PumpProcessStates.PumpData].StageCurrentState);
                Assert.False(queue[PumpProcessStates.ProcessData].IsExecuted);
                Assert.True(session.PumpControl<UltraButton>("ubtnStartProcessData").Enabled);
            }
        }

        [Fact]
        public void EditTheParametersAndSaveThem()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // Files for two years are seeded so that the Year parameter decides which one is
                // pumped.
                session.PumpFile(Pump, 2024, "old.txt", "2024");
                session.PumpFile(Pump, 2025, "new.txt", "2025");
                session.OpenPumps();

                session.SelectPumpTab("PumpParams");
                ((CheckBox)session.PumpControl<Panel>("pGeneralPumpParams").Controls["DeleteEarlierData"]).Checked = false;
                session.SelectPumpTab("PumpRuling");
                // The parameter is stored as Type and Value attribute text, so the assertion
                // searches for that substring instead of parsing the config.
                Assert.Contains("Type=\"Boolean\" Value=\"False\"", (string)session.Query("select ProgramConfig from PumpRegistry where ProgramIdentifier = ?", Pump).Rows[0][0]);

                session.SelectPumpTab("PumpParams");
                // Coming back to the tab must show the stored value, so the form is refilled from
                // the saved config.
                Assert.False(((CheckBox)session.PumpControl<Panel>("pGeneralPumpParams").Controls["DeleteEarlierData"]).Checked);
                ((NumericUpDown)session.PumpControl<Panel>("pIndividualPumpParams").Controls["Year"]).Value = 2025;
                // Here the refresh button, not a tab change, stores Year = 2025.
                session.Run(() => session.PumpControl<ToolStrip>("tsMain").Items["tsbRefresh"].PerformClick());
                Assert.Contains("Type=\"Integer\" Value=\"2025\"", (string)session.Query("select ProgramConfig from PumpRegistry where ProgramIdentifier = ?", Pump).Rows[0][0]);

                session.SelectPumpTab("PumpRuling");
                session.PressPump("ubtnStartPumpData");
                WorkplaceSession.WaitFor(() => !session.PumpProgress(Pump).PumpIsAlive);
                // With Year set to 2025, only the file in the 2025 folder is expected to be
                // pumped, and the 2024 file is left out.
                Assert.Equal(new object[] { "2025/new.txt" }, session.Query("select FileName from PumpedFiles").Rows.Cast<DataRow>().Select(r => r[0]));
            }
        }

        [Fact]
        public void SetAScheduleWithItsDescriptionApplyAndCancel()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.OpenPumps();
                session.SelectPumpTab("Schedule");
                UltraLabel info = session.PumpControl<UltraLabel>("ulSchedulerInfo");
                // With no schedule stored, the info label shows the no-schedule text.
                Assert.Equal("Расписание не установлено", info.Text);
                // The start time is 10:30 today. The expected description parts use the current
                // culture's short time and date formats, so they match the label on any locale.
                DateTime start = DateTime.Today.AddHours(10).AddMinutes(30);
                session.PumpControl<UltraDateTimeEditor>("udteScheduleStartTime").DateTime = start;
                session.PumpControl<UltraDateTimeEditor>("udteScheduleStartDate").DateTime = DateTime.Today;
                string at = "Закачка будет запущена в " + start.ToShortTimeString();
                string from = ", начиная с " + DateTime.Today.ToShortDateString();

                // Index 2 of the period combo is checked below to save SchedulePeriodicity.Weekly.
                // Every second week is combined with Monday and Friday.
                session.PumpControl<UltraComboEditor>("uceSchedulePeriod").SelectedIndex = 2;
                session.PumpControl<NumericUpDown>("nudScheduleByWeek").Value = 2;
                session.PumpControl<UltraCheckEditor>("uceMonday").Checked = true;
                session.PumpControl<UltraCheckEditor>("uceFriday").Checked = true;
                session.PressPump("ubtnApplySchedule");
                // The label is built as time, period, days and start date. Monday and Friday are
                // saved as day numbers 1 and 5.
                Assert.Equal(at + ", каждую 2 неделю по понедельник, пятница" + from, info.Text);
                ScheduleSettings saved = session.Scheme.DataPumpManager.PumpScheduler.LoadScheduleSettings(Pump);
                Assert.True(saved.Enabled);
                Assert.Equal(SchedulePeriodicity.Weekly, saved.Periodicity);
                Assert.Equal(new[] { 1, 5 }, ((WeeklySchedule)saved.Schedule).WeekDays);

                // Period index 3, the by-weekdays option and weekday index 1 produce a monthly
                // schedule on the first Monday, saved with Day 1.
                session.PumpControl<UltraComboEditor>("uceSchedulePeriod").SelectedIndex = 3;
                session.PumpControl<RadioButton>("rbMonthlyByWeekDays").Checked = true;
                session.PumpControl<UltraComboEditor>("uceWeekDay").SelectedIndex = 1;
                // The months button opens a dialog. The handler ticks only the January and July
                // boxes, found by their text, and confirms with OK. Those months are saved
                // zero-based as 0 and 6.
                session.PressPump("ubtnScheduleMonths", months =>
                {
                    foreach (UltraCheckEditor month in WorkplaceSession.AllControls(months).OfType<UltraCheckEditor>())
                        month.Checked = month.Text == "Январь" || month.Text == "Июль";
                    WorkplaceSession.Press("OK")(months);
                });
                session.PressPump("ubtnApplySchedule");
                Assert.Equal(at + ", первый понедельник января, июля" + from, info.Text);
                MonthlySchedule monthly = (MonthlySchedule)session.Scheme.DataPumpManager.PumpScheduler.LoadScheduleSettings(Pump).Schedule;
                Assert.Equal(MonthlyScheduleKind.ByWeekDays, monthly.MonthlyScheduleKind);
                Assert.Equal(1, ((MonthlyByWeekDays)monthly.Schedule).Day);
                Assert.Equal(new[] { 0, 6 }, monthly.Months);

                // Cancel resets the label and leaves saved settings whose Enabled flag is false.
                session.PressPump("ubtnCancelSchedule");
                Assert.Equal("Расписание не установлено", info.Text);
                Assert.False(session.Scheme.DataPumpManager.PumpScheduler.LoadScheduleSettings(Pump).Enabled);

                // The period is changed and not applied before leaving the tab, so a prompt
                // appears. Answering Yes saves Hour periodicity, and the prompt is counted among
                // the two dialogs seen.
                session.PumpControl<UltraComboEditor>("uceSchedulePeriod").SelectedIndex = 4;
                session.SelectPumpTab("PumpRuling", WorkplaceSession.Press("Yes"));
                Assert.Equal(SchedulePeriodicity.Hour, session.Scheme.DataPumpManager.PumpScheduler.LoadScheduleSettings(Pump).Periodicity);
                Assert.Equal(2, session.DialogsSeen.Count);
            }
        }

        [Fact]
        public void BrowseThePumpFilesInTheFileManager()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                // PumpFile returns the file's full path. Two levels up is the folder holding the
                // year folders, and the file manager is expected to open there.
                string file = session.PumpFile(Pump, 2025, "budget.txt", "проект бюджета");
                string folder = Path.GetDirectoryName(Path.GetDirectoryName(file));
                session.OpenPumps();
                session.SelectPumpTab("FileManager");
                // The browser is a composite control, so its ListView is found by walking all of
                // its child controls.
                ListView left = WorkplaceSession.AllControls(session.PumpControl<Control>("wbLeftBrowser")).OfType<ListView>().Single();
                ToolStrip leftButtons = session.PumpControl<ToolStrip>("tsLeftBrowser");
                Func<string> leftPath = () => session.PumpControl<ToolStrip>("tsLeftBrowserCaption").Items[0].Text;
                Assert.Equal(folder, leftPath());
                Assert.Equal(new[] { "2025" }, left.Items.Cast<ListViewItem>().Select(i => i.Text));

                left.Items[0].Selected = true;
                // OnDoubleClick is protected on Control, so reflection invokes it to open the
                // selected year folder as a real double-click would.
                session.Run(() => typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(left, new object[] { EventArgs.Empty }));
                Assert.Equal(Path.GetDirectoryName(file), leftPath());
                Assert.Equal("budget.txt", left.Items[0].Text);
                // Back becomes enabled once a folder is entered. PerformButtonClick presses the
                // button part, not its drop-down, and returns to the root folder.
                Assert.True(leftButtons.Items["tsbLeftBack"].Enabled);

                session.Run(() => ((ToolStripSplitButton)leftButtons.Items["tsbLeftBack"]).PerformButtonClick());
                Assert.Equal(folder, leftPath());
                // The third entry of the view drop-down switches the list to Details.
                session.Run(() => ((ToolStripDropDownButton)leftButtons.Items["tsbLeftView"]).DropDownItems[2].PerformClick());
                Assert.Equal(View.Details, left.View);
                // The right browser's home button must lead to the same root folder as the left
                // one.
                session.Run(() => session.PumpControl<ToolStrip>("tsRightBrowser").Items["tsbRightHome"].PerformClick());
                Assert.Equal(folder, session.PumpControl<ToolStrip>("tsRightBrowserCaption").Items[0].Text);
            }
        }

        [Fact]
        public void TheHistoryShowsRunsAndSourcesAndDeletesARunsData()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.PumpFile(Pump, 2024, "old.txt", "2024");
                session.PumpFile(Pump, 2025, "new.txt", "2025");
                session.OpenPumps();
                // One run pumps both years, giving one history row with two sources.
                session.PressPump("ubtnStartPumpData");
                WorkplaceSession.WaitFor(() => !session.PumpProgress(Pump).PumpIsAlive);

                session.SelectPumpTab("ExecutedOps");
                UltraGrid history = session.PumpControl<UltraGrid>("ugPumpHistory");
                UltraGrid sources = session.PumpControl<UltraGrid>("ugDataSources");
                UltraGridRow run = history.Rows.Single();
                // The history row's first child band lists the sources of that run, in year order.
                Assert.Equal(new[] { 2024, 2025 }, run.ChildBands[0].Rows.Select(r => Convert.ToInt32(r.Cells["YEAR"].Value)));
                Assert.Equal(2, sources.Rows.Count);
                // The history info label begins with the ID of the run.
                Assert.StartsWith("ID закачки: " + run.Cells["ID"].Value, session.PumpControl<UltraLabel>("ulHistoryInfo").Text);

                UltraGridRow source2024 = sources.Rows.Single(r => Convert.ToInt32(r.Cells["YEAR"].Value) == 2024);
                // Answering No to the delete prompt must leave both pumped files in place.
                session.ClickCellButton(sources, source2024, "DELETEDATA", WorkplaceSession.Press("No"));
                Assert.Equal(2, session.Query("select * from PumpedFiles").Rows.Count);

                // Answering Yes starts the deletion through the pump, so the test waits for it to
                // end. The 2024 source is then flagged Deleted rather than removed and drops out
                // of the sources grid.
                session.ClickCellButton(sources, source2024, "DELETEDATA", WorkplaceSession.Press("Yes"));
                WorkplaceSession.WaitFor(() => !session.PumpProgress(Pump).PumpIsAlive);
                Assert.Equal(new object[] { "2025/new.txt" }, session.Query("select FileName from PumpedFiles").Rows.Cast<DataRow>().Select(r => r[0]));
                Assert.True(Convert.ToBoolean(session.Query("select Deleted from DataSources where Year = 2024").Rows[0][0]));
                Assert.Equal(new[] { 2025 }, session.PumpControl<UltraGrid>("ugDataSources").Rows.Select(r => Convert.ToInt32(r.Cells["YEAR"].Value)));

                history = session.PumpControl<UltraGrid>("ugPumpHistory");
                // Deleting the whole run removes every pumped file and leaves no undeleted source.
                // This prompt and the two source prompts make the three dialogs counted.
                session.ClickCellButton(history, history.Rows.Single(), "DELETEDATA", WorkplaceSession.Press("Yes"));
                WorkplaceSession.WaitFor(() => !session.PumpProgress(Pump).PumpIsAlive);
                Assert.Empty(session.Query("select * from PumpedFiles").Rows);
                Assert.Empty(session.Query("select * from DataSources where Deleted = 0").Rows);
                Assert.Equal(3, session.DialogsSeen.Count);
            }
        }

        [Fact]
        public void WithoutRightsTheButtonsAreOffAndTheWarningShows()
        {
            // The session is built with an extra Users row and no Permissions rows. The start
            // button is then off, and both warning labels show.
            using (WorkplaceSession session = new WorkplaceSession("insert into Users (ID, Name) values (1, 'Администратор')"))
            {
                session.OpenPumps();
                Assert.False(session.PumpControl<UltraButton>("ubtnStartPumpData").Enabled);
                Assert.True(session.PumpControl<UltraLabel>("ulPumpRuleMsg").Visible);
                Assert.Equal("Нет прав на запуск и прекращение закачки.", session.PumpControl<UltraLabel>("ulPumpRuleMsg").Text);
                // The server call refuses as well and returns the message as its result, so the
                // check goes beyond the UI.
                Assert.Equal("Нет прав на запуск закачки.", session.Scheme.DataPumpManager.StartPumpProgram(Pump, PumpProcessStates.PumpData, "user"));
                session.SelectPumpTab("ExecutedOps");
                Assert.Equal("Нет прав на удаление выполненных операций закачки.", session.PumpControl<UltraLabel>("ulHistoryMsg").Text);
            }
            // With a single Permissions row for user 2 on the pump's object, the start button is
            // enabled. The warning narrows to the stop right only.
            using (WorkplaceSession session = new WorkplaceSession("insert into Users (ID, Name) values (1, 'Администратор')",
                "insert into Permissions (ObjectID, UserID, Operation) select ID, 2, 14001 from Objects where Name = 'FO0029Pump'"))
            {
                session.OpenPumps();
                Assert.True(session.PumpControl<UltraButton>("ubtnStartPumpData").Enabled);
                Assert.Equal("Нет прав на прекращение закачки.", session.PumpControl<UltraLabel>("ulPumpRuleMsg").Text);
            }
        }

        [Fact]
        public void TheLogsShowTheProtocolsOfTheActiveRun()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.Protocols();
                session.PumpFile(Pump, 2025, "budget.txt", "проект бюджета");
                session.OpenPumps();
                session.PressPump("ubtnStartPumpData");
                WorkplaceSession.WaitFor(() => !session.PumpProgress(Pump).PumpIsAlive);
                // A second run with an extra file gives a second history row. Its entries must not
                // appear in the first run's log.
                session.PumpFile(Pump, 2025, "more.txt", "поправки");
                session.PressPump("ubtnStartPumpData");
                WorkplaceSession.WaitFor(() => !session.PumpProgress(Pump).PumpIsAlive);
                // The lower history ID is the first run.
                int firstRun = Convert.ToInt32(session.Query("select min(ID) from PumpHistory").Rows[0][0]);

                session.SelectPumpTab("ExecutedOps");
                UltraGrid history = session.PumpControl<UltraGrid>("ugPumpHistory");
                // Making the first run the active history row before opening Logs scopes both logs
                // to that run.
                history.ActiveRow = history.Rows.Single(r => Convert.ToInt32(r.Cells["ID"].Value) == firstRun);
                session.SelectPumpTab("Logs");

                // Each log tab hosts one UltraGridEx whose rows Events reads as strings. The 27
                // bytes match the seeded text in UTF-8: 13 Cyrillic letters at two bytes each plus
                // one space.
                string[] pumpLog = WorkplaceSession.Events(WorkplaceSession.AllControls(session.PumpControl<Control>("utpcPumpDataLog")).OfType<UltraGridEx>().Single());
                Assert.Equal(3, pumpLog.Length);
                Assert.Contains(pumpLog, e => e.EndsWith("Закачан файл 2025/budget.txt: 27 байт."));
                Assert.DoesNotContain(pumpLog, e => e.Contains("more.txt"));
                // The processing log of the same run also has three entries and ends by reporting
                // one source.
                string[] cubeLog = WorkplaceSession.Events(WorkplaceSession.AllControls(session.PumpControl<Control>("utpcProcessCubeLog")).OfType<UltraGridEx>().Single());
                Assert.Equal(3, cubeLog.Length);
                Assert.Contains(cubeLog, e => e.EndsWith("Этап закончен: источников 1."));
            }
        }
    }
}
