/*
 * Backs the data pump screen: it creates a DataPumpView, wires its tabs, grids, buttons, scheduler
 * controls and two side-by-side browser panels to handlers, and keeps the per-panel navigation
 * history and view mode for those panels. SetViewCtrl must run before Initialize, because every
 * wiring method reaches the controls through dpv. Initialize gets the data source and pump
 * managers from the active scheme, binds the control-update delegates and creates a stopped timer.
 * Once a registry element is chosen, InitializePumpModule rebuilds the progress and scheduler
 * event handlers, syncs the tabs and starts the timer if a pump is already running. The delegates
 * let other threads change controls through Control.Invoke, as SetButtonEnabled does, and
 * InternalFinalize releases the timer and the months dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Data;
using System.Windows.Forms;
using System.Runtime.Remoting.Lifetime;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.DataPumpUI;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Common;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinProgressBar;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.Misc;
using System.Threading;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    public partial class DataPumpUI : BaseViewObj
    {
        /// <summary>
        /// Пути, по которым ходил пользователь в файловом менеджере
        /// </summary>
        private ArrayList leftPathsVisited = new ArrayList(12);
        /// <summary>
        /// History of paths for the right panel, kept apart from the left one. The 12 passed to the
        /// constructor is only the starting capacity, not a limit on how many paths are kept.
        /// </summary>
        private ArrayList rightPathsVisited = new ArrayList(12);

        /// <summary>
        /// Текущий путь в истории путей
        /// </summary>
        private int leftCurrentPathIndex = -1;
        /// <summary>
        /// Position of the right panel in rightPathsVisited; -1 means no path has been recorded
        /// yet.
        /// </summary>
        private int rightCurrentPathIndex = -1;

        /// <summary>
        /// Текущий режим отображения папок в file manager'е
        /// </summary>
        private FolderViewMode leftBrowserViewMode = FolderViewMode.FVM_LIST;
        /// <summary>
        /// Display mode of the right panel, changed separately from the left one and starting as a
        /// list.
        /// </summary>
        private FolderViewMode rightBrowserViewMode = FolderViewMode.FVM_LIST;

        /// <summary>
        /// Set in Initialize from Workplace.ActiveScheme and null before that.
        /// </summary>
        private IDataSourceManager dataSourcesManager;
        /// <summary>
        /// Also set in Initialize; InitPumpSchedulerHandling takes its PumpScheduler, so it must
        /// run after Initialize.
        /// </summary>
        private IDataPumpManager dataPumpManager;
        /// <summary>
        /// Same object as fViewCtrl, typed as DataPumpView so the controls on the view can be
        /// reached directly.
        /// </summary>
        private DataPumpView dpv;

        /// <summary>
        /// Its workplace is set in SetViewCtrl and cleared again in InternalFinalize.
        /// </summary>
        private PumpParamsDisplaying pumpParams = new PumpParamsDisplaying();

        /// <summary>
        /// When null, InitializePumpModule returns without doing anything; GetDataSourcesUNCPath
        /// and CheckPermissions read from it without a null check.
        /// </summary>
        private IPumpRegistryElement pumpRegistryElement;
        /// <summary>
        /// Acts as the gate for CheckPermissions and for the caption set in Activate, and is handed
        /// to each new DataPumpProgressHandling.
        /// </summary>
        private IDataPumpProgress dataPumpProgress;

        /// <summary>
        /// Both saved flags start true, so nothing counts as unsaved until an edit clears them.
        /// </summary>
        private bool pumpParamsSaved = true;
        private bool pumpScheduleSaved = true;
        /// <summary>
        /// Created along with the view object; its Shown event is wired in SetSchedulerEvents and
        /// it is disposed in InternalFinalize.
        /// </summary>
        private ScheduleMonths scheduleMonths = new ScheduleMonths();
        private ScheduleSettings currentScheduleSettings;

        private DataSet dsPumpHistory;
        private DataSet dsDataSources;

        /// <summary>
        /// Delegates used to change controls through Control.Invoke. They stay null until
        /// InitDelegates binds them to the handler methods further down, so any Invoke made before
        /// Initialize would fail.
        /// </summary>
        private SetUpbPositionDelegate upb_SetPositionDelegate;
        private SetUpbTextDelegate upb_SetTextDelegate;
        private SetUpbVisibleDelegate upb_SetVisibleDelegate;
        private SetUlTextDelegate ul_SetTextDelegate;
        private SetUlVisibleDelegate ul_SetVisibleDelegate;
        private SetUbtnEnableDelegate ubtn_SetEnableDelegate;
        private SetSelectedTabDelegate setSelectedTab;

        private IInplaceProtocolView ipvPumpData;
        private IInplaceProtocolView ipvProcessData;
        private IInplaceProtocolView ipvAssociateData;
        private IInplaceProtocolView ipvDeleteData;
        private IInplaceProtocolView ipvProcessCube;
        private IInplaceProtocolView ipvCheckData;
        private IInplaceProtocolView ipvClassifiers;

        /// <summary>
        /// Replaced on every InitDataPumpProgressHandling call, after the old instance has been
        /// unsubscribed and disposed.
        /// </summary>
        private DataPumpProgressHandling dataPumpProgressHandling;
        /// <summary>
        /// Replaced in the same way by InitPumpSchedulerHandling.
        /// </summary>
        private PumpSchedulerHandling pumpSchedulerHandling;

        /// <summary>
        /// Both loaded flags start false.
        /// </summary>
        private bool dpvIsLoaded = false;
        private bool pumpHistoryIsLoaded = false;

        /// <summary>
        /// Период выполнения завершения операции
        /// </summary>
        private int timerPeriod = 2000;
        /// <summary>
        /// Задержка перед первым выполнением
        /// </summary>
        private int timerDueTime = -1;
        /// <summary>
        /// Created once by InitTimer in a stopped state; StartTimer and StopTimer switch it on and
        /// off, and InternalFinalize disposes it.
        /// </summary>
        private System.Threading.Timer timer;
        /// <summary>
        /// Holds the callback the timer runs.
        /// </summary>
        private TimerCallback timerDelegate;

        /// <summary>
        /// Copy of the identifier passed to the constructor, which is also forwarded to the base
        /// class.
        /// </summary>
        private string programIdentifier;

        /// <summary>
        /// Month names in the nominative case, where index 0 is January and index 11 is December.
        /// </summary>
        private string[] MonthByNumber = new string[] {"Январь", "Февраль", "Март", "Апрель", "Май", "Июнь", 
            "Июль", "Август", "Сентябрь", "Октябрь", "Ноябрь", "Декабрь"};
        /// <summary>
        /// Seven labels for combinations of parameters, indexed 0 to 6.
        /// </summary>
        private string[] KindsOfParamsByNumber = new string[] {"Финансовый орган, год", "Год", "Год, месяц", 
            "Год, месяц, вариант", "Год, вариант", "Год, квартал", "Год, территория"};

        /// <summary>
        /// The same months in the genitive case, with the same indexing as MonthByNumber.
        /// </summary>
        private string[] DeclMonthByNumber = new string[] {"января", "февраля", "марта", "апреля", "мая", "июня", 
            "июля", "августа", "сентября", "октября", "ноября", "декабря"};

        private ITextRepPump textRepPump;
        private DataSet textRepResultDataSet;
        private int fileIndex;

        /// <summary>
        /// Two-level lookup: an integer key selects a dictionary of FixedParameter objects keyed by
        /// string.
        /// </summary>
        private Dictionary<int, Dictionary<string, FixedParameter>> fixedParams;

        /// <summary>
        /// These three flags are filled by CheckPermissions and stay false until it runs with a
        /// non-null dataPumpProgress.
        /// </summary>
        private bool startPumpEnabled = false;
        private bool stopPumpEnabled = false;
        private bool deletePumpEnabled = false;
        /// <summary>
        /// All schedule state flags start false.
        /// </summary>
        private bool scheduleMonthsChanged = false;
        private bool scheduleChanged = false;
        private bool scheduleInitializing = false;
        private bool scheduleEnabled = false;

        /// <summary>
        /// Сопоставление записей из регистра закачки записям из реестра источников данных
        /// </summary>
        Dictionary<int, List<int>> history2DataSourcesMapping;
        /// <summary>
        /// Сопоставление записей реестра источников данных записям истории закачек
        /// </summary>
        Dictionary<int, List<int>> dataSources2HistoryMapping;

        /// <summary>
        /// Creates the view control and keeps a typed alias of it in dpv. It also points pumpParams
        /// at the current workplace so the parameter display can use it.
        /// </summary>
        protected override void SetViewCtrl()
        {
            fViewCtrl = new DataPumpView();
            dpv = (DataPumpView)fViewCtrl;
            pumpParams.workplace = this.Workplace;
        }

        public override System.Drawing.Icon Icon
        {
            // A new Icon is built from the 16-pixel bitmap's icon handle on every read, so the
            // result is not cached.
            get { return System.Drawing.Icon.FromHandle(global::Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.pump_DataPump_16.GetHicon()); }
        }
        public override Image TypeImage16
        {
            get { return global::Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.pump_DataPump_16; }
        }
        public override Image TypeImage24
        {
            get { return global::Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.pump_DataPump_24; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public DataPumpUI(string programIdentifier)
            : base(programIdentifier)
        {
            // The caption is fixed here; the programIdentifier is forwarded to the base and also
            // kept locally.
            Caption = "Закачка данных";
            this.programIdentifier = programIdentifier;
        }

        /// <summary>
        /// Инициализация таймера
        /// </summary>
        private void InitTimer()
        {
            // The null check makes repeated calls create only one timer.
            if (timer == null)
            {
                timerDelegate = OnTimerElapsed;
                timerDueTime = -1;
                // A due time of -1 is Timeout.Infinite, so the timer is created but not yet
                // firing; the period is 2000 ms.
                timer = new System.Threading.Timer(timerDelegate, null, timerDueTime, timerPeriod);

                // Время жизни объекта = бесконечное
                ILease lease = (ILease)timer.InitializeLifetimeService();
                // A lease's times can be changed only while it is still in the Initial state,
                // which is why the state is checked first.
                if (lease.CurrentState == LeaseState.Initial)
                {
                    lease.InitialLeaseTime = TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// Инициализация класса
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs first, before any of this class's setup.
            base.Initialize();

            // Localizes the Infragistics control texts before any of the controls are used.
            InfragisticsRusification.LocalizeAll();

            // Requires Workplace.ActiveScheme to be available at this point; both managers are
            // read from it once and kept.
            dataSourcesManager = Workplace.ActiveScheme.DataSourceManager;
            dataPumpManager = Workplace.ActiveScheme.DataPumpManager;

            // Every Set...Events method subscribes through dpv, so SetViewCtrl must already have
            // run. Calling Initialize twice would subscribe the handlers twice.
            SetFormsEvents();
            SetGridsEvents();
            SetButtonsEvents();
            SetMouseEvents();
            SetFileManagerEvents();            
            SetTabControlsEvents();
            SetSchedulerEvents();

            // Binds the marshaling delegates before anything can call Invoke with them.
            InitDelegates();

            InitDrivesBtnDropDown();

            // The timer is created last and stays stopped until StartTimer is called.
            InitTimer();
            // The same tab style is applied again in Activate.
            dpv.utcViews.Style = UltraTabControlStyle.PropertyPageFlat;
        }

        

        /// <summary>
        /// Устанавливает события управляющих элементов планировщика
        /// </summary>
        private void SetSchedulerEvents()
        {
            // Subscribes the schedule editor controls to their handlers.
            dpv.uceSchedulePeriod.SelectionChanged += new EventHandler(uceSchedulePeriod_SelectionChanged);
            dpv.ubtnScheduleMonths.Click += new EventHandler(ubtnScheduleMonths_Click);
            dpv.rbMonthlyByDayNumbers.CheckedChanged += new EventHandler(rbMonthlyByDayNumbers_CheckedChanged);
            dpv.rbMonthlyByWeekDays.CheckedChanged += new EventHandler(rbMonthlyByWeekDays_CheckedChanged);
            scheduleMonths.Shown += new EventHandler(scheduleMonths_Shown);
            // The start time, start date and three numeric interval fields all share one
            // value-change handler, so it cannot tell which field changed unless it checks the
            // sender.
            dpv.udteScheduleStartTime.ValueChanged += new EventHandler(udteScheduleStartTime_ValueChanged);
            dpv.udteScheduleStartDate.ValueChanged += new EventHandler(udteScheduleStartTime_ValueChanged);

            dpv.nudMonthlyByDays.ValueChanged += new EventHandler(udteScheduleStartTime_ValueChanged);
            dpv.nudScheduleByDay.ValueChanged += new EventHandler(udteScheduleStartTime_ValueChanged);
            dpv.nudScheduleByWeek.ValueChanged += new EventHandler(udteScheduleStartTime_ValueChanged);

            // All seven weekday checkboxes share one handler, named after Monday.
            dpv.uceMonday.CheckedChanged += new EventHandler(uceMonday_CheckedChanged);
            dpv.uceTuesday.CheckedChanged += new EventHandler(uceMonday_CheckedChanged);
            dpv.uceWednesday.CheckedChanged += new EventHandler(uceMonday_CheckedChanged);
            dpv.uceThursday.CheckedChanged += new EventHandler(uceMonday_CheckedChanged);
            dpv.uceFriday.CheckedChanged += new EventHandler(uceMonday_CheckedChanged);
            dpv.uceSaturday.CheckedChanged += new EventHandler(uceMonday_CheckedChanged);
            dpv.uceSunday.CheckedChanged += new EventHandler(uceMonday_CheckedChanged);

            // The week-day selector and the week-number selector share one selection handler.
            dpv.uceWeekDay.SelectionChanged += new EventHandler(uceWeekDay_SelectionChanged);
            dpv.uceWeekNumber.SelectionChanged += new EventHandler(uceWeekDay_SelectionChanged);

        }

        /// <summary>
        /// Binds each delegate field to the matching public handler below, so that Invoke can run
        /// those handlers on the thread that owns the control.
        /// </summary>
        private void InitDelegates()
        {
            upb_SetPositionDelegate = upb_SetPositionHandler;
            upb_SetTextDelegate = upb_SetTextHandler;
            upb_SetVisibleDelegate = upb_SetVisibleHandler;
            ul_SetTextDelegate = ul_SetTextHandler;
            ul_SetVisibleDelegate = ul_SetVisibleHandler;
            ubtn_SetEnableDelegate = ubtn_SetEnableHandler;
            setSelectedTab = SetSelectedTabHandler;
        }

        /// <summary>
        /// Устанавливает события для управления окнами
        /// </summary>
        private void SetTabControlsEvents()
        {
            // The PropertyChanged and SelectedTabChanged events of utcViews and the tab change of
            // utcPumpControl go to separate handlers.
            dpv.utcViews.PropertyChanged += new PropertyChangedEventHandler(utcViews_PropertyChanged);
            dpv.utcPumpControl.SelectedTabChanged += new SelectedTabChangedEventHandler(utcPumpControl_SelectedTabChanged);
            dpv.utcViews.SelectedTabChanged += new SelectedTabChangedEventHandler(utcViews_SelectedTabChanged);
        }

        /// <summary>
        /// Устанавливает события для файлового менеджера
        /// </summary>
        private void SetFileManagerEvents()
        {
            // Each browser panel has its own Navigated handler, so each keeps its own history.
            dpv.wbLeftBrowser.Navigated += new WebBrowserNavigatedEventHandler(wbLeftBrowser_Navigated);
            dpv.wbRightBrowser.Navigated += new WebBrowserNavigatedEventHandler(wbRightBrowser_Navigated);
            dpv.scBrowsers.SplitterMoved += new SplitterEventHandler(scBrowsers_SplitterMoved);

            dpv.tsbLeftBack.ButtonClick += new EventHandler(tsbLeftBack_ButtonClick);
            dpv.tsbLeftBack.DropDownItemClicked += new ToolStripItemClickedEventHandler(tsbLeftBack_DropDownItemClicked);
            dpv.tsbLeftBack.DropDownOpening += new EventHandler(tsbLeftBack_DropDownOpening);
            dpv.tsbLeftForward.ButtonClick += new EventHandler(tsbLeftForward_ButtonClick);
            // The forward drop-down reuses the back drop-down's item handler; jumping to a chosen
            // history entry is handled the same way in both directions.
            dpv.tsbLeftForward.DropDownItemClicked += new ToolStripItemClickedEventHandler(tsbLeftBack_DropDownItemClicked);
            dpv.tsbLeftForward.DropDownOpening += new EventHandler(tsbLeftForward_DropDownOpening);
            dpv.tsbLeftRefresh.Click += new EventHandler(tsbLeftRefresh_Click);
            dpv.tsbLeftHome.Click += new EventHandler(tsbLeftHome_Click);
            dpv.tsbLeftDrives.ButtonClick += new EventHandler(tsbLeftDrives_ButtonClick);
            dpv.tsbLeftDrives.DropDownItemClicked += new ToolStripItemClickedEventHandler(tsbLeftDrives_DropDownItemClicked);
            dpv.tsbLeftUp.Click += new EventHandler(tsbLeftUp_Click);
            dpv.tsbLeftView.DropDownItemClicked += new ToolStripItemClickedEventHandler(tsbLeftView_DropDownItemClicked);
            dpv.tsbLeftHome.Click += new EventHandler(tsbLeftHome_Click);

            dpv.tsbRightBack.ButtonClick += new EventHandler(tsbRightBack_ButtonClick);
            dpv.tsbRightBack.DropDownItemClicked += new ToolStripItemClickedEventHandler(tsbRightBack_DropDownItemClicked);
            dpv.tsbRightBack.DropDownOpening += new EventHandler(tsbRightBack_DropDownOpening);
            dpv.tsbRightForward.ButtonClick += new EventHandler(tsbRightForward_ButtonClick);
            // As on the left panel, the right forward drop-down shares the right back drop-down's
            // item handler.
            dpv.tsbRightForward.DropDownItemClicked += new ToolStripItemClickedEventHandler(tsbRightBack_DropDownItemClicked);
            dpv.tsbRightForward.DropDownOpening += new EventHandler(tsbRightForward_DropDownOpening);
            dpv.tsbRightRefresh.Click += new EventHandler(tsbRightRefresh_Click);
            dpv.tsbRightHome.Click += new EventHandler(tsbRightHome_Click);
            dpv.tsbRightDrives.ButtonClick += new EventHandler(tsbRightDrives_ButtonClick);
            dpv.tsbRightDrives.DropDownItemClicked += new ToolStripItemClickedEventHandler(tsbRightDrives_DropDownItemClicked);
            dpv.tsbRightUp.Click += new EventHandler(tsbRightUp_Click);
            dpv.tsbRightView.DropDownItemClicked += new ToolStripItemClickedEventHandler(tsbRightView_DropDownItemClicked);
            dpv.tsbRightHome.Click += new EventHandler(tsbRightHome_Click);
        }

        private void SetFormsEvents()
        {
            // Load and SizeChanged of the view itself.
            dpv.Load += new EventHandler(dpv_Load);
            dpv.SizeChanged += new EventHandler(dpv_SizeChanged);
        }

        private void SetGridsEvents()
        {
            // Cell-button clicks in the history and data source grids, row activation in the
            // report grid, and cell edits in the fixed parameters grid.
            dpv.ugPumpHistory.ClickCellButton += new CellEventHandler(ugPumpHistory_ClickCellButton);
            dpv.ugDataSources.ClickCellButton += new CellEventHandler(ugDataSources_ClickCellButton);

            dpv.ugReportData.AfterRowActivate += new EventHandler(ugReportData_AfterRowActivate);
            dpv.ugFixedParameters.CellChange += new CellEventHandler(ugFixedParameters_CellChange);
        }

        private void SetButtonsEvents()
        {
            // предпросмотр
            dpv.ubtnStartPreviewData.Click += new EventHandler(ubtnStartPreviewData_Click);
            // Pause and Stop on every stage share ubtnPauseCurrent_Click and
            // ubtnStopCurrent_Click; only the Start and Skip buttons have a handler for each
            // stage.
            dpv.ubtnPausePreviewData.Click += new EventHandler(ubtnPauseCurrent_Click);
            dpv.ubtnStopPreviewData.Click += new EventHandler(ubtnStopCurrent_Click);
            dpv.ubtnSkipPreviewData.Click += new EventHandler(ubtnSkipPreviewData_Click);
            // закачка
            dpv.ubtnStartPumpData.Click += new EventHandler(ubtnStartPumpData_Click);
            dpv.ubtnPausePumpData.Click += new EventHandler(ubtnPauseCurrent_Click);
            dpv.ubtnStopPumpData.Click += new EventHandler(ubtnStopCurrent_Click);
            dpv.ubtnSkipPumpData.Click += new EventHandler(ubtnSkipPumpData_Click);
            // обработка
            dpv.ubtnStartProcessData.Click += new EventHandler(ubtnStartProcessData_Click);
            dpv.ubtnPauseProcessData.Click += new EventHandler(ubtnPauseCurrent_Click);
            dpv.ubtnStopProcessData.Click += new EventHandler(ubtnStopCurrent_Click);
            dpv.ubtnSkipProcessData.Click += new EventHandler(ubtnSkipProcessData_Click);
            //ассоциация
            dpv.ubtnStartAssociateData.Click += new EventHandler(ubtnStartAssociateData_Click);
            dpv.ubtnPauseAssociateData.Click += new EventHandler(ubtnPauseCurrent_Click);
            dpv.ubtnStopAssociateData.Click += new EventHandler(ubtnStopCurrent_Click);
            dpv.ubtnSkipAssociateData.Click += new EventHandler(ubtnSkipAssociateData_Click);
            //формирование кубов
            dpv.ubtnStartProcessCube.Click += new EventHandler(ubtnStartProcessCube_Click);
            dpv.ubtnPauseProcessCube.Click += new EventHandler(ubtnPauseCurrent_Click);
            dpv.ubtnStopProcessCube.Click += new EventHandler(ubtnStopCurrent_Click);
            dpv.ubtnSkipProcessCube.Click += new EventHandler(ubtnSkipProcessCube_Click);
            //контроль
            dpv.ubtnStartCheckData.Click += new EventHandler(ubtnStartCheckData_Click);
            dpv.ubtnPauseCheckData.Click += new EventHandler(ubtnPauseCurrent_Click);
            dpv.ubtnStopCheckData.Click += new EventHandler(ubtnStopCurrent_Click);
            dpv.ubtnSkipCheckData.Click += new EventHandler(ubtnSkipCheckData_Click);
            // применение/отмена расписания
            dpv.ubtnApplySchedule.Click += new EventHandler(ubtnApplySchedule_Click);
            dpv.ubtnCancelSchedule.Click += new EventHandler(ubtnCancelSchedule_Click);
            dpv.ubtnApplyPreview.Click += new EventHandler(ubtnApplyPreview_Click);
            dpv.ubtnCancelPreview.Click += new EventHandler(ubtnCancelPreview_Click);
            // обновление истории закачек
            dpv.tsbRefresh.Click += new EventHandler(tsbRefresh_Click);
        }

        /// <summary>
        /// Only looks at direct children of utpcPumpRuling, so controls nested inside other
        /// containers get no hover handling.
        /// </summary>
        private void SetMouseEvents()
        {
            // На кнопки выполнения и прогресс-бары навешиваем обработку наведения-выведения
            // (курсора мыши и изменения шрифта) - только те объекты, у кого установлен Tag
            for (int i = 0; i < dpv.utpcPumpRuling.Controls.Count; i++)
            {
                // A button or picture box without a Tag is skipped.
                if (dpv.utpcPumpRuling.Controls[i] is UltraButton)
                {
                    UltraButton ubtn = (UltraButton)dpv.utpcPumpRuling.Controls[i];
                    if (ubtn.Tag != null)
                    {
                        ubtn.MouseEnter += new EventHandler(ubtnStartPumpData_MouseEnter);
                        ubtn.MouseLeave += new EventHandler(ubtnStartPumpData_MouseLeave);
                    }
                }
                if (dpv.utpcPumpRuling.Controls[i] is UltraPictureBox)
                {
                    UltraPictureBox upic = (UltraPictureBox)dpv.utpcPumpRuling.Controls[i];
                    if (upic.Tag != null)
                    {
                        upic.MouseEnter += new EventHandler(upicPumpData_MouseEnter);
                        // Picture boxes get their own MouseEnter handler but share the button
                        // MouseLeave handler, so leaving either kind of control runs the same
                        // restore logic.
                        upic.MouseLeave += new EventHandler(ubtnStartPumpData_MouseLeave);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the base first, reapplies the flat tab style and passes the activation state to
        /// SyncTabs.
        /// </summary>
        public override void Activate(bool Activated)
        {
            base.Activate(Activated);
            dpv.utcViews.Style = UltraTabControlStyle.PropertyPageFlat;
            SyncTabs(Activated);

            // The caption is taken from pumpRegistryElement, which is assumed to be set whenever
            // dataPumpProgress is non-null.
            if (dataPumpProgress != null)
                this.Workplace.ViewObjectCaption = pumpRegistryElement.Name;
        }

        /// <summary>
        /// Финализация класса
        /// </summary>
        public override void InternalFinalize()
        {
            // Clears the workplace link, disposes the months dialog and the timer, and only then
            // calls the base finalization.
            if (pumpParams != null)
                pumpParams.workplace = null; 

            if (scheduleMonths != null)
                scheduleMonths.Dispose();

            // Очищаем ресурсы таймера
            if (timer != null)
                timer.Dispose();

            base.InternalFinalize();
        }

        /// <summary>
        /// Shows a modal error box with an OK button; the caption means "Error".
        /// </summary>
        private static void ShowErrorMessage(string msg)
        {
            MessageBox.Show(msg, "Ошибка", 
                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Глобальный запуск таймера закачки
        /// </summary>
        public void StartTimer()
        {
            // A due time of 0 makes the first callback fire at once, with more following every
            // 2000 ms. InitTimer must have run first, or timer is null and this throws.
            timerDueTime = 0;
            timer.Change(timerDueTime, timerPeriod);
        }
        /// <summary>
        /// Глобальный останов таймера закачки
        /// </summary>
        public void StopTimer()
        {
            // Timeout.Infinite stops all further callbacks; the period passed with it has no
            // effect while the timer is stopped.
            timerDueTime = System.Threading.Timeout.Infinite;
            timer.Change(timerDueTime, timerPeriod);
        }


        /// <summary>
        /// Чистит обработчик событий от DPP
        /// </summary>
        private void ClearDataPumpProgressHandling()
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method. After Dispose the field still refers to the old instance until
            // InitDataPumpProgressHandling replaces it.
            if (dataPumpProgressHandling != null)
            {
                dataPumpProgressHandling.PumpProcessStateChanged -= new PumpProcessStateChangedDelegate(dataPumpProgressHandling_PumpProcessStateChanged);
                dataPumpProgressHandling.StageFinished -= new GetPumpStateDelegate(dataPumpProgressHandling_StageFinished);
                dataPumpProgressHandling.StagePaused -= new GetPumpStateDelegate(dataPumpProgressHandling_StagePaused);
                dataPumpProgressHandling.StageResumed -= new GetPumpStateDelegate(dataPumpProgressHandling_StageResumed);
                dataPumpProgressHandling.StageSkipped -= new GetPumpStateDelegate(dataPumpProgressHandling_StageSkipped);
                dataPumpProgressHandling.StageStarted -= new GetPumpStateDelegate(dataPumpProgressHandling_StageStarted);
                dataPumpProgressHandling.StageStopped -= new GetPumpStateDelegate(dataPumpProgressHandling_StageStopped);
                dataPumpProgressHandling.PumpFailure -= new GetStringDelegate(dataPumpProgressHandling_PumpFailure);
                dataPumpProgressHandling.Dispose();
            }
        }

        /// <summary>
        /// Инициализация обработчика событий от DPP
        /// </summary>
        private void InitDataPumpProgressHandling()
        {
            // Освобождаем старые ссылки и устанавливлваем новые
            ClearDataPumpProgressHandling();
            // The new handler wraps whatever dataPumpProgress holds now, so that field must be
            // assigned before this is called.
            dataPumpProgressHandling = new DataPumpProgressHandling();
            dataPumpProgressHandling.DataPumpProgress = dataPumpProgress;

            // Устанавливаем обработку событий 
            dataPumpProgressHandling.PumpProcessStateChanged += new PumpProcessStateChangedDelegate(dataPumpProgressHandling_PumpProcessStateChanged);
            dataPumpProgressHandling.StageFinished += new GetPumpStateDelegate(dataPumpProgressHandling_StageFinished);
            dataPumpProgressHandling.StagePaused += new GetPumpStateDelegate(dataPumpProgressHandling_StagePaused);
            dataPumpProgressHandling.StageResumed += new GetPumpStateDelegate(dataPumpProgressHandling_StageResumed);
            dataPumpProgressHandling.StageSkipped += new GetPumpStateDelegate(dataPumpProgressHandling_StageSkipped);
            dataPumpProgressHandling.StageStarted += new GetPumpStateDelegate(dataPumpProgressHandling_StageStarted);
            dataPumpProgressHandling.StageStopped += new GetPumpStateDelegate(dataPumpProgressHandling_StageStopped);
            dataPumpProgressHandling.PumpFailure += new GetStringDelegate(dataPumpProgressHandling_PumpFailure);
        }

        /// <summary>
        /// Инициализация обработчика логики расписания
        /// </summary>
        private void InitPumpSchedulerHandling()
        {
            // Unsubscribes and disposes the previous scheduler handler, so it cannot keep raising
            // ScheduleIsChanged into this view.
            if (pumpSchedulerHandling != null)
            {
                pumpSchedulerHandling.ScheduleIsChanged -= new GetStringDelegate(pumpSchedulerHandling_ScheduleIsChanged);
                pumpSchedulerHandling.Dispose();
            }
            pumpSchedulerHandling = new PumpSchedulerHandling();
            // Depends on dataPumpManager, which is set in Initialize.
            pumpSchedulerHandling.PumpScheduler = dataPumpManager.PumpScheduler;
            pumpSchedulerHandling.ScheduleIsChanged += new GetStringDelegate(pumpSchedulerHandling_ScheduleIsChanged);
        }

        /// <summary>
        /// Инициализация модуля закачки
        /// </summary>
        private void InitializePumpModule()
        {
            // The finally block ends the workplace operation even if a step throws; it also runs
            // on the early return below, where StartOperation was never called.
            try
            {
                if (pumpRegistryElement == null)
                    return;

                Workplace.OperationObj.Text = "Инициализация интерфейса закачки...";
                Workplace.OperationObj.StartOperation();

                // Order: the progress events are wired first, then the scheduler events, then the
                // tabs are synced, and the timer is started last, only when a pump is already in
                // progress.
                InitDataPumpProgressHandling();
                InitPumpSchedulerHandling();

                SyncTabs(true);

                // Reads dataPumpProgress without a null check, so it must already be assigned for
                // the chosen registry element.
                if (dataPumpProgress.PumpInProgress)
                    StartTimer();
            }
            finally
            {
                Workplace.OperationObj.StopOperation();
            }
        }

        /// <summary>
        /// Назначает разрешения на управление закачкой
        /// </summary>
        private void CheckPermissions()
        {
            // Each flag gets the result of one CheckPermissionForSystemObject call for the
            // registry element's ProgramIdentifier, with its own numeric code and false as the
            // last argument.
            if (dataPumpProgress == null)
                return;

            startPumpEnabled = Workplace.ActiveScheme.UsersManager.CheckPermissionForSystemObject(pumpRegistryElement.ProgramIdentifier, 14001, false);
            stopPumpEnabled = Workplace.ActiveScheme.UsersManager.CheckPermissionForSystemObject(pumpRegistryElement.ProgramIdentifier, 14002, false);
            deletePumpEnabled = Workplace.ActiveScheme.UsersManager.CheckPermissionForSystemObject(pumpRegistryElement.ProgramIdentifier, 14003, false);
        }

        /// <summary>
        /// Returns the registry element's DataSourcesUNCPath unchanged, so pumpRegistryElement must
        /// be set.
        /// </summary>
        private string GetDataSourcesUNCPath()
        {
            string unc = pumpRegistryElement.DataSourcesUNCPath;

            return unc;
        }

        #region Инициализация делегатов для вывода в формы элементов

        /// <summary>
        /// Values above Maximum are ignored and the bar keeps its old value. For example, with
        /// Maximum 100, a position of 120 changes nothing, while 80 is applied. There is no check
        /// for values below the minimum.
        /// </summary>
        public void upb_SetPositionHandler(UltraProgressBar upb, Int32 position)
        {
            if (position <= upb.Maximum)
                upb.Value = position;
        }
        public void upb_SetTextHandler(UltraProgressBar upb, string text)
        {
            // An empty string is replaced by the literal "[Formatted]". A null text is not equal
            // to String.Empty, so it is assigned as it is.
            if (text == String.Empty)
                upb.Text = "[Formatted]";
            else
                upb.Text = text;
        }
        public void upb_SetVisibleHandler(UltraProgressBar upb, bool visible)
        {
            // The property is written only when the value differs, so repeated calls with the same
            // state do not reassign it.
            if (upb.Visible != visible)
                upb.Visible = visible;
        }

        public void ul_SetTextHandler(UltraLabel ul, string text)
        {
            // An empty string shows "Нет данных" (no data) instead of a blank label.
            if (text == String.Empty)
                ul.Text = "Нет данных";
            else
                ul.Text = text;
        }
        public void ul_SetVisibleHandler(UltraLabel ul, bool visible)
        {
            if (ul.Visible != visible)
                ul.Visible = visible;
        }

        public void ubtn_SetEnableHandler(UltraButton ubtn, bool enable)
        {
            if (ubtn.Enabled != enable)
                ubtn.Enabled = enable;
        }

        public void ubtn_SetImageHandler(UltraButton ubtn, Bitmap bmp)
        {
            // Compares by reference, so a different Bitmap object with the same pixels is still
            // assigned.
            if (ubtn.Appearance.Image != bmp)
                ubtn.Appearance.Image = bmp;
        }
        public void ubtn_SetTextHandler(UltraButton ubtn, string text)
        {
            if (ubtn.Text != text)
                ubtn.Text = text;
        }

        /// <summary>
        /// Sets the cursor on the whole view, not on a single control.
        /// </summary>
        public void SetControlCursorHandler(Cursor cursor)
        {
            dpv.Cursor = cursor;
        }

        /// <summary>
        /// Opens the form modally and returns the button the user closed it with.
        /// </summary>
        public DialogResult ShowDialogHandler(Form form)
        {
            return form.ShowDialog();
        }

        public void SetSelectedTabHandler(UltraTabControl utc, UltraTab tab)
        {
            utc.SelectedTab = tab;
        }

        #endregion

        #region GUI управления закачкой

        /// <summary>
        /// A null button is ignored. The enabled state is compared before marshaling, so Invoke
        /// runs only when the state actually changes. Invoke blocks the calling thread until
        /// ubtn_SetEnableHandler has run on the button's thread, and it needs both InitDelegates to
        /// have run and the button's handle to exist.
        /// </summary>
        private void SetButtonEnabled(UltraButton btn, bool enabled)
        {
            if (btn == null)
                return;

            if (btn.Enabled != enabled)
            {
                btn.Invoke(ubtn_SetEnableDelegate, new object[] { btn, enabled });
            }
        }
        #endregion
    }
}
