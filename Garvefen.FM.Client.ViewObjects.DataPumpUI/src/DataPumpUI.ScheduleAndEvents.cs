/*
 * Moves a pump program's schedule between the server scheduler and the view's controls, and
 * handles grid, button and picture events on that view. LoadScheduleSettings fetches a
 * ScheduleSettings object, and InitScheduleControls hands it to one initializer per periodicity;
 * SaveScheduleSettings runs the reverse path, where SaveScheduleControls rebuilds the Schedule
 * object from the period combo index. Both directions rely on one index mapping: 0 none, 1 daily,
 * 2 weekly, 3 monthly, 4 hourly. The methods share the fields currentScheduleSettings,
 * scheduleChanged, scheduleEnabled and scheduleMonthsChanged. Grid handlers route both grids
 * through shared helpers, and hover handlers decode control Tag numbers to pick a tooltip.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using Resources = Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using System.ComponentModel;
using Garvefen.FM.Client.Common;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Представление для работы с программами закачки
    /// </summary>
    public partial class DataPumpUI : BaseViewObj
    {
        #region Действия с расписанием.

        /// <summary>
        /// Чтение параметров расписания, отображение их на форме
        /// </summary>
        private void LoadScheduleSettings()
        {
            // Without a progress object no program is loaded, so the controls are left as they
            // are.
            if (dataPumpProgress == null)
                return;

            // Cleared so that GetCheckedMonthsList falls back to the loaded schedule's months
            // until the months form reports a change.
            scheduleMonthsChanged = false;
            scheduleInitializing = true;

            // Defaults are set before loading; index 0 of the period combo means no schedule, so a
            // NoSchedule setting simply keeps these values.
            dpv.utcSchedulePeriod.Style = UltraTabControlStyle.Wizard;
            dpv.uceSchedulePeriod.SelectedIndex = 0;
            dpv.uceWeekDay.SelectedIndex = 0;
            dpv.uceWeekNumber.SelectedIndex = 0;

            // The object fetched here becomes currentScheduleSettings, which SaveScheduleControls
            // later edits in place before it is sent back.
            currentScheduleSettings = dataPumpManager.PumpScheduler.LoadScheduleSettings(pumpRegistryElement.ProgramIdentifier);

            InitScheduleControls(currentScheduleSettings);

            MakeSchedulerInfo();

            // The initializing flag stays true for the whole fill, including MakeSchedulerInfo,
            // and is dropped only at the end.
            scheduleInitializing = false;
        }

        private void InitScheduleControls(ScheduleSettings ss)
        {
            // Reads currentScheduleSettings rather than ss; from LoadScheduleSettings both refer
            // to the same object.
            scheduleEnabled = currentScheduleSettings.Enabled;

            // Each case selects the tab and combo index for its kind; NoSchedule leaves the
            // defaults from LoadScheduleSettings.
            switch (ss.Periodicity)
            {
                case SchedulePeriodicity.Daily:
                    InitDailySchedule(ss);
                    break;
                case SchedulePeriodicity.Hour:
                    InitHourSchedule(ss);
                    break;
                case SchedulePeriodicity.Weekly:
                    InitWeeklySchedule(ss);
                    break;
                case SchedulePeriodicity.Monthly:
                    InitMonthlySchedule(ss);
                    break;
                case SchedulePeriodicity.NoSchedule:
                    break;
            }

            // The start date and time are shown for every periodicity, including NoSchedule.
            dpv.udteScheduleStartDate.DateTime = ss.StartDate;
            dpv.udteScheduleStartTime.DateTime = ss.StartTime;
        }

        /// <summary>
        /// Инициализировать элементы управления для ежедневного расписания
        /// </summary>
        private void InitDailySchedule(ScheduleSettings ss)
        {
            dpv.utcSchedulePeriod.SelectedTab = dpv.utcSchedulePeriod.Tabs["Daily"];
            // Index 1 must stay in step with case 1 in SaveScheduleControls, which turns it back
            // into Daily.
            dpv.uceSchedulePeriod.SelectedIndex = 1;

            // The as-cast yields null for a different schedule type, and then the period control
            // keeps its previous value.
            DailySchedule ds = ss.Schedule as DailySchedule;
            if (ds != null)
            {
                dpv.nudScheduleByDay.Value = ds.DayPeriod;
            }
        }

        private void InitHourSchedule(ScheduleSettings ss)
        {
            dpv.utcSchedulePeriod.SelectedTab = dpv.utcSchedulePeriod.Tabs["Hour"];
            // Index 4 pairs with case 4 in SaveScheduleControls, which maps it back to Hour.
            dpv.uceSchedulePeriod.SelectedIndex = 4;

            HourSchedule ds = ss.Schedule as HourSchedule;
            if (ds != null)
            {
                dpv.nudScheduleByHour.Value = ds.HourPeriod;
            }
        }

        /// <summary>
        /// Инициализировать элементы управления для расписания по дням недели
        /// </summary>
        private void InitWeeklySchedule(ScheduleSettings ss)
        {
            dpv.utcSchedulePeriod.SelectedTab = dpv.utcSchedulePeriod.Tabs["Weekly"];
            // Index 2 pairs with case 2 in SaveScheduleControls, which maps it back to Weekly.
            dpv.uceSchedulePeriod.SelectedIndex = 2;

            WeeklySchedule ws = ss.Schedule as WeeklySchedule;
            if (ws != null)
            {
                dpv.nudScheduleByWeek.Value = ws.Week;

                // Day numbers follow 0 for Sunday, 1 for Monday up to 6 for Saturday; other
                // numbers are ignored. Boxes are only set to checked here, so a day not in the
                // list keeps whatever state its box already had.
                for (int i = 0; i < ws.WeekDays.Count; i++)
                {
                    switch (ws.WeekDays[i])
                    {
                        case 1:
                            dpv.uceMonday.Checked = true;
                            break;
                        case 2:
                            dpv.uceTuesday.Checked = true;
                            break;
                        case 3:
                            dpv.uceWednesday.Checked = true;
                            break;
                        case 4:
                            dpv.uceThursday.Checked = true;
                            break;
                        case 5:
                            dpv.uceFriday.Checked = true;
                            break;
                        case 6:
                            dpv.uceSaturday.Checked = true;
                            break;
                        case 0:
                            dpv.uceSunday.Checked = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Инициализировать элементы управления для расписания по месяцам
        /// </summary>
        private void InitMonthlySchedule(ScheduleSettings ss)
        {
            dpv.utcSchedulePeriod.SelectedTab = dpv.utcSchedulePeriod.Tabs["Monthly"];
            // Index 3 pairs with case 3 in SaveScheduleControls, which maps it back to Monthly.
            dpv.uceSchedulePeriod.SelectedIndex = 3;

            MonthlySchedule ms = ss.Schedule as MonthlySchedule;
            if (ms != null)
            {
                // The kind chooses the radio button and the inner type; the inner Schedule is
                // hard-cast, so a kind that disagrees with the stored object throws
                // InvalidCastException.
                switch (ms.MonthlyScheduleKind)
                {
                    case MonthlyScheduleKind.ByDayNumbers:
                        dpv.rbMonthlyByDayNumbers.Checked = true;

                        MonthlyByDayNumbers mdn = (MonthlyByDayNumbers) ms.Schedule;
                        dpv.nudMonthlyByDays.Value = mdn.Day;
                        break;
                    case MonthlyScheduleKind.ByWeekDays:
                        dpv.rbMonthlyByWeekDays.Checked = true;

                        MonthlyByWeekDays mds = (MonthlyByWeekDays) ms.Schedule;
                        // Week and day are stored as combo indexes, the same values
                        // SaveMonthlySchedule reads back from SelectedIndex.
                        dpv.uceWeekNumber.SelectedIndex = mds.Week;
                        dpv.uceWeekDay.SelectedIndex = mds.Day;
                        break;
                }
            }
        }

        /// <summary>
        /// Сохранить параметры расписания для программы закачки
        /// </summary>
        private void SaveScheduleSettings()
        {
            // Both checks are needed because SaveScheduleControls writes straight into
            // currentScheduleSettings.
            if (dataPumpProgress == null || currentScheduleSettings == null)
                return;

            // Control values are copied into the settings object first, so the scheduler receives
            // what the user sees.
            SaveScheduleControls();

            dataPumpManager.PumpScheduler.SaveScheduleSettings(pumpRegistryElement.ProgramIdentifier, currentScheduleSettings);

            // The flag is cleared only after the scheduler call returns; if that call throws, the
            // schedule still counts as changed.
            scheduleChanged = false;
        }

        private void SaveScheduleSettingsWithDialog()
        {
            // Without pending changes there is no prompt at all.
            if (!scheduleChanged)
                return;

            // Yes saves; No only clears the flag, so the edited controls stay on screen but are no
            // longer treated as changed.
            if (MessageBox.Show(
                    "Расписание было изменено. Сохранить изменения?",
                    "",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question
                    , MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                SaveScheduleSettings();
            }
            else
                scheduleChanged = false;
        }

        /// <summary>
        /// Сформировать объект ScheduleSettings на основании заполненных данными пользователя элементов управления
        /// </summary>
        private void SaveScheduleControls()
        {
            // Enabled comes from the scheduleEnabled field, not from a control read here.
            currentScheduleSettings.Enabled = scheduleEnabled;

            currentScheduleSettings.StartDate = dpv.udteScheduleStartDate.DateTime;
            currentScheduleSettings.StartTime = dpv.udteScheduleStartTime.DateTime;

            // The combo index picks the periodicity. Case 0 sets NoSchedule but keeps the old
            // Schedule object, and an index outside 0–4 changes neither Periodicity nor Schedule.
            switch (dpv.uceSchedulePeriod.SelectedIndex)
            {
                case 0:
            currentScheduleSettings.Periodicity = SchedulePeriodicity.NoSchedule;
                    break;
                case 1:
                    currentScheduleSettings.Periodicity = SchedulePeriodicity.Daily;
                    SaveDailySchedule(currentScheduleSettings);
                    break;
                case 2:
                    currentScheduleSettings.Periodicity = SchedulePeriodicity.Weekly;
                    SaveWeeklySchedule(currentScheduleSettings);
                    break;
                case 3:
                    currentScheduleSettings.Periodicity = SchedulePeriodicity.Monthly;
                    SaveMonthlySchedule(currentScheduleSettings);
                    break;
                case 4:
                    currentScheduleSettings.Periodicity = SchedulePeriodicity.Hour;
                    SaveHourSchedule(currentScheduleSettings);
                    break;
            }
        }

        private void SaveDailySchedule(ScheduleSettings ss)
        {
            // A new object replaces the previous Schedule on every save, so no value from another
            // periodicity remains.
            DailySchedule ds = new DailySchedule();
            ss.Schedule = ds;
            ds.DayPeriod = (int) dpv.nudScheduleByDay.Value;
        }

        private void SaveHourSchedule(ScheduleSettings ss)
        {
            HourSchedule ds = new HourSchedule();
            ss.Schedule = ds;
            ds.HourPeriod = (int)dpv.nudScheduleByHour.Value;
        }

        /// <summary>
        /// Replaces the schedule with a weekly one holding the week period and the list of checked
        /// days.
        /// </summary>
        private void SaveWeeklySchedule(ScheduleSettings ss)
        {
            WeeklySchedule ws = new WeeklySchedule();
            ss.Schedule = ws;

            ws.Week = (int) dpv.nudScheduleByWeek.Value;
            ws.WeekDays = GetCheckedWeekDaysList();
        }

        /// <summary>
        /// Builds the day list in Monday-first order with Sunday last as 0, matching
        /// InitWeeklySchedule. For example, Monday and Sunday checked give [1, 0]; no box checked
        /// gives an empty list.
        /// </summary>
        private List<int> GetCheckedWeekDaysList()
        {
            List<int> weekDaysList = new List<int>(7);

            if (dpv.uceMonday.Checked)
                weekDaysList.Add(1);
            if (dpv.uceTuesday.Checked)
                weekDaysList.Add(2);
            if (dpv.uceWednesday.Checked)
                weekDaysList.Add(3);
            if (dpv.uceThursday.Checked)
                weekDaysList.Add(4);
            if (dpv.uceFriday.Checked)
                weekDaysList.Add(5);
            if (dpv.uceSaturday.Checked)
                weekDaysList.Add(6);
            if (dpv.uceSunday.Checked)
                weekDaysList.Add(0);

            return weekDaysList;
        }

        /// <summary>
        /// Сохранить ежемесячное расписание
        /// </summary>
        private void SaveMonthlySchedule(ScheduleSettings ss)
        {
            // The monthly schedule wraps an inner schedule; any state other than the day-numbers
            // radio being checked is saved as ByWeekDays.
            MonthlySchedule ms = new MonthlySchedule();
            ss.Schedule = ms;

            if (dpv.rbMonthlyByDayNumbers.Checked == true)
            {
                ms.MonthlyScheduleKind = MonthlyScheduleKind.ByDayNumbers;

                MonthlyByDayNumbers mdn = new MonthlyByDayNumbers();
                ms.Schedule = mdn;
                
                // A single day number is kept, taken from the numeric control.
                mdn.Day = (int) dpv.nudMonthlyByDays.Value;
            }
            else
            {
                ms.MonthlyScheduleKind = MonthlyScheduleKind.ByWeekDays;

                MonthlyByWeekDays mwd = new MonthlyByWeekDays();

                ms.Schedule = mwd;

                // The combo indexes are stored as they are, so InitMonthlySchedule can assign them
                // straight back.
                mwd.Day = dpv.uceWeekDay.SelectedIndex;
                mwd.Week = dpv.uceWeekNumber.SelectedIndex;
            }

            // Passing true makes the months always come from the months form on save, whatever
            // scheduleMonthsChanged holds.
            ms.Months = GetCheckedMonthsList(true);
        }

        /// <summary>
        /// Сохранить расписание с выбранными месяцами
        /// </summary>
        private List<int> GetCheckedMonthsList(bool fromMonthsForm)
        {
            // Months are numbered from zero, 0 for January to 11 for December. For example,
            // January and March checked give [0, 2].
            List<int> monthsList = new List<int>(12);

            // When neither condition holds, the loaded monthly schedule's own Months list is
            // returned, the same list instance rather than a copy. If the current schedule is not
            // monthly, the result is an empty list.
            if (scheduleMonthsChanged || fromMonthsForm)
            {
                if (scheduleMonths.uceJanuary.Checked)
                    monthsList.Add(0);
                if (scheduleMonths.uceFebruary.Checked)
                    monthsList.Add(1);
                if (scheduleMonths.uceMarch.Checked)
                    monthsList.Add(2);
                if (scheduleMonths.uceApril.Checked)
                    monthsList.Add(3);
                if (scheduleMonths.uceMay.Checked)
                    monthsList.Add(4);
                if (scheduleMonths.uceJune.Checked)
                    monthsList.Add(5);
                if (scheduleMonths.uceJuly.Checked)
                    monthsList.Add(6);
                if (scheduleMonths.uceAugust.Checked)
                    monthsList.Add(7);
                if (scheduleMonths.uceSeptember.Checked)
                    monthsList.Add(8);
                if (scheduleMonths.uceOctober.Checked)
                    monthsList.Add(9);
                if (scheduleMonths.uceNovember.Checked)
                    monthsList.Add(10);
                if (scheduleMonths.uceDecember.Checked)
                    monthsList.Add(11);
            }
            else
            {
                MonthlySchedule ms = currentScheduleSettings.Schedule as MonthlySchedule;
                if (ms != null)
                    monthsList = ms.Months;
            }

            return monthsList;
        }

        #endregion Действия с расписанием.

        #region Обработчики основных событий.

        /// <summary>
        /// Событие загрузки представления
        /// </summary>
        private void dpv_Load(object sender, EventArgs e)
        {
            // LoadData and the hover handlers check this flag and do nothing until the view has
            // loaded.
            dpvIsLoaded = true;
        }

        private void dpv_SizeChanged(object sender, EventArgs e)
        {
            // Browser controls are resized only while the file manager tab is the selected one.
            if (dpv.utcPumpControl.SelectedTab == dpv.utpcFileManager.Tab)
                ResizeBrowsersControls();
        }

        internal void LoadData()
        {
            // при первой загрузке элементы не будут все отрисованы, о оставшуюся загрузку позаботятся OnDPViewInitialized и OnBeforeVisibleChanged
            if (!dpvIsLoaded)
                return;

            // The history is marked as not loaded for the program about to be shown.
            pumpHistoryIsLoaded = false;

            // Both parameter panels are emptied before the new program's data is fetched.
            dpv.pGeneralPumpParams.Controls.Clear();
            dpv.pIndividualPumpParams.Controls.Clear();

            HideProgressBars();
            HideLabels();

            SetButtonsState();
            // The pump control view is selected after the buttons are updated.
            SetSelectedTab(dpv.utcViews, dpv.utpcPumpControl.Tab);

            // общая инициализация
            pumpRegistryElement = dataPumpManager.DataPumpInfo.PumpRegistry[programIdentifier];
            // The handlers in this class test dataPumpProgress for null, and here it is set for
            // the current programIdentifier.
            dataPumpProgress = dataPumpManager.DataPumpInfo[programIdentifier];

            // инициализация модуля закачки
            InitializePumpModule();

            // The workplace caption takes the registry element's name.
            Workplace.ViewObjectCaption = pumpRegistryElement.Name;

            // The home button handler is called directly with null event arguments.
            tsbLeftHome_Click(dpv.tsbLeftHome, null);
        }

        private void ugPumpRegistry_BeforeRowDeactivate(object sender, CancelEventArgs e)
        {
            // Tabs are synchronized with false before the registry grid's row loses activation.
            SyncTabs(false);
        }

        private void AfterGridRowActivate(UltraGrid grid, DataSet ds)
        {
            // Nothing is shown when the history table is empty, no row is active, or the active
            // row sits in the DATASOURCES band (case-insensitive). In the sources grid, only child
            // rows update the label.
            if (ds.Tables["PUMPHISTORY"].Rows.Count == 0 || grid.ActiveRow == null ||
                String.Compare(grid.ActiveRow.Band.Key, "DATASOURCES", true) == 0)
                return;

            // для вывода информации о закачке
            if (grid.ActiveRow.Cells != null)
            {
                UltraGridRow row;

                // A PH2DS row is a source under a history record, so its parent is used; clicking
                // a source under history row 15 therefore shows ID 15.
                if (String.Compare(grid.ActiveRow.Band.Key, "PH2DS", true) == 0)
                    // строка дочерняя
                    row = grid.ActiveRow.ParentRow;
                else
                    row = grid.ActiveRow;

                // Convert.ToInt32 throws if the ID cell text is not an integer.
                int id = Convert.ToInt32(row.Cells["ID"].Text);

                SetHistoryInfoLabelText(String.Format(
                    "ID закачки: {0}, дата закачки: {1}, примечание: {2}.",
                    id, row.Cells["PUMPDATE"].Text, row.Cells["COMMENTS"].Text)
                );
            }
        }

        private void ugPumpHistory_AfterRowActivate(object sender, EventArgs e)
        {
            AfterGridRowActivate(dpv.ugPumpHistory, dsPumpHistory);
        }

        private void ugDataSources_AfterRowActivate(object sender, EventArgs e)
        {
            AfterGridRowActivate(dpv.ugDataSources, dsDataSources);
        }

        private void HandleHistoryButtonClick(CellEventArgs e)
        {
            // Column keys are upper-cased, so the match ignores case.
            switch (e.Cell.Column.Key.ToUpper())
            {
                // Deleting requires an initialized program, so a missing progress object raises an
                // exception instead of being ignored.
                case "DELETEDATA":
                    // для удаления данных
                    if (dataPumpProgress == null)
                        throw new Exception("Ошибка при инициализации программы закачки.");

                    if (MessageBox.Show(
                        "Удалить закачанные данные?",
                        "",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question
                        , MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                        return;

                    // StartOperation runs before the try and StopOperation in the finally, so the
                    // indicator stops after an early return or an exception as well.
                    Workplace.OperationObj.Text = "Старт удаления данных...";
                    Workplace.OperationObj.StartOperation();
                    try
                    {

                    // -1 marks an ID that the clicked row and its parent do not supply.
                    int dataSourceId = -1, pumpHistoryId = -1;

                    // In source bands the row's ID is the source and the parent's ID is the
                    // history record. For example, source 7 under history 15 gives dataSourceId 7
                    // and pumpHistoryId 15, while a top-level source row leaves pumpHistoryId at
                    // -1.
                    if (e.Cell.Band.Key.ToUpper() == "DATASOURCES" || 
                        e.Cell.Band.Key.ToUpper() == "PH2DS")
                    {
                        // мы в гриде источников данных
                        dataSourceId = Convert.ToInt32(e.Cell.Row.Cells["ID"].Text);
                        if (e.Cell.Row.ParentRow != null)
                            pumpHistoryId = Convert.ToInt32(e.Cell.Row.ParentRow.Cells["ID"].Text);
                    }
                    else if (e.Cell.Band.Key.ToUpper() == "PUMPHISTORY" || 
                             e.Cell.Band.Key.ToUpper() == "DS2PH")
                    {
                        // мы в гриде истории закачек
                        pumpHistoryId = Convert.ToInt32(e.Cell.Row.Cells["ID"].Text);
                        // In history bands the roles are swapped: the row gives the history ID and
                        // any parent gives the source ID.
                        if (e.Cell.Row.ParentRow != null)
                            dataSourceId = Convert.ToInt32(e.Cell.Row.ParentRow.Cells["ID"].Text);
                    }

                    // A non-empty returned string is treated as the error text; an empty one means
                    // the deletion succeeded.
                    string s = dataPumpManager.DeleteData(pumpRegistryElement.ProgramIdentifier, pumpHistoryId, dataSourceId); 

                    if (s != String.Empty)
                    {
                        ShowErrorMessage("При удалении данных произошла ошибка: \n" + s);
                        return;
                    }
                    }
                    finally
                    {
                        Workplace.OperationObj.StopOperation();
                    }
                    break;
                case "GOTOLOG":
                    // The log button only switches to the Logs tab.
                    dpv.utcPumpControl.SelectedTab = dpv.utcPumpControl.Tabs["Logs"];
                    break;
            }
        }

        private void ClickGridCellButton(UltraGrid grid, DataSet ds, CellEventArgs e)
        {
            // The cell is deactivated before anything else, even when the checks below return
            // early.
            e.Cell.Activated = false;

            if (ds.Tables["PUMPHISTORY"].Rows.Count == 0)
                return;

            if (grid.ActiveRow == null)
                return;

            HandleHistoryButtonClick(e);
        }

        private void ugPumpHistory_ClickCellButton(object sender, CellEventArgs e)
        {
            ClickGridCellButton(dpv.ugPumpHistory, dsPumpHistory, e);
        }

        private void ugDataSources_ClickCellButton(object sender, CellEventArgs e)
        {
            ClickGridCellButton(dpv.ugDataSources, dsDataSources, e);
        }

        /// <summary>
        /// Band 0 holds history records and band 1 holds their sources. Top rows get a delete
        /// tooltip that includes the number of their child rows.
        /// </summary>
        private static void ugPumpHistory_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (e.Row.Band.Index == 0)
            {
                e.Row.Cells["GOTOLOG"].ToolTipText = "Перейти в лог";
                if (e.Row.ChildBands != null)
                    e.Row.Cells["DELETEDATA"].ToolTipText = "Удалить данные (источников данных: " + e.Row.ChildBands[0].Rows.Count + ")";
            }

            if (e.Row.Band.Index == 1)
            {
                e.Row.Cells["DELETEDATA"].ToolTipText = "Удалить данные";
            }

            if (e.Row.Band.Index == 1)
            {
                // A source flagged "1" in Deleted is hidden. Otherwise the Locked cell shows an
                // image: Check when unlocked, ProtectForm when locked; the style is set on the
                // whole column each time.
                if (e.Row.Cells["Deleted"].Value.ToString() == "1")
                {
                    e.Row.Hidden = true;
                }
                else
                {
                    UltraGridCell cell = e.Row.Cells["Locked"];
                    cell.Column.Style = ColumnStyle.Image;

                    if (!Convert.ToBoolean(cell.Value))
                    {
                        cell.Appearance.ImageBackground = Resources.Check;
                        cell.ToolTipText = "Источник открыт для изменений";
                    }
                    else
                    {
                        cell.Appearance.ImageBackground = Resources.ProtectForm;
                        cell.ToolTipText = "Источник закрыт от изменений";
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the history grid: here band 0 is the sources, so the Deleted and Locked handling
        /// runs for band 0, and band 1 history rows get the log and delete tooltips.
        /// </summary>
        private static void ugDataSources_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (e.Row.Band.Index == 0)
            {
                if (e.Row.ChildBands != null)
                    e.Row.Cells["DELETEDATA"].ToolTipText = "Удалить данные (записей закачки: " + e.Row.ChildBands[0].Rows.Count + ")";
            }

            if (e.Row.Band.Index == 1)
            {
                e.Row.Cells["GOTOLOG"].ToolTipText = "Перейти в лог";
                e.Row.Cells["DELETEDATA"].ToolTipText = "Удалить данные";
            }

            if (e.Row.Band.Index == 0)
            {
                if (e.Row.Cells["Deleted"].Value.ToString() == "1")
                {
                    e.Row.Hidden = true;
                }
                else
                {
                    UltraGridCell cell = e.Row.Cells["Locked"];
                    cell.Column.Style = ColumnStyle.Image;

                    if (!Convert.ToBoolean(cell.Value))
                    {
                        cell.Appearance.ImageBackground = Resources.Check;
                        cell.ToolTipText = "Источник открыт для изменений";
                    }
                    else
                    {
                        cell.Appearance.ImageBackground = Resources.ProtectForm;
                        cell.ToolTipText = "Источник закрыт от изменений";
                    }
                }
            }
        }

        /// <summary>
        /// Событие при наведении мыши на кнопки управления ходом закачки
        /// </summary>
        private void ubtnStartPumpData_MouseEnter(object sender, EventArgs e)
        {
            // The button Tag packs two numbers: stage state = tag / 10 and action = tag % 10. For
            // example, tag 21 gives state value 2 and action value 1.
            if (!dpvIsLoaded || dataPumpProgress == null)
                return;

            // The direct cast throws if the sender is not an UltraButton, so the null check only
            // catches a null sender.
            UltraButton btn = (UltraButton) sender;
            if (btn == null)
                return;

            int tag = Convert.ToInt32(btn.Tag);
            PumpProcessStates ps = (PumpProcessStates) (Convert.ToInt32(btn.Tag) / 10);

            // No hint is shown for a stage that is absent from the queue.
            if (pumpRegistryElement.StagesQueue[ps] == null)
                return;

            switch (tag % 10)
            {
                case (int) DataPumpButtonActions.Start:
                    // Each hint appears at the button's lower-right corner, relative to
                    // utpcPumpRuling, for 1000 ms.
                    dpv.ttHint.Show("Старт", dpv.utpcPumpRuling, btn.Location.X + btn.Width, btn.Location.Y + btn.Height, 1000);
                    break;
                case (int) DataPumpButtonActions.Pause:
                    dpv.ttHint.Show("Пауза", dpv.utpcPumpRuling, btn.Location.X + btn.Width, btn.Location.Y + btn.Height, 1000);
                    break;
                case (int) DataPumpButtonActions.Stop:
                    dpv.ttHint.Show("Стоп", dpv.utpcPumpRuling, btn.Location.X + btn.Width, btn.Location.Y + btn.Height, 1000);
                    break;
                case (int) DataPumpButtonActions.Skip:
                    // The skip button toggles: for a stage that starts as skipped it offers to
                    // return the stage to the queue.
                    if (pumpRegistryElement.StagesQueue[ps].StageInitialState == StageState.Skipped)
                        dpv.ttHint.Show("В очередь", dpv.utpcPumpRuling, btn.Location.X + btn.Width, btn.Location.Y + btn.Height, 1000);
                    else
                        dpv.ttHint.Show("Пропустить", dpv.utpcPumpRuling, btn.Location.X + btn.Width, btn.Location.Y + btn.Height, 1000);
                    break;
            }
        }

        private void ubtnStartPumpData_MouseLeave(object sender, EventArgs e)
        {
            if (!dpvIsLoaded)
                return;

            // Hides whatever hint the matching MouseEnter handler showed.
            dpv.ttHint.Hide(dpv.utpcPumpRuling);
        }

        private void upicPumpData_MouseEnter(object sender, EventArgs e)
        {
            // StagesQueue is also checked here, because the picture path indexes it directly.
            if (!dpvIsLoaded || dataPumpProgress == null || pumpRegistryElement.StagesQueue == null)
                return;

            UltraPictureBox pic = (UltraPictureBox) sender;
            if (pic == null || pic.Image == null)
                return;

            // Picture tags are packed the other way round: stage = tag % 10, and a tens digit of 2
            // selects the current state instead of the initial one. For example, tag 23 reads
            // stage 3's current state, while tag 13 reads its initial state.
            int tag = Convert.ToInt32(pic.Tag);
            PumpProcessStates ps = (PumpProcessStates) (tag % 10);
            IStagesQueueElement stageQueue = pumpRegistryElement.StagesQueue[ps];

            if (stageQueue == null)
                return;

            StageState stageState = stageQueue.StageInitialState;
            if (tag / 10 == 2)
                stageState = stageQueue.StageCurrentState;

            // A state not listed here produces no hint.
            switch (stageState)
            {
                case StageState.ClosedWithErrors:
                    dpv.ttHint.Show("Закончено с ошибками", dpv.utpcPumpRuling, pic.Location.X + pic.Width, pic.Location.Y + pic.Height, 1000);
                    break;
                case StageState.InProcess:
                    dpv.ttHint.Show("Выполняется", dpv.utpcPumpRuling, pic.Location.X + pic.Width, pic.Location.Y + pic.Height, 1000);
                    break;
                case StageState.NotStarted:
                    dpv.ttHint.Show("В очереди", dpv.utpcPumpRuling, pic.Location.X + pic.Width, pic.Location.Y + pic.Height, 1000);
                    break;
                case StageState.Skipped:
                    dpv.ttHint.Show("Пропущено", dpv.utpcPumpRuling, pic.Location.X + pic.Width, pic.Location.Y + pic.Height, 1000);
                    break;
                case StageState.Successfully:
                    dpv.ttHint.Show("Закончено успешно", dpv.utpcPumpRuling, pic.Location.X + pic.Width, pic.Location.Y + pic.Height, 1000);
                    break;
                case StageState.Locked:
                    dpv.ttHint.Show("Этап заблокирован", dpv.utpcPumpRuling, pic.Location.X + pic.Width, pic.Location.Y + pic.Height, 1000);
                    break;
            }
        }

        #endregion Обработчики основных событий.
    }
}
