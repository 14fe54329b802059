/*
 * Builds the data pump control screen in code. An outer tab control holds a control page and a
 * page shown when no program is chosen; inside the control page are a toolbar and seven tabs.
 * InitializeComponent creates the page fields first and then calls one Initialize method per tab,
 * and each of these creates its controls, stores them in the internal fields and lays them out.
 * The per-stage controls of the ruling tab are created in a loop and assigned to their fields by
 * name through reflection, so the stages table, the field names and the DataPumpButtonActions
 * names must stay in step.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinProgressBar;
using Infragistics.Win.UltraWinTabControl;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Экран управления программой закачки: закладки управления этапами, параметров, расписания,
    /// файлового менеджера, выполненных операций, протоколов и предпросмотра.
    /// </summary>
    internal class DataPumpView : BaseView
    {
        public DataPumpView()
        {
            InitializeComponent();
        }

        /// <summary>Этапы закачки: имя в именах элементов и подпись.</summary>
        private static readonly string[,] stages =
        {
            { "PreviewData", "Предпросмотр данных" }, { "PumpData", "Закачка данных" }, { "ProcessData", "Обработка данных" },
            { "AssociateData", "Сопоставление данных" }, { "ProcessCube", "Расчет кубов" }, { "CheckData", "Проверка данных" }
        };

        internal UltraTabControl utcViews, utcPumpControl, utcSchedulePeriod, utcLogs, utcReportParts;
        /// <summary>
        /// utpcUnknownPump sits beside utpcPumpControl on utcViews. The schedule pages belong to
        /// utcSchedulePeriod and the log pages to utcLogs.
        /// </summary>
        internal UltraTabPageControl utpcPumpControl, utpcUnknownPump, utpcPumpRuling, utpcPumpParams, utpcSchedule,
            utpcFileManager, utpcExecutedOps, utpcLog, utpcPreviewData, utpcScheduleOnce, utpcScheduleDaily,
            utpcScheduleWeekly, utpcScheduleMonthly, utpcScheduleHour, utpcPumpDataLog, utpcProcessDataLog,
            utpcAssociateDataLog, utpcProcessCubeLog, utpcCheckDataLog, utpcDeleteDataLog, utpcClassifiers;
        internal ToolStripButton tsbRefresh;
        internal ToolTip ttHint;

        // управление этапами
        internal UltraPictureBox upicPreviewData, upicPumpData, upicProcessData, upicAssociateData, upicProcessCube, upicCheckData;
        internal UltraPictureBox upicPreviewDataResult, upicPumpDataResult, upicProcessDataResult, upicAssociateDataResult,
            upicProcessCubeResult, upicCheckDataResult;
        /// <summary>
        /// Per-stage field names are prefix plus stage name plus suffix, exactly as
        /// InitializePumpRuling builds them from the stages table, e.g. ubtnStopPumpData or
        /// ulCheckDataEndTime. A missing or misspelt field makes Set throw while the view is being
        /// constructed.
        /// </summary>
        internal UltraButton ubtnStartPreviewData, ubtnPausePreviewData, ubtnStopPreviewData, ubtnSkipPreviewData;
        internal UltraButton ubtnStartPumpData, ubtnPausePumpData, ubtnStopPumpData, ubtnSkipPumpData;
        internal UltraButton ubtnStartProcessData, ubtnPauseProcessData, ubtnStopProcessData, ubtnSkipProcessData;
        internal UltraButton ubtnStartAssociateData, ubtnPauseAssociateData, ubtnStopAssociateData, ubtnSkipAssociateData;
        internal UltraButton ubtnStartProcessCube, ubtnPauseProcessCube, ubtnStopProcessCube, ubtnSkipProcessCube;
        internal UltraButton ubtnStartCheckData, ubtnPauseCheckData, ubtnStopCheckData, ubtnSkipCheckData;
        internal UltraProgressBar upbPreviewData, upbPumpData, upbProcessData, upbAssociateData, upbProcessCube, upbCheckData;
        internal UltraLabel ulPreviewDataMessage, ulPumpDataMessage, ulProcessDataMessage, ulAssociateDataMessage, ulProcessCubeMessage, ulCheckDataMessage;
        internal UltraLabel ulPreviewDataStartTime, ulPumpDataStartTime, ulProcessDataStartTime, ulAssociateDataStartTime, ulProcessCubeStartTime, ulCheckDataStartTime;
        internal UltraLabel ulPreviewDataEndTime, ulPumpDataEndTime, ulProcessDataEndTime, ulAssociateDataEndTime, ulProcessCubeEndTime, ulCheckDataEndTime;
        internal UltraLabel ulPreviewDataComment, ulPumpDataComment, ulProcessDataComment, ulAssociateDataComment, ulProcessCubeComment, ulCheckDataComment;
        internal UltraLabel ulPumpRuleMsg;

        // параметры
        internal SplitContainer scGeneralParams, scIndividualParams;
        /// <summary>
        /// Both panels are assigned through ParamsSplit's out parameter: the general panel goes in
        /// the upper split and the individual panel in the lower one.
        /// </summary>
        internal Panel pGeneralPumpParams;
        internal Panel pIndividualPumpParams;

        // расписание
        internal UltraComboEditor uceSchedulePeriod, uceWeekNumber, uceWeekDay;
        internal UltraDateTimeEditor udteScheduleStartDate, udteScheduleStartTime;
        internal NumericUpDown nudScheduleByDay, nudScheduleByWeek, nudMonthlyByDays, nudScheduleByHour;
        internal UltraCheckEditor uceMonday, uceTuesday, uceWednesday, uceThursday, uceFriday, uceSaturday, uceSunday;
        internal RadioButton rbMonthlyByDayNumbers, rbMonthlyByWeekDays;
        internal UltraButton ubtnScheduleMonths, ubtnApplySchedule, ubtnCancelSchedule;
        internal UltraLabel ulSchedulerInfo;

        // файловый менеджер
        internal SplitContainer scBrowsers;
        /// <summary>
        /// Each browser and its toolstrip items are produced by Browser, with names built from
        /// "Left" or "Right".
        /// </summary>
        internal FolderBrowser wbLeftBrowser, wbRightBrowser;
        internal ToolStrip tsLeftBrowserCaption, tsRightBrowserCaption;
        internal ToolStripTextBox tstbLeftBrowserCaption, tstbRightBrowserCaption;
        internal ToolStripSplitButton tsbLeftBack, tsbLeftForward, tsbLeftDrives, tsbRightBack, tsbRightForward, tsbRightDrives;
        internal ToolStripButton tsbLeftUp, tsbLeftRefresh, tsbLeftHome, tsbRightUp, tsbRightRefresh, tsbRightHome;
        internal ToolStripDropDownButton tsbLeftView, tsbRightView;

        // выполненные операции
        internal UltraGrid ugPumpHistory, ugDataSources;
        internal UltraLabel ulHistoryInfo, ulHistoryMsg;

        // предпросмотр
        internal UltraGrid ugReportData, ugFixedParameters;
        /// <summary>
        /// dsFixedParameters holds one table with string Name and Value columns, bound to
        /// ugFixedParameters. dsReportData is created empty.
        /// </summary>
        internal DataSet dsReportData, dsFixedParameters;
        internal RichTextBox rtbPart1, rtbPart2, rtbPart3;
        internal UltraLabel ulPreviewMsg;
        internal UltraButton ubtnApplyPreview, ubtnCancelPreview;

        /// <summary>
        /// The page fields are created before the Initialize calls because each call fills its
        /// page. The toolbar is added to utpcPumpControl after the fill-docked tab control, so it
        /// is docked first at the top and the tabs take the rest. Layout stays suspended for the
        /// whole build.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            ttHint = new ToolTip();
            utcViews = Tabs(this, DockStyle.Fill);
            utpcPumpControl = Page(utcViews, "PumpControl", "Закачка");
            utpcUnknownPump = Page(utcViews, "UnknownPump", "Нет программы");
            utpcUnknownPump.Controls.Add(new UltraLabel { Text = "Программа закачки не выбрана.", Dock = DockStyle.Fill });

            utcPumpControl = Tabs(utpcPumpControl, DockStyle.Fill);
            ToolStrip tsMain = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, Name = "tsMain" };
            tsbRefresh = new ToolStripButton("Обновить") { Name = "tsbRefresh", ToolTipText = "Обновить (на закладках параметров и расписания - сохранить)" };
            tsMain.Items.Add(tsbRefresh);
            utpcPumpControl.Controls.Add(tsMain);

            utpcPumpRuling = Page(utcPumpControl, "PumpRuling", "Управление");
            utpcPumpParams = Page(utcPumpControl, "PumpParams", "Параметры");
            utpcSchedule = Page(utcPumpControl, "Schedule", "Расписание");
            utpcFileManager = Page(utcPumpControl, "FileManager", "Файловый менеджер");
            utpcExecutedOps = Page(utcPumpControl, "ExecutedOps", "Выполненные операции");
            utpcLog = Page(utcPumpControl, "Logs", "Протоколы");
            utpcPreviewData = Page(utcPumpControl, "PreviewData", "Предпросмотр");

            InitializePumpRuling();
            InitializePumpParams();
            InitializeSchedule();
            InitializeFileManager();
            InitializeExecutedOps();
            InitializeLogs();
            InitializePreview();

            Name = "DataPumpView";
            Size = new Size(1000, 600);
            ResumeLayout(false);
        }

        /// <summary>По строке на этап: картинки состояния, подпись и описание, кнопки, прогресс, сообщение, время.</summary>
        private void InitializePumpRuling()
        {
            // AutoScroll lets the six stage rows scroll when the page is shorter than they are.
            utpcPumpRuling.AutoScroll = true;
            utpcPumpRuling.Controls.Add(Label("Этап", 50, 4, 170, null));
            utpcPumpRuling.Controls.Add(Label("Начало", 780, 4, 130, null));
            utpcPumpRuling.Controls.Add(Label("Окончание", 915, 4, 130, null));
            // Each actions entry must name a DataPumpButtonActions member, because Enum.Parse
            // turns it into the number stored in the button Tag. texts holds the matching captions
            // in the same order.
            string[] actions = { "Start", "Pause", "Stop", "Skip" };
            string[] texts = { "Старт", "Пауза", "Стоп", "Пропуск" };
            for (int i = 0; i < 6; i++)
            {
                string stage = stages[i, 0];
                // Rows are 58 pixels apart starting at y = 26, so stage 1 is at 26 and stage 6 at
                // 316. number is the 1-based stage number used in the tags.
                int y = 26 + i * 58, number = i + 1;
                // The state picture is tagged 10 + number and the result picture 20 + number, e.g.
                // 12 and 22 for PumpData.
                Set("upic" + stage, new UltraPictureBox { Location = new Point(8, y + 4), Size = new Size(16, 16), Tag = 10 + number });
                Set("upic" + stage + "Result", new UltraPictureBox { Location = new Point(28, y + 4), Size = new Size(16, 16), Tag = 20 + number });
                utpcPumpRuling.Controls.Add(Label(stages[i, 1], 50, y + 4, 170, null));
                // Four buttons per row start at x = 225, spaced 72 apart (225, 297, 369, 441),
                // each 70 wide. Their Tag is number * 10 plus the action's enum value, e.g. 30 +
                // (int)Stop for the Stop button of ProcessData.
                for (int a = 0; a < 4; a++)
                    Set("ubtn" + actions[a] + stage, new UltraButton { Text = texts[a], Location = new Point(225 + a * 72, y), Size = new Size(70, 24),
                        Tag = number * 10 + (int)Enum.Parse(typeof(DataPumpButtonActions), actions[a]) });
                Set("upb" + stage, new UltraProgressBar { Location = new Point(520, y + 2), Size = new Size(250, 20), Visible = false });
                Set("ul" + stage + "StartTime", Label("Нет данных", 780, y + 4, 130, "StartTime"));
                Set("ul" + stage + "EndTime", Label("Нет данных", 915, y + 4, 130, "EndTime"));
                Set("ul" + stage + "Comment", Label(string.Empty, 50, y + 30, 460, null));
                Set("ul" + stage + "Message", Label("Нет данных", 520, y + 30, 520, "Message"));
            }
            // Placed at 26 + 6 * 58 = 374, the slot a seventh row would use, so it sits just below
            // the last stage. It starts hidden and red.
            ulPumpRuleMsg = Label(string.Empty, 8, 26 + 6 * 58, 900, null);
            ulPumpRuleMsg.ForeColor = Color.Red;
            ulPumpRuleMsg.Visible = false;
            ulPumpRuleMsg.Name = "ulPumpRuleMsg";
            utpcPumpRuling.Controls.Add(ulPumpRuleMsg);
        }

        private void InitializePumpParams()
        {
            // The splits are added in reverse of display order. The fill-docked individual split
            // comes first and the top-docked general split second, so WinForms docks the general
            // split at the top, 150 pixels high, and the individual one takes the rest.
            scIndividualParams = ParamsSplit("Параметры программы закачки", DockStyle.Fill, out pIndividualPumpParams);
            scGeneralParams = ParamsSplit("Общие параметры закачки", DockStyle.Top, out pGeneralPumpParams);
            scGeneralParams.Height = 150;
            pGeneralPumpParams.Name = "pGeneralPumpParams";
            pIndividualPumpParams.Name = "pIndividualPumpParams";
        }

        private SplitContainer ParamsSplit(string caption, DockStyle dock, out Panel panel)
        {
            // Horizontal orientation stacks the caption above the panel. Because Panel1 is fixed,
            // resizing changes only the parameter panel.
            SplitContainer split = new SplitContainer { Dock = dock, Orientation = Orientation.Horizontal, FixedPanel = FixedPanel.Panel1 };
            split.Panel1.Controls.Add(new UltraLabel { Text = caption, Dock = DockStyle.Fill, Font = new Font(Font, FontStyle.Bold) });
            // The scrolling panel is handed back through panel for callers to fill with parameter
            // editors.
            panel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            split.Panel2.Controls.Add(panel);
            utpcPumpParams.Controls.Add(split);
            return split;
        }

        private void InitializeSchedule()
        {
            utpcSchedule.Controls.Add(Label("Запуск:", 8, 12, 90, null));
            // The period items follow the same order as the period pages created below: once,
            // daily, weekly, monthly, hourly.
            uceSchedulePeriod = Combo("uceSchedulePeriod", 100, 8, 160, "Однократно", "Ежедневно", "Еженедельно", "Ежемесячно", "Ежечасно");
            utpcSchedule.Controls.Add(uceSchedulePeriod);
            utpcSchedule.Controls.Add(Label("Начиная с:", 280, 12, 80, null));
            udteScheduleStartDate = new UltraDateTimeEditor { Name = "udteScheduleStartDate", Location = new Point(365, 8), Width = 110 };
            // The time editor shows hours and minutes in 24-hour form.
            udteScheduleStartTime = new UltraDateTimeEditor { Name = "udteScheduleStartTime", Location = new Point(480, 8), Width = 90, MaskInput = "{time}" };
            udteScheduleStartTime.CustomFormat = "HH:mm";
            udteScheduleStartTime.Format = DateTimePickerFormat.Custom;
            utpcSchedule.Controls.AddRange(new Control[] { udteScheduleStartDate, udteScheduleStartTime });

            utcSchedulePeriod = new UltraTabControl { Location = new Point(8, 40), Size = new Size(600, 170), Name = "utcSchedulePeriod" };
            utpcSchedule.Controls.Add(utcSchedulePeriod);
            utpcScheduleOnce = Page(utcSchedulePeriod, "Once", "Однократно");
            utpcScheduleDaily = Page(utcSchedulePeriod, "Daily", "Ежедневно");
            utpcScheduleWeekly = Page(utcSchedulePeriod, "Weekly", "Еженедельно");
            utpcScheduleMonthly = Page(utcSchedulePeriod, "Monthly", "Ежемесячно");
            utpcScheduleHour = Page(utcSchedulePeriod, "Hour", "Ежечасно");
            utpcScheduleOnce.Controls.Add(Label("Закачка будет запущена один раз в заданные дату и время.", 8, 12, 500, null));

            utpcScheduleDaily.Controls.Add(Label("Каждые", 8, 12, 60, null));
            // The upper bounds per period are 365 days, 52 weeks, day 31 of the month and 24
            // hours.
            nudScheduleByDay = Number("nudScheduleByDay", 70, 8, 365);
            utpcScheduleDaily.Controls.AddRange(new Control[] { nudScheduleByDay, Label("дн.", 140, 12, 60, null) });

            utpcScheduleWeekly.Controls.Add(Label("Каждую", 8, 12, 60, null));
            nudScheduleByWeek = Number("nudScheduleByWeek", 70, 8, 52);
            utpcScheduleWeekly.Controls.AddRange(new Control[] { nudScheduleByWeek, Label("неделю по дням:", 140, 12, 150, null) });
            string[] days = { "Понедельник", "Вторник", "Среда", "Четверг", "Пятница", "Суббота", "Воскресенье" };
            UltraCheckEditor[] dayBoxes = new UltraCheckEditor[7];
            for (int i = 0; i < 7; i++)
            {
                // i % 4 gives the column and i / 4 the row. Monday to Thursday fill the first row
                // at x 8, 138, 268 and 398, and Friday to Sunday the second row at y 66.
                dayBoxes[i] = new UltraCheckEditor { Text = days[i], Location = new Point(8 + i % 4 * 130, 40 + i / 4 * 26), Width = 125 };
                utpcScheduleWeekly.Controls.Add(dayBoxes[i]);
            }
            uceMonday = dayBoxes[0]; uceTuesday = dayBoxes[1]; uceWednesday = dayBoxes[2]; uceThursday = dayBoxes[3];
            uceFriday = dayBoxes[4]; uceSaturday = dayBoxes[5]; uceSunday = dayBoxes[6];
            string[] dayNames = { "uceMonday", "uceTuesday", "uceWednesday", "uceThursday", "uceFriday", "uceSaturday", "uceSunday" };
            // The names are set after creation, in the same Monday-first order as the fields
            // above.
            for (int i = 0; i < 7; i++)
                dayBoxes[i].Name = dayNames[i];

            // Both radio buttons have utpcScheduleMonthly as their parent, so WinForms makes them
            // mutually exclusive. Day-number mode is checked at start.
            rbMonthlyByDayNumbers = new RadioButton { Text = "Число месяца:", Name = "rbMonthlyByDayNumbers", Location = new Point(8, 10), Width = 140, Checked = true };
            nudMonthlyByDays = Number("nudMonthlyByDays", 150, 10, 31);
            rbMonthlyByWeekDays = new RadioButton { Text = "День недели:", Name = "rbMonthlyByWeekDays", Location = new Point(8, 40), Width = 140 };
            // Дни недели с воскресенья (0), как в расписании.
            uceWeekNumber = Combo("uceWeekNumber", 150, 40, 110, "первый", "второй", "третий", "четвертый", "последний");
            uceWeekDay = Combo("uceWeekDay", 265, 40, 130, "воскресенье", "понедельник", "вторник", "среда", "четверг", "пятница", "суббота");
            ubtnScheduleMonths = new UltraButton { Text = "Месяцы...", Name = "ubtnScheduleMonths", Location = new Point(8, 75), Width = 100 };
            utpcScheduleMonthly.Controls.AddRange(new Control[] { rbMonthlyByDayNumbers, nudMonthlyByDays, rbMonthlyByWeekDays, uceWeekNumber, uceWeekDay, ubtnScheduleMonths });

            utpcScheduleHour.Controls.Add(Label("Каждые", 8, 12, 60, null));
            nudScheduleByHour = Number("nudScheduleByHour", 70, 8, 24);
            utpcScheduleHour.Controls.AddRange(new Control[] { nudScheduleByHour, Label("ч.", 140, 12, 60, null) });

            ulSchedulerInfo = Label("Расписание не установлено", 8, 220, 800, null);
            ulSchedulerInfo.Name = "ulSchedulerInfo";
            ubtnApplySchedule = new UltraButton { Text = "Применить", Name = "ubtnApplySchedule", Location = new Point(8, 250), Width = 110 };
            ubtnCancelSchedule = new UltraButton { Text = "Отменить", Name = "ubtnCancelSchedule", Location = new Point(125, 250), Width = 110 };
            utpcSchedule.Controls.AddRange(new Control[] { ulSchedulerInfo, ubtnApplySchedule, ubtnCancelSchedule });
        }

        private void InitializeFileManager()
        {
            scBrowsers = new SplitContainer { Dock = DockStyle.Fill, Name = "scBrowsers" };
            // Keeps the splitter in the middle on every resize. Widths of 100 or less are skipped
            // because there half the width may not fit the panels' minimum sizes, and the
            // assignment could throw.
            scBrowsers.Resize += delegate { if (scBrowsers.Width > 100) scBrowsers.SplitterDistance = scBrowsers.Width / 2; };
            utpcFileManager.Controls.Add(scBrowsers);
            // Both sides are built by the same helper; only the side text in the names differs,
            // e.g. tsbLeftBack and tsbRightBack.
            wbLeftBrowser = Browser(scBrowsers.Panel1, "Left", out tsLeftBrowserCaption, out tstbLeftBrowserCaption, out tsbLeftBack, out tsbLeftForward,
                out tsbLeftUp, out tsbLeftRefresh, out tsbLeftHome, out tsbLeftDrives, out tsbLeftView);
            wbRightBrowser = Browser(scBrowsers.Panel2, "Right", out tsRightBrowserCaption, out tstbRightBrowserCaption, out tsbRightBack, out tsbRightForward,
                out tsbRightUp, out tsbRightRefresh, out tsbRightHome, out tsbRightDrives, out tsbRightView);
        }

        /// <summary>Панель файлового менеджера: строка пути, панель кнопок и содержимое папки.</summary>
        private static FolderBrowser Browser(Control parent, string side, out ToolStrip caption, out ToolStripTextBox captionText,
            out ToolStripSplitButton back, out ToolStripSplitButton forward, out ToolStripButton up, out ToolStripButton refresh,
            out ToolStripButton home, out ToolStripSplitButton drives, out ToolStripDropDownButton view)
        {
            FolderBrowser browser = new FolderBrowser { Dock = DockStyle.Fill, Name = "wb" + side + "Browser" };
            captionText = new ToolStripTextBox { ReadOnly = true, Name = "tstb" + side + "BrowserCaption" };
            // The path strip holds only the read-only text box and cannot overflow.
            caption = new ToolStrip(captionText) { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, CanOverflow = false, Name = "ts" + side + "BrowserCaption" };
            back = new ToolStripSplitButton("<") { Name = "tsb" + side + "Back", ToolTipText = "Назад" };
            forward = new ToolStripSplitButton(">") { Name = "tsb" + side + "Forward", ToolTipText = "Вперед" };
            up = new ToolStripButton("..") { Name = "tsb" + side + "Up", ToolTipText = "Вверх" };
            refresh = new ToolStripButton("Обновить") { Name = "tsb" + side + "Refresh" };
            home = new ToolStripButton("Источники") { Name = "tsb" + side + "Home", ToolTipText = "Каталог источников данных программы" };
            drives = new ToolStripSplitButton { Name = "tsb" + side + "Drives" };
            view = new ToolStripDropDownButton("Вид") { Name = "tsb" + side + "View" };
            // The view menu offers icons, list and table, in that order.
            view.DropDownItems.Add("Значки");
            view.DropDownItems.Add("Список");
            view.DropDownItems.Add("Таблица");
            ToolStrip buttons = new ToolStrip(back, forward, up, refresh, home, drives, view) { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, Name = "ts" + side + "Browser" };
            // The controls are added as browser, buttons, caption, and the last-added is docked
            // first. So the path strip is at the top, the button strip is below it and the folder
            // view fills the rest.
            parent.Controls.AddRange(new Control[] { browser, buttons, caption });
            return browser;
        }

        private void InitializeExecutedOps()
        {
            ugPumpHistory = new UltraGrid { Dock = DockStyle.Fill, Name = "ugPumpHistory" };
            ugDataSources = new UltraGrid { Dock = DockStyle.Fill, Name = "ugDataSources" };
            // Horizontal orientation puts the history grid above the data-sources grid.
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(ugPumpHistory);
            split.Panel2.Controls.Add(ugDataSources);
            ulHistoryMsg = new UltraLabel { Dock = DockStyle.Top, ForeColor = Color.Red, Visible = false, Name = "ulHistoryMsg" };
            ulHistoryInfo = new UltraLabel { Dock = DockStyle.Bottom, Name = "ulHistoryInfo", Tag = null };
            // The bottom info label and the top message label are docked before the fill split.
            // The message label is red and hidden at start.
            utpcExecutedOps.Controls.AddRange(new Control[] { split, ulHistoryMsg, ulHistoryInfo });
        }

        private void InitializeLogs()
        {
            // The seven log pages are created empty here.
            utcLogs = Tabs(utpcLog, DockStyle.Fill);
            utpcPumpDataLog = Page(utcLogs, "PumpDataLog", "Закачка");
            utpcProcessDataLog = Page(utcLogs, "ProcessDataLog", "Обработка");
            utpcAssociateDataLog = Page(utcLogs, "AssociateDataLog", "Сопоставление");
            utpcProcessCubeLog = Page(utcLogs, "ProcessCubeLog", "Расчет кубов");
            utpcCheckDataLog = Page(utcLogs, "CheckDataLog", "Проверка");
            utpcDeleteDataLog = Page(utcLogs, "DeleteDataLog", "Удаление");
            utpcClassifiers = Page(utcLogs, "Classifiers", "Классификаторы");
        }

        private void InitializePreview()
        {
            utpcPreviewData.Enabled = false;
            dsReportData = new DataSet("ReportData");
            dsFixedParameters = new DataSet("FixedParameters");
            DataTable fixedParameters = dsFixedParameters.Tables.Add("FixedParameters");
            fixedParameters.Columns.Add("Name", typeof(string));
            fixedParameters.Columns.Add("Value", typeof(string));
            ulPreviewMsg = new UltraLabel { Dock = DockStyle.Top, Text = "Закладка используется только на этапе предварительного просмотра" };
            ugReportData = new UltraGrid { Dock = DockStyle.Fill, Name = "ugReportData" };
            ugFixedParameters = new UltraGrid { Dock = DockStyle.Top, Height = 150, Name = "ugFixedParameters" };
            ugFixedParameters.DataSource = fixedParameters;
            // Created without a parent so the Part calls can fill it first; it is placed into the
            // split's second panel further down.
            utcReportParts = Tabs(null, DockStyle.Fill);
            rtbPart1 = Part("Part1", "Часть 1");
            rtbPart2 = Part("Part2", "Часть 2");
            rtbPart3 = Part("Part3", "Часть 3");
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(ugReportData);
            // The fill-docked tab control is added first and the top-docked parameter grid second.
            // So the 150-pixel grid sits on top and the report parts fill the space below it.
            split.Panel2.Controls.AddRange(new Control[] { utcReportParts, ugFixedParameters });
            ubtnApplyPreview = new UltraButton { Text = "Принять", Location = new Point(8, 4), Width = 100 };
            ubtnCancelPreview = new UltraButton { Text = "Отменить", Location = new Point(115, 4), Width = 100 };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            buttons.Controls.AddRange(new Control[] { ubtnApplyPreview, ubtnCancelPreview });
            // The buttons dock at the bottom and the message at the top before the split fills the
            // middle. The whole tab starts disabled.
            utpcPreviewData.Controls.AddRange(new Control[] { split, ulPreviewMsg, buttons });
        }

        private RichTextBox Part(string key, string text)
        {
            // Monospaced 9-point, read-only text without wrapping keeps the columns of a report
            // part aligned.
            RichTextBox part = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9) };
            // utcReportParts must already exist; each part gets its own tab page named from key.
            Page(utcReportParts, key, text).Controls.Add(part);
            return part;
        }

        /// <summary>Присваивает элемент полю с его именем и кладет его на закладку управления.</summary>
        private void Set(string name, Control control)
        {
            // The name and the field must match. GetField returns null for an unknown name, and
            // SetValue on null then throws. BindingFlags.NonPublic covers the internal fields. The
            // control always goes onto utpcPumpRuling, so Set serves only that tab.
            control.Name = name;
            GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(this, control);
            utpcPumpRuling.Controls.Add(control);
        }

        private static UltraLabel Label(string text, int x, int y, int width, object tag)
        {
            // The height is fixed at 18. AutoEllipsis cuts text longer than the width with an
            // ellipsis instead of wrapping it.
            return new UltraLabel { Text = text, Location = new Point(x, y), Size = new Size(width, 18), Tag = tag, AutoEllipsis = true };
        }

        private static UltraComboEditor Combo(string name, int x, int y, int width, params string[] items)
        {
            UltraComboEditor combo = new UltraComboEditor { Name = name, Location = new Point(x, y), Width = width };
            // DropDownList limits the editor to the listed items.
            combo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            foreach (string item in items)
                combo.Items.Add(item);
            return combo;
        }

        private static NumericUpDown Number(string name, int x, int y, int maximum)
        {
            // Minimum and Value are both 1, so every spinner made here starts at 1.
            return new NumericUpDown { Name = name, Location = new Point(x, y), Width = 65, Minimum = 1, Maximum = maximum, Value = 1 };
        }

        private static UltraTabControl Tabs(Control parent, DockStyle dock)
        {
            UltraTabControl tabs = new UltraTabControl { Dock = dock };
            // With a null parent the tab control is only created, and the caller has to add it
            // somewhere.
            if (parent != null)
                parent.Controls.Add(tabs);
            return tabs;
        }

        private static UltraTabPageControl Page(UltraTabControl tabs, string key, string text)
        {
            // Page names are "utpc" plus key, and the tab key is key itself; e.g. key "Schedule"
            // gives utpcSchedule.
            UltraTabPageControl page = new UltraTabPageControl { Name = "utpc" + key };
            tabs.Tabs.Add(new UltraTab { Key = key, Text = text, TabPage = page });
            return page;
        }
    }
}
