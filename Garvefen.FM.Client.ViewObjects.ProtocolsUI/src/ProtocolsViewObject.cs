/*
 * Shows functional-module protocol logs in one grid and audit records in another, with a period
 * filter, an event-type filter and export of the shown rows to XML. Standalone, LoadData fills the
 * event list, builds the condition and loads rows through ShowProtocolData, and the shared refresh
 * handler repeats this and records the applied filter so later control changes can highlight the
 * refresh button. In inplace mode AttachViewObject or AttachAudit move a grid into the caller's
 * control and store the caller's filter and parameters, so parameterless refreshes repeat the last
 * query. Conditions use positional "?" placeholders, so parameter arrays are assembled in
 * placeholder order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.AdministrationUI;
using Garvefen.FM.Client.ViewObjects.ProtocolsUI.Properties;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using Resources = Garvefen.FM.Client.ViewObjects.ProtocolsUI.Properties.Resources;
// Mono has no OleDb: the parameters go to the server as the product's own descriptors.
using OleDbParameter = Garvefen.FM.Common.DbParameterDescriptor;

namespace Garvefen.FM.Client.ViewObjects.ProtocolsUI
{
    /// <summary>
    /// Объект представления "Протоколы" для ВПД 001.01.08.06
    /// </summary>
    /// <remarks>Объект представления обеспечивает отображение протоколов функциональных модулей
    /// на основе классов BaseProtocol и BaseDWQCProtocol, фильтрацию данных, сохраение данных в XML и заполнение грида из XML.</remarks>
    public class ProtocolsViewObject : BaseViewObj, IInplaceProtocolView
    {
        #region " Вспомогательные классы "

        /// <summary>
        /// Вспомогательный класс для кэширования типизированной DB-зависимости на время сессии
        /// </summary>
        /// <remarks>Этот класс нужен для того, чтобы закэшировать параметры, переданные в данную форму, и далее создавать их в другом потоке</remarks>
        private class CashedDBParameters
        {
            /// <summary>
            /// Конвертирует параметры в произвольном виде, переданные объекту, в типизированные параметры, закэшированные в классе 
            /// </summary>
            /// <param name="proxyParams">Параметры, которые необходимо закэшировать</param>
            public void Init(IDbDataParameter[] proxyParams)
            {
                // Each call replaces the whole cache, so parameters from an earlier Init never mix
                // with new ones. An empty array leaves the cache empty, and ToParamsArray then
                // returns null rather than an empty array, which the refresh methods pass on or
                // test for.
                parameters.Clear();
                // proxyParams itself must not be null, since its Length is read here. Both refresh
                // methods that call Init skip the call when the array is null, and that skip is
                // how a refresh keeps the parameters cached by an earlier call.
                for (int i = 0; i < proxyParams.Length; i++)
                {
                    // A null element in the array leaves param null, and the next statement then
                    // throws when it reads ParameterName, so every element is expected to be a
                    // real parameter object.
                    IDbDataParameter param = proxyParams[i] as IDbDataParameter;
                    // Only the name, the value and the DbType are kept. Later changes to the
                    // caller's parameter object do not reach the cache, although a value that is
                    // itself a reference type is still the same object the caller holds.
                    var cashedParam = new CashedDBParam(param.ParameterName, param.Value, param.DbType);
                    // The key is the position in the passed array, not the parameter name, so two
                    // parameters with the same name are both kept. For example, an array holding
                    // p0 and p1 gives keys 0 and 1.
                    parameters.Add(i, cashedParam);
                }
            }

            /// <summary>
            /// Возвращает массив IDbDataParameter, созданный из закэшированных данных.
            /// </summary>
            /// <returns>типизированный массив параметров</returns>
            public IDbDataParameter[] ToParamsArray()
            {
                // An empty cache yields null. RefreshAttachAuditData tests for null before copying
                // the parameters into its list, while RefreshAttachData hands the null straight to
                // GetProtocolData as the parameter list.
                if (parameters.Count == 0)
                {
                    return null;
                }
                // конвертируем параметры в типизированные параметры
                IDbDataParameter[] proxyParams = new IDbDataParameter[parameters.Count];
                int index = 0;
                // Each cached entry becomes a new DbParameterDescriptor built from its cached name
                // and value, so every call returns fresh objects and a caller may keep or change
                // them without touching what is cached.
                foreach (CashedDBParam param in parameters.Values)
                {
                    proxyParams[index] = new DbParameterDescriptor(param.ParamName, param.ParamValue);
                    index++;
                }
                return proxyParams;
            }

            /// <summary>
            /// Закэшированные параметры
            /// </summary>
            private Dictionary<int, CashedDBParam> parameters = new Dictionary<int, CashedDBParam>();
        }

        /// <summary>
        /// Вспомогательный класс для кэширования типизированной DB-зависимости
        /// </summary>
        private class CashedDBParam
        {
            /// <summary>
            /// Holder for one parameter's name, value and DbType. It is created only by
            /// CashedDBParameters.Init and read back by ToParamsArray.
            /// </summary>
            public CashedDBParam(string paramName, object paramValue, DbType paramType)
            {
                ParamName = paramName;
                ParamValue = paramValue;
                ParamType = paramType;
            }

            public string ParamName;

            public object ParamValue;

            public DbType ParamType;
        }

        #endregion

        #region " Константы "
        
        /// <summary>
        /// Название колонки логов с типом события
        /// </summary>
        const string DisplayLogKindColumnName = "pic";

        /// <summary>
        /// Название колонки логов с типом модуля источника данных
        /// </summary>
        const string DisplayModuleKindColumnName = "DisplayModuleKind";
        #endregion

        #region " Поля и свойства "
        
        /// <summary>
        /// Таблица для хранения данных аудита присоединенного представления
        /// </summary>
        private DataTable auditDataTable = new DataTable();
        
        /// <summary>
        /// Кешированные параметры присоединенного представления. Нужны для обновления данных.
        /// </summary>
        CashedDBParameters AttachFilterParams = new CashedDBParameters();

        /// <summary>
        /// Фильтр для обновления присоединенного представления. Нужен для обновления данных.
        /// </summary>
        string AttachFilter = string.Empty;

        /// <summary>
        /// Модальная форма пользователей и групп пользоватей
        /// </summary>
        IUsersModal usersModalForm;

        /// <summary>
        /// Модальная форма пользователей и групп пользоватей
        /// </summary>
        IInplaceTasksPermissionsView taskPermissions;

        /// <summary>
        /// показывает, какие записи будут показываться
        /// </summary>
        AuditShowObjects showAuditForObject;

        /// <summary>
        /// Таблица для хранения данных присоединенного представления
        /// </summary>
        private DataTable AttachLogDataTable = new DataTable();

        /// <summary>
        /// Тип модуля для протокола присоединенного представления
        /// </summary>
        ModulesTypes AttachModuleType;

        /// <summary>
        /// Имя протокола (модуля) для отбражения в грида присоединенного представления
        /// </summary>
        string ProtocolName = string.Empty;

        /// <summary>
        /// Таблица для хранения данных протоколов
        /// </summary>
        private DataTable LogDataTable = new DataTable();

        /// <summary>
        /// Условие для отбора логов по дате
        /// </summary>
        string DateFilterCondition = string.Empty;

        /// <summary>
        /// Таблица для отображения в грида возможных событий протокола 
        /// </summary>
        private DataTable eventsFilterTable = new DataTable();

        /// <summary>
        /// Словарь для того чтобы не формировать структуру гридов нескольких раз.
        /// </summary>
        Dictionary<string, GridColumnsStates> cashedColumnsSettings = new Dictionary<string, GridColumnsStates>();

        /// <summary>
        /// Представление
        /// </summary>
        private ProtocolsView pView;

        /// <summary>
        /// Cсылка на компонент-грид
        /// </summary>
        public UltraGridEx GridComponent { get { return pView.ugex1; } }

        /// <summary>
        /// Sets/gets InInplaceMOde
        /// </summary>
        public bool InInplaceMode
        {
            get
            {
                return inInplaceMode;
            }
            set
            {
                // AttachViewObject sets this to true. While it is true, LoadData loads nothing,
                // the shared refresh handler repeats the attached query instead of reading the
                // period controls, and the XML save writes a copy of AttachLogDataTable instead of
                // LogDataTable.
                inInplaceMode = value;
            }
        }

        /// <summary>
        /// Режим данных для представления
        /// </summary>
        bool inInplaceMode = false;
        #endregion

        /// <summary>
        /// Текущий тип модуля (протокола)
        /// </summary>
        private ModulesTypes currentProtocol;

        /// <summary>
        /// Показывает работает ли с периодами
        /// </summary>
        private bool UsePeriod;

        /// <summary>
        /// Начальная дата периода отбора
        /// </summary>
        private DateTime beginPeriod;

        /// <summary>
        /// Конечная дата периода отбора
        /// </summary>
        private DateTime endPeriod;

        /// <summary>
        /// Показывает работает ли с конретным событием протокола
        /// </summary>
        private bool UseEventType;

        /// <summary>
        /// Отбираемое событие протокола
        /// </summary>
        private string Events;

        /// <summary>
        /// Заголовок представления для режиме протоколов
        /// </summary>
        private string LogCaption = string.Empty;

        /// <summary>
        /// Параметры для фильтрации по датам
        /// </summary>
        IDbDataParameter[] DateTimeFilterParams = null;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ProtocolsViewObject(ModulesTypes protocolType) : base(protocolType.ToString())
        {
            // currentProtocol selects the event list, the cached column layout, the audit or log
            // tab, the query path in ShowProtocolData and the name of the saved XML DataSet;
            // AttachViewObject may overwrite it later. The base class receives the enum member's
            // name as its argument.
            currentProtocol = protocolType;
            Caption = "Протоколы";
        }


        /// <summary>
        /// Возвращает требуемое представление
        /// </summary>
        public override Icon Icon
        {
            // A new Icon is built from the bitmap's handle on every read of this property.
            get { return System.Drawing.Icon.FromHandle(Resources.log_Main_16.GetHicon()); }
        }

        /// <summary>
        /// Возвращает требуемый образ 16x16
        /// </summary>
        public override Image TypeImage16
        {
            get { return Resources.log_Main_16; }
        }

        /// <summary>
        /// Возвращает требуемый образ 24x24
        /// </summary>
        public override Image TypeImage24
        {
            get { return Resources.log_Main_24; }
        }

        /// <summary>
        /// Инициализация и первоначальная настройка представления.
        /// </summary>
        protected override void SetViewCtrl()
        {
            // SetViewCtrl creates the view before anything else, and pView keeps the typed
            // reference. Every later member reads controls through pView, so nothing may touch it
            // before this runs.
            fViewCtrl = new ProtocolsView();
            pView = (ProtocolsView)fViewCtrl;
        }

        /// <summary>
        /// Runs after SetViewCtrl has created pView and after base initialization. It wires all
        /// control and grid events, configures the audit grid as display-only, fetches the users
        /// modal form, binds the event list table, builds the first condition and records the
        /// initial filter as the applied one.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Both period bounds start at today. Enabling the period filter without touching the
            // dates therefore selects a single day.
            pView.udteBeginPeriod.Value = DateTime.Today;
            pView.udteEndPeriod.Value = DateTime.Today;

            // Both check boxes follow one pattern: enable or disable the controls they govern,
            // then highlight the refresh button of the grid in use when the controls now differ
            // from the last applied filter.
            pView.cbUseEventType.CheckedChanged += new EventHandler(cbUseEventType_CheckedChanged);
            pView.cbUsePeriod.CheckedChanged += new EventHandler(cbUsePeriod_CheckedChanged);
            // The begin and end editors share every handler, so a change of either bound is
            // handled the same way; only sender tells the handlers which editor raised the event.
            pView.udteBeginPeriod.AfterCloseUp += new EventHandler(udteBeginPeriod_AfterCloseUp);
            pView.udteEndPeriod.AfterCloseUp += new EventHandler(udteBeginPeriod_AfterCloseUp);
            // Typing into either editor raises TextChanged, while picking from the calendar raises
            // AfterCloseUp. Only the AfterCloseUp path compares against the applied state, so only
            // it can switch the highlight off again.
            pView.udteBeginPeriod.TextChanged += new EventHandler(udteBeginPeriod_TextChanged);
            pView.udteEndPeriod.TextChanged += new EventHandler(udteBeginPeriod_TextChanged);

            // Before either calendar opens, the editor's current date is stored in lastDateTime,
            // read from the sender rather than from a fixed editor.
            pView.udteBeginPeriod.BeforeDropDown += new CancelEventHandler(udteBeginPeriod_BeforeDropDown);
            pView.udteEndPeriod.BeforeDropDown += new CancelEventHandler(udteBeginPeriod_BeforeDropDown);

            // Closing the event list updates the picture next to the combo and re-evaluates the
            // refresh highlight against the applied filter.
            pView.ucEvents.AfterCloseUp += new EventHandler(ucEvents_AfterCloseUp);
            pView.ucEvents.AfterDropDown += new EventHandler(ucEvents_AfterDropDown);
            pView.ucEvents.AfterCloseUp += new EventHandler(ucEvents_AfterCloseUp);
            // Entering a list cell shows that cell's text as a tooltip under it, entering the
            // combo shows its current text, and leaving either hides the tooltip again.
            pView.ucEvents.MouseEnterElement +=new UIElementEventHandler(ucEvents_MouseEnterElement);
            pView.ucEvents.MouseLeaveElement +=new UIElementEventHandler(ucEvents_MouseLeaveElement);
            pView.ucEvents.MouseEnter +=new EventHandler(ucEvents_MouseEnter);
            pView.ucEvents.MouseLeave += new EventHandler(ucEvents_MouseLeave);
            
            // реакция на события от грида
            pView.ugex1.OnInitializeRow += new InitializeRow(ProtocolView_InitializeRow);
            pView.ugex1.OnClickCellButton += new ClickCellButton(ProtocolUserView_ButtonClick);
            // Refresh on the log grid reloads standalone data from the controls, or repeats the
            // attached query when the view is in inplace mode.
            pView.ugex1.OnRefreshData += new RefreshData(ugex1_OnRefreshData);
            // Saving first reloads the data when the refresh button appears highlighted, then
            // writes a copy of the shown table to XML under the prepared file name.
            pView.ugex1.OnSaveToXML += new SaveLoadXML(ugex1_OnSaveToXML);
            // The log grid asks for its column layout through this handler; layouts are cached per
            // protocol name after the first request, so later loads of the same protocol reuse one
            // instance.
            pView.ugex1.OnGetGridColumnsState += new GetGridColumnsState(ugex1_OnGetGridColumnsState);
            pView.ugex1.OnGridInitializeLayout += new GridInitializeLayout(ugex1_OnGridInitializeLayout);
            pView.ugeAudit.OnGetGridColumnsState += new GetGridColumnsState(ugeAudit_OnGetGridColumnsState);
            // The audit grid uses the log grid's refresh handler, so an audit refresh also
            // branches on InInplaceMode and, in inplace mode, on AttachModuleType.
            pView.ugeAudit.OnRefreshData += new RefreshData(ugex1_OnRefreshData);
            pView.ugeAudit.OnInitializeRow += new InitializeRow(ugeAudit_OnInitializeRow);
            pView.ugeAudit.OnGridInitializeLayout += new GridInitializeLayout(ugeAudit_OnGridInitializeLayout);
            // Only the USERNAME column has a lookup: the handler opens the users modal form
            // obtained further down in this method and returns the picked user's caption as the
            // filter value.
            pView.ugeAudit.OnGetHandbookValue += new GetHandbookValue(ugeAudit_OnGetHandbookValue);
            // The custom server filter dialog and the drop-down of the filter grid are both filled
            // by FillFilterList, so KINDOFOPERATION and OBJECTTYPE show the same named codes in
            // either place.
            pView.ugeAudit.OnGetServerFilterCustomDialogColumnsList += new GetServerFilterCustomDialogColumnsList(ugeAudit_OnGetServerFilterCustomDialogColumnsList);
            pView.ugeAudit.OnBeforeRowFilterDropDownPopulateEventHandler += new BeforeRowFilterDropDownPopulateEventHandler(ugeAudit_OnBeforeRowFilterDropDownPopulateEventHandler);
            // The audit grid's filter row is read through BuildServerFilter in
            // GetServerFilterAndParams, and the resulting SQL fragment and parameters become part
            // of the audit queries built in this class.
            pView.ugeAudit.ServerFilterEnabled = true;
            // The audit grid is display-only from here on: no state row, no XML import, and no
            // adding, editing or deleting of rows.
            pView.ugeAudit.StateRowEnable = false;
            pView.ugeAudit.AllowImportFromXML = false;
            pView.ugeAudit.AllowDeleteRows = false;
            pView.ugeAudit.AllowAddNewRecords = false;
            pView.ugeAudit.AllowEditRows = false;
            // This handler is attached to ugFilter, not to the data grid, and fills the drop-downs
            // of that grid with the data grid's events switched off while it runs.
            pView.ugeAudit.ugFilter.BeforeRowFilterDropDown += new BeforeRowFilterDropDownEventHandler(ugData_BeforeRowFilterDropDown);            

                // The workplace may not supply a permissions object. In that case a separate
                // administration object is created just to get the users modal form that the audit
                // USERNAME handbook needs.
                taskPermissions = Workplace.GetTasksPermissions();
                if (taskPermissions == null)
                {
                    taskPermissions = GetNewTaskPermission();
                }
                // usersModalForm is taken once here and used later by ugeAudit_OnGetHandbookValue
                // each time the USERNAME lookup is opened.
                usersModalForm = taskPermissions.IUserModalForm;

            // The log grid keeps its state row on, while the audit grid had it switched off above.
            pView.ugex1.StateRowEnable = true;

            // The grid needs this image list so that cells can show icons by index from ilColumns.
            pView.ugex1._ugData.ImageList = pView.ilColumns;

            // The columns are Caption and EventCode. GetEventType reads the code from Cells[1], so
            // the order of these two columns matters.
            eventsFilterTable.Columns.Add("Caption");
            eventsFilterTable.Columns.Add("EventCode");
            // Binding the combo to this table means each row added in AddModuleEvents shows up as
            // a combo row at once, which is why AddModuleEvents can set image indices by row
            // position straight after adding the rows.
            pView.ucEvents.DataSource = eventsFilterTable;

            // The filter condition is built first and SetCurrentFilterState runs after it. That
            // way the saved state is the baseline later compared by IsFilterChange.
            ChangeDateTimeFilterCondition();

            SetCurrentFilterState();

            pView.utcProtocols.Style = UltraTabControlStyle.Office2007Ribbon;
            
            // The log grid offers XML saving but hides Excel export and loading; the audit grid
            // hides both its save and its load menus.
            pView.ugex1.utmMain.Tools["excelExport"].SharedProps.Visible = false;
            pView.ugex1.SaveMenuVisible = true;
            pView.ugex1.LoadMenuVisible = false;
            pView.ugeAudit.SaveMenuVisible = false;
            pView.ugeAudit.LoadMenuVisible = false;
        }

        /// <summary>
        /// This builds a standalone administration object bound to the same workplace. It is only
        /// used when the workplace returns no permissions view.
        /// </summary>
        internal IInplaceTasksPermissionsView GetNewTaskPermission()
        {
            // The identifier string is passed to the constructor as it stands. The new object
            // shares this view's Workplace and is initialized before it is returned, because
            // Initialize reads its IUserModalForm right after this call.
            var result = new AdministrationUI.AdministrationUI("E3FE8CF7-C803-41e1-A9FE-C595A1CF6A15");
            result.Workplace = this.Workplace;
            result.Initialize();
            return result;
        }

        /// <summary>
        /// Runs when the log grid lays out its data. The EventDateTime column gets a date-time
        /// editor style, a width of 125 pixels and the format dd.MM.yyyy HH:mm:ss, so a value shows
        /// as two-digit day and month, four-digit year and the time to the second.
        /// </summary>
        private void ugex1_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridBand band = e.Layout.Bands[0];
            // The Columns indexer needs an EventDateTime column in band 0 of whatever table is
            // bound to the log grid at layout time.
            UltraGridColumn clmn = band.Columns["EventDateTime"];
            clmn.Style = ColumnStyle.DateTime;
            clmn.Width = 125;
            clmn.Format = "dd.MM.yyyy HH:mm:ss";
        }

        /// <summary>
        /// Создает структуру колонок для грида. Выполняется один раз на терминале за сессию.
        /// </summary>
        /// <param name="sender"> отправитель события </param>
        /// <returns>Структура колонок, готовая для заполнения реальным грида</returns>
        private GridColumnsStates ugex1_OnGetGridColumnsState(object sender)
        {
            // Column layouts are cached per protocol name for the life of this object. Each
            // protocol's layout is built only once.
            if (cashedColumnsSettings.ContainsKey(currentProtocol.ToString()))
            {
                // The cached instance is returned as is; its entries are not rebuilt for later
                // loads of the same protocol, so a change to the layout below takes effect only
                // for a new object of this class.
                return cashedColumnsSettings[currentProtocol.ToString()];
            }

            // наполняем структуру данными
            GridColumnsStates result = new GridColumnsStates();
            // Each entry maps a data column to its caption, visibility, width or style. The Add
            // key equals ColumnName for every entry except the module column, which is keyed
            // Module while its ColumnName is MODULE.
            GridColumnState cState = new GridColumnState();
            cState.ColumnCaption = "ID записи протокола";
            cState.ColumnName = "ID";
            result.Add("ID", cState);

            cState = new GridColumnState(); 
            cState.ColumnCaption = "";
            cState.ColumnName = "RefUsersOperations";
            // Hidden entries keep their columns out of view. Most hidden entries here also carry
            // an empty caption, while SessionID keeps its caption although it is hidden too.
            cState.IsHiden = true;
            result.Add("RefUsersOperations", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Операция закачки";
            cState.ColumnName = "PumpHistoryID";
            result.Add("PumpHistoryID", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "ID источника данных";
            cState.ColumnName = "DataSourceID";
            result.Add("DataSourceID", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = string.Empty;
            cState.ColumnName = "ObjectName";
            cState.IsHiden = true;
            result.Add("ObjectName", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = string.Empty;
            cState.ColumnName = "ActionName";
            cState.IsHiden = true;
            result.Add("ActionName", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Дата/Время";
            cState.ColumnName = "EventDateTime";
            // The date style is set here in the layout entry; ugex1_OnGridInitializeLayout also
            // sets the style, the width and the display format when the grid lays out its band.
            cState.ColumnStyle = ColumnStyle.DateTime;
            result.Add("EventDateTime", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Сообщение";
            cState.ColumnName = "InfoMessage";
            // The message column starts at 500 pixels; CustomizeColumns sets it to 400 when an
            // attached log is shown.
            cState.ColumnWidth = 500;
            result.Add("InfoMessage", cState);
            
            cState  = new GridColumnState();
            cState.ColumnCaption = "Пользователь";
            cState.ColumnName = "UserName";
            result.Add("UserName", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = string.Empty;
            cState.ColumnName = "KindsOfEvents";
            cState.IsHiden = true;
            result.Add("KindsOfEvents", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Модуль";
            cState.IsHiden = false;
            cState.ColumnName = "MODULE";
            cState.ColumnWidth = 150;
            result.Add("Module", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Имя объекта";
            cState.ColumnName = "MDObjectName";
            result.Add("MDObjectName", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Объект БД";
            cState.ColumnName = "Classifier";
            result.Add("Classifier", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Сопоставляемый";
            cState.ColumnName = "BridgeRoleA";
            result.Add("BridgeRoleA", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Сопоставимый";
            cState.ColumnName = "BridgeRoleB";
            result.Add("BridgeRoleB", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Машина пользователя";
            cState.ColumnName = "USERHOST";
            result.Add("USERHOST", cState);
            
            cState = new GridColumnState();
            cState.ColumnCaption = "ID сессии";
            cState.ColumnName = "SessionID";
            cState.IsHiden = true;
            result.Add("SessionID", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "";
            cState.ColumnName = "ObjectFullName";
            cState.IsHiden = true;
            result.Add("ObjectFullName", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Имя объекта";
            cState.ColumnName = "ObjectFullCaption";
            result.Add("ObjectFullCaption", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Тип модификации";
            cState.ColumnName = "ModificationType";
            result.Add("ModificationType", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Тип объекта БД";
            cState.ColumnName = "OBJECTTYPE";
            result.Add("OBJECTTYPE", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Тип объекта";
            cState.ColumnName = "OlapObjectType";
            result.Add("OlapObjectType", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Идентификатор объекта";
            cState.ColumnName = "ObjectIdentifier";
            result.Add("ObjectIdentifier", cState);
            
            cState = new GridColumnState();
            cState.ColumnCaption = "Идентификатор пакета";
            cState.ColumnName = "BatchId";
            result.Add("BatchId", cState);
 
            // The layout is cached under the protocol name, so later calls for the same protocol
            // return this same instance.
            cashedColumnsSettings.Add(currentProtocol.ToString(), result);

            return result;
        }

        /// <summary>
        /// Устанавливает состояние фильтра
        /// </summary>
        private void SetCurrentFilterState()
        {
            // This records the filter as it was last applied. IsFilterChange compares the controls
            // against these values.
            UsePeriod = pView.cbUsePeriod.Checked;
            // DateTime is read rather than Value, so both stored bounds are plain DateTime values
            // that IsFilterChange can compare with the editors directly.
            beginPeriod = pView.udteBeginPeriod.DateTime;
            endPeriod = pView.udteEndPeriod.DateTime;
            UseEventType = pView.cbUseEventType.Checked;
            // Events keeps the combo's text, not the event code, so IsFilterChange compares the
            // selected event by caption.
            Events = pView.ucEvents.Text;
        }

        /// <summary>
        /// Проверка: Изменились ли фильтры установки
        /// </summary>
        private bool IsFilterChange()
        {
            // Returns true if any of the period flag, either date, the event flag or the event
            // text differs from the last applied state. The refresh button is highlighted only in
            // that case.
            if ((UsePeriod != pView.cbUsePeriod.Checked) ||
              (beginPeriod != pView.udteBeginPeriod.DateTime) ||
              (endPeriod != pView.udteEndPeriod.DateTime) ||
              (UseEventType != pView.cbUseEventType.Checked) ||
              (Events != pView.ucEvents.Text))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void udteBeginPeriod_TextChanged(object sender, EventArgs e)
        {
            // Typing in a date always highlights the refresh button, without comparing against the
            // applied state.
            if (currentProtocol == ModulesTypes.Audit)
            {
                pView.ugeAudit.BurnRefreshDataButton(true);
            }
            else
            {
                pView.ugex1.BurnRefreshDataButton(true);
            }
        }

        /// <summary>
        /// Runs when a calendar closes on either editor. Unlike TextChanged, it asks
        /// IsFilterChange, so picking the applied dates again switches the highlight off.
        /// </summary>
        private void udteBeginPeriod_AfterCloseUp(object sender, EventArgs e)
        {
            if (currentProtocol == ModulesTypes.Audit)
            {
                // For Audit only the highlight changes; the audit grid's save menu is hidden in
                // Initialize, and no period file name is built for it.
                pView.ugeAudit.BurnRefreshDataButton(IsFilterChange());
            }
            else
            {
                pView.ugex1.BurnRefreshDataButton(IsFilterChange());
                // The suggested XML file name includes the period, so it is rebuilt after each
                // date change.
                GetSaveLoadFileName();
            }
        }

        /// <summary>
        /// Момент перед открытием выпадающего меню выборки даты.
        /// </summary>
        private DateTime lastDateTime;

        private void udteBeginPeriod_BeforeDropDown(object sender, CancelEventArgs e)
        {
            // The cast expects an UltraDateTimeEditor sender, which holds for both editors this
            // handler is attached to in Initialize.
            lastDateTime = ((UltraDateTimeEditor)sender).DateTime;
        }

        /// <summary>
        /// Изменяет цвет рамки согласно фильтра обработка нажатия на "галочки" условий фильтра
        /// </summary>
        private void cbUserIdent_CheckedChanged(object sender, EventArgs e)
        {
            if (currentProtocol == ModulesTypes.Audit)
            {
                pView.ugeAudit.BurnRefreshDataButton(IsFilterChange());
            }
            else
            {
                pView.ugex1.BurnRefreshDataButton(IsFilterChange());
            }
        }

        /// <summary>
        /// Всплывающая подсказка события
        /// </summary>
        private void ucEvents_MouseLeave(object sender, EventArgs e)
        {
            // Hides the tooltip that ucEvents_MouseEnter showed, once the pointer leaves the
            // combo.
            pView.pToolTip.Hide();
        }

        /// <summary>
        /// Всплывающая подсказка события
        /// </summary>
        private void ucEvents_MouseEnter(object sender, EventArgs e)
        {
            // The tooltip appears just below the combo. Its location is converted to screen
            // coordinates through pnControls, the panel that hosts it.
            Point pToShow = pView.ucEvents.Location;
            // Location is the combo's top left corner in the coordinates of its parent; adding the
            // combo's height moves the point to its bottom left corner.
            pToShow.Y = pToShow.Y + pView.ucEvents.Height;
            // The combo text is the selected event's caption, and the tooltip shows that whole
            // caption; an empty combo gives an empty tooltip.
            string formatTxt = pView.ucEvents.Text;
            pView.pToolTip.ToolTipText = formatTxt;
            pView.pToolTip.Show(pView.pnControls.PointToScreen(pToShow));
        }

        /// <summary>
        /// Всплывающая подсказка события
        /// </summary>
        private void ucEvents_MouseLeaveElement(object sender, UIElementEventArgs e)
        {
            // Only leaving a cell element hides the tooltip; leaving any other element of the
            // combo leaves it shown.
            if (e.Element is CellUIElement)
            {
                pView.pToolTip.Hide();
            }
        }

        /// <summary>
        /// Всплывающая подсказка события
        /// </summary>
        private void ucEvents_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            if (e.Element is CellUIElement)
            {
                // The previous tooltip is hidden first, so moving from one cell to the next shows
                // only the new cell's text.
                pView.pToolTip.Hide();
                // A cell UI element may have no cell in its context. In that case no tooltip is
                // shown.
                UltraGridCell cell = e.Element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
                if (cell == null)
                {
                    return; 
                }
                string formatTxt = cell.Text;
                pView.pToolTip.ToolTipText = formatTxt;
                // The element rectangle is converted through ucEvents.PointToScreen below, so it
                // is taken as relative to the combo, unlike ucEvents_MouseEnter, which converts
                // through pnControls.
                Point pToShow = new Point(e.Element.ClipRect.Left, e.Element.ClipRect.Bottom);
                // The tooltip sits one cell height plus 2 pixels below the element's bottom edge,
                // so it does not cover the hovered row.
                pToShow.Y = pToShow.Y + cell.Height + 2;
                pView.pToolTip.Show(pView.ucEvents.PointToScreen(pToShow));
            }
        }

        /// <summary>
        /// Выпадает после выборки события протокола
        /// </summary>
        void ucEvents_AfterCloseUp(object sender, System.EventArgs e)
        {
            // Appearance.Image of the caption cell holds an integer index into ilColumns, not an
            // image. AddModuleEvents sets it per row.
            int imgType = Convert.ToInt32(pView.ucEvents.ActiveRow.Cells[0].Appearance.Image);

            // ActiveRow is read without a null check, so a row must be active when the list
            // closes. The index picks the picture shown in pbEventImage; an index at or past the
            // end of ilColumns makes the Images indexer throw.
            pView.pbEventImage.Image = pView.ilColumns.Images[imgType];

            // The refresh button belongs to whichever grid the current protocol uses: ugeAudit for
            // Audit and ugex1 for every other protocol. The other control handlers choose the grid
            // in the same way.
            if (currentProtocol == ModulesTypes.Audit)
            {
                pView.ugeAudit.BurnRefreshDataButton(IsFilterChange());
            }
            else
            {
                pView.ugex1.BurnRefreshDataButton(IsFilterChange());
            }
        }

        private void ucEvents_AfterDropDown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Выбор произвольного периода
        /// </summary>
        private void cbUsePeriod_CheckedChanged(object sender, System.EventArgs e)
        {
            // The check box only enables or disables the two editors; their dates keep their
            // values and are read again by ChangeDateTimeFilterCondition on the next load.
            if (pView.cbUsePeriod.Checked)
            {
                pView.udteBeginPeriod.Enabled = true;
                pView.udteEndPeriod.Enabled = true;
            }
            else
            {
                pView.udteBeginPeriod.Enabled = false;
                pView.udteEndPeriod.Enabled = false;
            }
            if (currentProtocol == ModulesTypes.Audit)
            {
                pView.ugeAudit.BurnRefreshDataButton(IsFilterChange());
            }
            else
            {
                pView.ugex1.BurnRefreshDataButton(IsFilterChange());
                // GetSaveLoadFileName reads cbUsePeriod, so the suggested XML name gains or loses
                // its period part as the box toggles.
                GetSaveLoadFileName();
            }
        }

        /// <summary>
        /// With a period the name is "begin end description". For example, 1 to 15 March 2024 gives
        /// "20240301 20240315 " followed by the protocol description. Without a period it is just
        /// the description.
        /// </summary>
        private void GetSaveLoadFileName()
        {
            // Argument 0, the protocol description, is placed last, and arguments 1 and 2, the two
            // dates in yyyyMMdd form, come first.
            if (pView.cbUsePeriod.Checked)
            {
                pView.ugex1.SaveLoadFileName = string.Format("{1} {2} {0}", EnumHelper.GetEnumItemDescription(typeof(ModulesTypes), currentProtocol),
                        pView.udteBeginPeriod.DateTime.ToString("yyyyMMdd"),
                        pView.udteEndPeriod.DateTime.ToString("yyyyMMdd"));
            }
            else
            {
                pView.ugex1.SaveLoadFileName = EnumHelper.GetEnumItemDescription(typeof(ModulesTypes), currentProtocol);
            }
        }
        /// <summary>
        /// Выбор конкретного события
        /// </summary>
        private void cbUseEventType_CheckedChanged(object sender, System.EventArgs e)
        {
            if (pView.cbUseEventType.Checked)
            {
                pView.ucEvents.Enabled = true;
                // The first event is selected by default, so at least one row must exist.
                // AddModuleEvents fills the rows, but adds none for Audit.
                pView.ucEvents.Rows[0].Activate();
                pView.ucEvents.Rows[0].Selected = true;
                // The text is set to match the activated row because IsFilterChange compares the
                // combo's text, while GetEventType reads the active row; both must describe the
                // same event.
                pView.ucEvents.Text = pView.ucEvents.Rows[0].Cells[0].Text;

                // Same lookup as in ucEvents_AfterCloseUp, so the picture matches the preselected
                // first event.
                int imgType = Convert.ToInt32(pView.ucEvents.ActiveRow.Cells[0].Appearance.Image);
                pView.pbEventImage.Image = pView.ilColumns.Images[imgType];
                pView.pbEventImage.Visible = true;
            }
            else
            {
                pView.ucEvents.Enabled = false;
                // Clearing the text makes the event filter drop out, because IsFilterChange and
                // the condition both read it.
                pView.ucEvents.Text = string.Empty;
                // Update repaints the combo at once, so the cleared text is visible before the
                // rest of the handler runs.
                pView.ucEvents.Update();
                pView.pbEventImage.Visible = false;
            }
            if (currentProtocol == ModulesTypes.Audit)
            {
                pView.ugeAudit.BurnRefreshDataButton(IsFilterChange());
            }
            else
            {
                pView.ugex1.BurnRefreshDataButton(IsFilterChange());
            }
        }

        public override void InternalFinalize()
        {
            base.InternalFinalize();
        }

        private void ProtocolUserView_ButtonClick(Object sender, CellEventArgs e)
        {
        }

        /// <summary>
        /// Returns true with clmn set when band 0 of the log grid has the column, and false with
        /// clmn null otherwise. CustomizeColumns calls it once per column so that columns absent
        /// from the attached table are skipped.
        /// </summary>
        private bool CheckColumn(string columnName, ref UltraGridColumn clmn)
        {
            try
            {
                // The column indexer may throw for an unknown key. Any failure is treated as
                // "column absent".
                clmn = pView.ugex1._ugData.DisplayLayout.Bands[0].Columns[columnName];
            }
            catch
            {
                clmn = null;
            }
            return (clmn != null);
        }

        private void SetColumnsCaptions()
        {
            UltraGrid grd = pView.ugex1._ugData;
            foreach (UltraGridColumn clm in grd.DisplayLayout.Bands[0].Columns)
            {
            }
        }

        /// <summary>
        /// Пользовательское изменение параметров колонок таблицы логов после присвоения DataSource.
        /// Управление стилем редактирования колонок, размером, и отображением.
        /// В отдельной процедуре, так как не видим по умолчанию.
        /// </summary>
        private void CustomizeColumns()
        {
            // Every column is checked first, because the attached log table may lack some of them
            // depending on the protocol.
            UltraGridColumn clmn = null;
            // clmn is reused; each CheckColumn call overwrites it, so a column is only configured
            // inside its own if block and never by a later one.
            if (CheckColumn("PumpHistoryID", ref clmn))
            {
                clmn.Width = 100;
            }
            if (CheckColumn("DataSourceID", ref clmn))
            {
                clmn.Width = 100;
            }
            if (CheckColumn("ObjectName", ref clmn))
            {
                clmn.Hidden = true;
            }
            // ID, InfoMessage and UserName are the only columns for which this method switches row
            // filtering on.
            if (CheckColumn("ID", ref clmn))
            {
                clmn.Width = 120;
                clmn.AllowRowFiltering = DefaultableBoolean.True;
            }
            if (CheckColumn("EventDateTime", ref clmn))
            {
                // In the attached grid the date column uses the Edit style, with the same display
                // format and width as the layout handler sets.
                clmn.Style = ColumnStyle.Edit;
                clmn.Format = "dd.MM.yyyy HH:mm:ss";
                clmn.Width = 125;
            }
            if (CheckColumn("InfoMessage", ref clmn))
            {
                clmn.Width = 400;
                clmn.AllowRowFiltering = DefaultableBoolean.True;
            }
            if (CheckColumn("UserName", ref clmn))
            {
                clmn.Width = 150;
                clmn.Style = ColumnStyle.Edit;

                // The cell button is shown in every cell of the column, not only in the active
                // cell.
                clmn.ButtonDisplayStyle = ButtonDisplayStyle.Always;
                // The user column is given a cell button with the filter icon at index 2 of
                // ilFilter. Its style is set back to Default after the button settings are
                // applied.
                UltraGridHelper.SetLikelyEditButtonColumnsStyle(clmn, -1);

                clmn.AllowRowFiltering = DefaultableBoolean.True;
                clmn.CellButtonAppearance.Image = pView.ilFilter.Images[2];
                clmn.Style = ColumnStyle.Default;
            }
            if (CheckColumn("MDObjectName", ref clmn))
            {
                clmn.Width = 120;
            }
            if (CheckColumn("BridgeRoleA", ref clmn))
            {
                clmn.Width = 120;
            }
            if (CheckColumn("BridgeRoleB", ref clmn))
            {
                clmn.Width = 120;
            }
        }

        /// <summary>
        /// Sets an ascending sort indicator on the ID column of every band of the given grid.
        /// ShowLogForCurentModule, ShowAuditData and RefreshAttachData call it after binding, so it
        /// applies to the bands created for the new data.
        /// </summary>
        private void SetSortDirection(UltraGrid uGrid)
        {
            foreach (UltraGridBand ugb in uGrid.DisplayLayout.Bands)
            {
                // Every band must contain an ID column, otherwise this indexer fails.
                ugb.Columns["ID"].SortIndicator = SortIndicator.Ascending;
            }
        }
        
        /// <summary>
        /// Хранение всех записей из таблицы лог
        /// </summary>
        private void ShowProtocolData()
        {
            // The operation indicator is stopped in finally, so it ends even if loading throws.
            Workplace.OperationObj.Text = "Запрос данных";
            Workplace.OperationObj.StartOperation();
            try
            {
                // The table is cleared before the log load refills it by reference.
                LogDataTable.Clear();
                // Audit uses its own grid and query path; every other protocol is read through the
                // protocol object.
                if (currentProtocol != ModulesTypes.Audit)
                {
                    // DateFilterCondition and DateTimeFilterParams are whatever
                    // ChangeDateTimeFilterCondition built last; both callers of ShowProtocolData
                    // run it just before this method.
                    ShowLogForCurentModule(currentProtocol, DateFilterCondition, DateTimeFilterParams);
                    if (pView.ugex1.ugData.Rows.Count > 0)
                    {
                        // The first visible row is activated only when rows exist, because
                        // GetRowAtVisibleIndex(0) needs at least one row.
                        pView.ugex1.ugData.Rows.GetRowAtVisibleIndex(0).Activate();
                    }
                }
                else
                {
                    // ShowAuditData ignores the log condition: when the grid filter is empty it
                    // calls ChangeAuditDateTimeFilterCondition, which overwrites
                    // DateFilterCondition and DateTimeFilterParams with the ChangeTime period.
                    ShowAuditData();
                    if (pView.ugeAudit.ugData.Rows.Count > 0)
                    {
                        pView.ugeAudit.ugData.Rows.GetRowAtVisibleIndex(0).Activate();
                    }
                }
            }
            finally
            {
                Workplace.OperationObj.StopOperation();
            }
        }

        /// <summary>
        /// Loads audit rows into a new table and binds it to ugeAudit. The condition comes from the
        /// audit grid's filter row, or from the period controls when that row yields an empty
        /// filter.
        /// </summary>
        private void ShowAuditData()
        {
            string filter;
            IDbDataParameter[] filterParams;
            // This first call decides which branch is taken, by whether the filter row yields any
            // condition.
            GetServerFilterAndParams(out filter, out filterParams);
            // With no server filter set in the audit grid, the date-period condition is used
            // instead.
            if (filter == string.Empty)
            {
                ChangeAuditDateTimeFilterCondition();
                // If the period is off, DateFilterCondition is empty, and the query text is "
                // where " with nothing after it.
                auditDataTable = GetAuditData(" where " + this.DateFilterCondition, DateTimeFilterParams);
            }
            else
            {
                GetServerFilterAndParams(out filter, out filterParams);
                // The grid filter is used alone here; the period controls play no part once the
                // filter row holds a condition.
                auditDataTable = GetAuditData(" where " + filter, filterParams);
            }
            // auditDataTable is a new table from GetAuditData on every call, so rows from an
            // earlier load are not merged in.
            this.pView.ugeAudit.DataSource = auditDataTable;
            // With no user filter, the grid's CHANGETIME filter is preset to today's range, from
            // midnight today to midnight tomorrow. The next refresh will then take that filter
            // path.
            if (filter == string.Empty)
            {
                DateTime currDate = GetTodayDateTime();
                DateTime currDateTime = currDate.AddDays(1);
                this.pView.ugeAudit.SetServerFilterValue(pView.ugeAudit.ugFilter, "CHANGETIME", currDate, currDateTime);
            }
            // The sort indicator is set on the bands created by the binding above.
            SetSortDirection(pView.ugeAudit.ugData);
        }

        /// <summary>
        /// Reads both outputs from the audit grid's filter row. filterParams is null when the row
        /// yields no parameters, because ParametersListToArray returns null for an empty or null
        /// list.
        /// </summary>
        private void GetServerFilterAndParams(out string filter, out IDbDataParameter[] filterParams)
        {
            List<UltraGridEx.FilterParamInfo> parameters;
            // This builds the SQL fragment and its parameters from the audit grid's own filter
            // row.
            this.pView.ugeAudit.BuildServerFilter(out filter, out parameters);
            // The conversion keeps the filter row's parameter order, which is the order of the
            // placeholders in filter.
            filterParams = ParametersListToArray(parameters);
        }

        /// <summary>
        /// Repeats the last attached audit query: the empty filter and the null array make the
        /// overload below keep AttachFilter and the cached parameters.
        /// </summary>
        public void RefreshAttachAuditData()
        {
            RefreshAttachAuditData(string.Empty, null);
        }

        /// <summary>
        /// Loads audit rows for one object: the caller's filter is ANDed with the audit grid's
        /// filter row, and if a pump history row exists for pumpId a synthetic row for it is added
        /// before binding. This overload runs the filter and parameters passed in, not the stored
        /// AttachFilter.
        /// </summary>
        public void RefreshAttachAuditData(int pumpId, ClassTypes classType, string objectName, string filter, params IDbDataParameter[] filterParams)
        {
            // An empty filter keeps the previously stored AttachFilter. A null parameter list
            // keeps the previously cached parameters.
            if (filter != string.Empty)
            {
                AttachFilter = filter;
            }
            if (filterParams != null)
            {
                // The parameters are cached for later refreshes, but this call goes on with the
                // caller's own array.
                AttachFilterParams.Init(filterParams);
            }
            string filter2;
            IDbDataParameter[] filterParams4;
            // Reading the filter row here lets the query include whatever the user set in the
            // audit grid's filter row before this call.
            GetServerFilterAndParams(out filter2, out filterParams4);
            // The grid's filter is ANDed after the caller's filter. Placeholders are positional,
            // so the caller's parameters must come first.
            if (!string.IsNullOrEmpty(filter2))
            {
                filter = filter + " and " + filter2;
            }
            // filterParams is copied into the combined array, so it must not be null when the grid
            // supplies parameters.
            if ((filterParams4 != null) && (filterParams4.Length > 0))
            {
                // For example, 2 caller parameters plus 1 grid parameter give a 3-element array.
                // The grid's parameter goes at index 2.
                IDbDataParameter[] allParams = new IDbDataParameter[filterParams.Length + filterParams4.Length];
                filterParams.CopyTo(allParams, 0);
                filterParams4.CopyTo(allParams, filterParams.Length);
                filterParams = allParams;
            }

            // The operation indicator starts only after the filter is assembled and is stopped in
            // finally.
            Workplace.OperationObj.Text = "Запрос данных";
            Workplace.OperationObj.StartOperation();
            try
            {
                LogDataTable = GetAuditData(" where " + filter, filterParams);
                // A PUMPHISTORY row, when one exists, is added to the grid as a synthetic "add"
                // operation. This shows the load that created the data.
                DataRow pumpHistoryRow = GetPumpHistoryRow(pumpId);
                // With no matching pump history row, only the rows returned by the server are
                // shown.
                if (pumpHistoryRow != null)
                {
                    DataRow newRow = LogDataTable.NewRow();
                    // ID 0 and KINDOFOPERATION 0 make this row appear as an "Добавление" entry.
                    // The real audit rows come from the server.
                    newRow["ID"] = 0;
                    // PUMPDATE fills CHANGETIME, so the synthetic row is ordered by time together
                    // with the server's audit rows.
                    newRow["CHANGETIME"] = pumpHistoryRow["PUMPDATE"];
                    newRow["OBJECTTYPE"] = GetObjectType(classType);
                    newRow["OBJECTNAME"] = objectName;
                    newRow["USERNAME"] = pumpHistoryRow["USERNAME"];
                    newRow["SESSIONID"] = pumpHistoryRow["SESSIONID"];
                    // The pump history id goes into PUMPID, and the user and session come from the
                    // same history row.
                    newRow["PUMPID"] = pumpHistoryRow["id"];
                    newRow["KINDOFOPERATION"] = 0;
                    // The record id is taken from the second caller parameter, so this overload
                    // expects at least two parameters.
                    newRow["RECORDID"] = filterParams[1].Value;
                    // The row is added to the table before binding, so the grid shows it like any
                    // row loaded from the server.
                    LogDataTable.Rows.Add(newRow);
                }
                pView.ugeAudit.DataSource = LogDataTable;
                ((StateButtonTool)this.pView.ugeAudit.utmMain.Tools["OBJECTTYPE"]).Checked = false;
                ((StateButtonTool)this.pView.ugeAudit.utmMain.Tools["OBJECTNAME"]).Checked = false;
                ((StateButtonTool)this.pView.ugeAudit.utmMain.Tools["RECORDID"]).Checked = false;
                // Every band of the audit grid must contain CHANGETIME, otherwise this indexer
                // fails.
                foreach (UltraGridBand ugb in pView.ugeAudit.ugData.DisplayLayout.Bands)
                {
                    ugb.Columns["CHANGETIME"].SortIndicator = SortIndicator.Ascending;
                }
            }
            finally
            {
                Workplace.OperationObj.StopOperation();
            }
        }

        /// <summary>
        /// Queries PUMPHISTORY in the active scheme's data warehouse database with one positional
        /// parameter and returns the first matching row.
        /// </summary>
        private DataRow GetPumpHistoryRow(int pumpId)
        {
            // The database object is disposed when the using block ends. The returned row stays
            // readable through its table.
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // The "?" placeholder is positional and is bound to the single parameter p0.
                string queryText = "select PUMPDATE, USERNAME, SESSIONID, id from PUMPHISTORY where id = ?";
                
                DataTable history = db.ExecQuery(queryText, QueryResultTypes.DataTable, new DbParameterDescriptor("p0", pumpId)) as DataTable;
                // Returns null when no pump history row has this id.
                if (history.Rows.Count == 0)
                {
                    return null;
                }
                // If several rows share the id, only the first row of the result is returned.
                return history.Rows[0];
            }
        }

        /// <summary>
        /// Runs the stored AttachFilter with the cached parameters, then ANDs the audit grid's
        /// filter row and appends its parameters after the cached ones. The first AttachAudit
        /// overload and the parameterless refresh reach the server through this method.
        /// </summary>
        public void RefreshAttachAuditData(string filter, params IDbDataParameter[] filterParams)
        {
            if (filter != string.Empty)
            {
                AttachFilter = filter;
            }
            if (filterParams != null)
            {
                // Null keeps the cached parameters; an empty array clears them, and the stored
                // filter is then run without parameters.
                AttachFilterParams.Init(filterParams);
            }
            // The cached parameters are rebuilt as new descriptors. With none cached the result is
            // null, and the list stays empty.
            IDbDataParameter[] FilterParams = AttachFilterParams.ToParamsArray();
            string serverFilter;
            IDbDataParameter[] serverFilterParams;
            GetServerFilterAndParams(out serverFilter, out serverFilterParams);
            // The list is filled in placeholder order: cached parameters first, then the filter
            // row's parameters.
            List<IDbDataParameter> allParamsList = new List<IDbDataParameter>();
            if (FilterParams != null)
            {
                foreach (IDbDataParameter param in FilterParams)
                {
                    allParamsList.Add(param);
                }
            }
            // The stored filter is always used, even if the caller passed an empty one. This lets
            // the parameterless overload repeat the last query.
            filter = this.AttachFilter;
            // Server-filter parameters are appended only when a server filter exists. They follow
            // the attached parameters, matching the order of the "?" placeholders.
            if (serverFilter != string.Empty)
            {
                if (serverFilterParams != null)
                {
                    foreach (IDbDataParameter param in serverFilterParams)
                    {
                        allParamsList.Add(param);
                    }
                }
                // For example, with AttachFilter holding two placeholders and the filter row
                // yielding one, the text becomes the attach filter, " and ", then the row
                // condition, with the row's parameter at index 2 of the list.
                filter = filter + " and " + serverFilter;
            }
            Workplace.OperationObj.Text = "Запрос данных";
            Workplace.OperationObj.StartOperation();
            try
            {
                // The query text is " where " followed by the combined filter, and the result is
                // bound to the audit grid straight after.
                LogDataTable = GetAuditData(" where " + filter, allParamsList.ToArray());
                this.pView.ugeAudit.DataSource = LogDataTable;
                // The mode set by AttachAudit decides which toolbar column toggles are cleared.
                if (this.showAuditForObject == AuditShowObjects.ShowAllAttachData)
                {
                    ((StateButtonTool)this.pView.ugeAudit.utmMain.Tools["OBJECTTYPE"]).Checked = false;
                    ((StateButtonTool)this.pView.ugeAudit.utmMain.Tools["OBJECTNAME"]).Checked = false;
                }
                else if (this.showAuditForObject == AuditShowObjects.ShowAttachDataForTable)
                {
                    ((StateButtonTool)this.pView.ugeAudit.utmMain.Tools["OBJECTTYPE"]).Checked = false;
                    ((StateButtonTool)this.pView.ugeAudit.utmMain.Tools["OBJECTNAME"]).Checked = false;
                    ((StateButtonTool)this.pView.ugeAudit.utmMain.Tools["RECORDID"]).Checked = false;
                }
                else if (this.showAuditForObject == AuditShowObjects.ShowAttachDataForRecord)
                {
                    ((StateButtonTool)this.pView.ugeAudit.utmMain.Tools["TASKID"]).Checked = false;
                }
                foreach (UltraGridBand ugb in pView.ugeAudit.ugData.DisplayLayout.Bands)
                {
                    ugb.Columns["CHANGETIME"].SortIndicator = SortIndicator.Ascending;
                }
            }
            finally
            {
                Workplace.OperationObj.StopOperation();
            }
        }

        /// <summary>
        /// Embeds the audit grid in parentArea, records the display mode that
        /// RefreshAttachAuditData uses to clear toolbar toggles, and runs the first query with the
        /// caller's filter and parameters. AttachModuleType is set to Audit, which the shared
        /// refresh handler checks in inplace mode.
        /// </summary>
        public void AttachAudit(Control parentArea, string fileName, AuditShowObjects auditObject, string filter, params IDbDataParameter[] filterParams)
        {
            // An empty file name only renames the log grid. The audit grid still receives the
            // empty name below.
            if (fileName == string.Empty)
            {
                pView.ugex1.SaveLoadFileName = "Аудит";
            }
            this.showAuditForObject = auditObject;
            AttachModuleType = ModulesTypes.Audit;
            // Setting Parent moves the audit grid from the protocols view into the caller's
            // control, and Dock makes it fill that control.
            pView.ugeAudit.Parent = parentArea;
            pView.ugeAudit.Dock = DockStyle.Fill;

            pView.ugeAudit.SaveLoadFileName = fileName;
            RefreshAttachAuditData(filter, filterParams);
            // After this call AttachFilter equals the passed filter, even when it is empty.
            AttachFilter = filter;
        }

        /// <summary>
        /// Embeds the audit grid like the other overload, but queries one object and pump through
        /// the RefreshAttachAuditData overload that adds the pump history row.
        /// </summary>
        public void AttachAudit(Control parentArea, string fileName, ClassTypes classType, string objectName, int pumpId, string auditFilter, params IDbDataParameter[] auditParams)
        {
            if (fileName == string.Empty)
            {
                pView.ugex1.SaveLoadFileName = "Аудит";
            }
            // This overload always uses the per-table display mode.
            this.showAuditForObject = AuditShowObjects.ShowAttachDataForTable;

            AttachModuleType = ModulesTypes.Audit;
            pView.ugeAudit.Parent = parentArea;
            pView.ugeAudit.Dock = DockStyle.Fill;

            pView.ugeAudit.SaveLoadFileName = fileName;
            // AttachFilter is updated inside that overload only when auditFilter is not empty, so
            // an empty filter keeps the previously stored one.
            RefreshAttachAuditData(pumpId, classType, objectName, auditFilter, auditParams);

        }
        
        /// <summary>
        /// Fetches audit rows through the scheme's audit operations object into a new table. The
        /// callers pass text beginning with " where " and one "?" per parameter in FilterParams.
        /// </summary>
        private DataTable GetAuditData(string filter, params IDbDataParameter[] FilterParams)
        {
            DataTable auditDataTable = new DataTable();
            // The audit operations object is disposed in finally, even if the query throws.
            IDataOperations auditOper = Workplace.ActiveScheme.GetAudit();
            try
            {
                // The table goes by reference, so the audit object may fill the given table or
                // replace it; the variable is returned either way.
                auditOper.GetAuditData(ref auditDataTable, filter, FilterParams);
            }
            finally
            {
                auditOper.Dispose();
            }
            return auditDataTable;
        }

        /// <summary>
        /// Returns today's date at midnight, built by adding days, months and years to DateTime's
        /// minimum value of 01.01.0001.
        /// </summary>
        private DateTime GetTodayDateTime()
        {
            // DateTime.Now is the local time of the client machine.
            DateTime serverNow = DateTime.Now;

            DateTime currDate = new DateTime();
            // Days are added first, while the date is still in January with 31 days, so no day is
            // clamped. For example, 15.03.2024 14:20 gives 15.01.0001, then 15.03.0001, then
            // 15.03.2024 00:00.
            currDate = currDate.AddDays(serverNow.Day - 1);
            currDate = currDate.AddMonths(serverNow.Month - 1);
            currDate = currDate.AddYears(serverNow.Year - 1);
            // The time of day is dropped, so the result has the same ticks as DateTime.Today at
            // that moment, with Kind left Unspecified.
            return currDate;
        }

        /// <summary>
        /// Builds the audit period condition on ChangeTime into DateFilterCondition and
        /// DateTimeFilterParams, the same fields the log condition uses. ShowAuditData calls it
        /// only when the audit grid's filter row is empty.
        /// </summary>
        private void ChangeAuditDateTimeFilterCondition()
        {
            // Reversed bounds are swapped in the controls themselves, so the user sees the
            // normalized period.
            if (pView.udteBeginPeriod.DateTime > pView.udteEndPeriod.DateTime)
            {
                DateTime tmp = pView.udteBeginPeriod.DateTime;
                pView.udteBeginPeriod.Value = pView.udteEndPeriod.Value;
                pView.udteEndPeriod.Value = tmp;
            }

            // Both outputs are reset first, so with the period off the condition is empty and the
            // parameters are null.
            this.DateFilterCondition = string.Empty;
            this.DateTimeFilterParams = null;
            if (pView.cbUsePeriod.Checked)
            {
                // The end bound is moved to midnight of the next day so the whole last day is
                // included. For example, an end date of 10.03 gives an upper bound of 11.03 00:00.
                DateTime sEndDate = pView.udteEndPeriod.DateTime.AddDays(1);
                // Unlike the log condition, no event type part is added, so audit rows are limited
                // by period only.
                this.DateFilterCondition = "(ChangeTime >= ? and ChangeTime <= ?)";
                this.DateTimeFilterParams = new IDbDataParameter[2];
                // The two parameters are bound by position, the begin date first and the shifted
                // end second.
                this.DateTimeFilterParams[0] = new OleDbParameter("p0", pView.udteBeginPeriod.DateTime);
                this.DateTimeFilterParams[1] = new OleDbParameter("p1", sEndDate);
            }
        }
        
        /// <summary>
        /// Unlike the log grid, this layout is not cached and is rebuilt on every request.
        /// </summary>
        private GridColumnsStates ugeAudit_OnGetGridColumnsState(object sender)
        {
            // The audit layout covers every column that the audit handlers read: CHANGETIME for
            // sorting, KINDOFOPERATION and OBJECTTYPE for icons, and USERNAME for the user lookup.
            GridColumnsStates result = new GridColumnsStates();
            GridColumnState cState = new GridColumnState();
            cState.ColumnCaption = "ID";
            cState.ColumnName = "ID";
            result.Add("ID", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Время операции";
            cState.ColumnName = "CHANGETIME";
            cState.ColumnStyle = ColumnStyle.DateTime;
            result.Add("CHANGETIME", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Тип операции";
            cState.ColumnName = "KINDOFOPERATION";
            result.Add("KINDOFOPERATION", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Объект БД";
            cState.ColumnName = "OBJECTNAME";
            result.Add("OBJECTNAME", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "Тип объекта БД";
            cState.ColumnName = "OBJECTTYPE";
            result.Add("OBJECTTYPE", cState);
      
            cState = new GridColumnState();
            cState.ColumnCaption = "Пользователь";
            cState.ColumnName = "USERNAME";
            result.Add("USERNAME", cState);
            
            cState = new GridColumnState();
            cState.ColumnCaption = "ID сессии";
            cState.ColumnName = "SESSIONID";
            cState.IsHiden = true;
            result.Add("SESSIONID", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "ID записи объекта";
            cState.ColumnName = "RECORDID";
            result.Add("RECORDID", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "ID задачи";
            cState.ColumnName = "TASKID";
            result.Add("TASKID", cState);

            cState = new GridColumnState();
            cState.ColumnCaption = "ID операции закачки";
            cState.ColumnName = "PUMPID";
            result.Add("PUMPID", cState);            
            return result;
        }

        /// <summary>
        /// Decorates each audit row as it is initialized: the operation kind cell and the object
        /// type cell get an icon and tooltip from their numeric codes, and codes without a case are
        /// left as loaded.
        /// </summary>
        private void ugeAudit_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
            UltraGridRow row = e.Row;

            // Картинка колонки "Вид операции"
            UltraGridCell cell = row.Cells["KINDOFOPERATION"];
            // KINDOFOPERATION codes are 0 for add, 1 for change and 2 for delete. The image
            // indices 2, 0 and 1 do not follow the code order.
            int columnType = Convert.ToInt32(cell.Value);
            // Convert.ToInt32 throws on DBNull, so every audit row is expected to carry
            // KINDOFOPERATION; the synthetic pump history row sets it to 0.
            switch (columnType)
            {
                case 0:
                    cell.Appearance.Image = pView.ugeAudit.il.Images[2];
                    cell.ToolTipText = "Тип операции: 'Добавление'";
                    break;
                case 1:
                    cell.Appearance.Image = pView.ugeAudit.il.Images[0];
                    cell.ToolTipText = "Тип операции: 'Изменение'";
                    break;
                case 2:
                    cell.Appearance.Image = pView.ugeAudit.il.Images[1];
                    cell.ToolTipText = "Тип операции: 'Удаление'";
                    break;
            }
            // картинка колонки "Тип объекта БД"
            cell = row.Cells["OBJECTTYPE"];
            // Object type 4 gets no icon. Type 5, the system table, uses image 4, because
            // ilObjectType has no image at index 5.
            columnType = Convert.ToInt32(cell.Value);
            int handbookType = columnType;
            switch (handbookType)
            {
                // For codes 0 to 3 the code itself is the ilObjectType index.
                case 0:
                    cell.Appearance.Image = pView.ilObjectType.Images[columnType];
                    cell.ToolTipText = "Тип объекта: 'Сопоставимый классификатор'";
                    break;
                case 1:
                    cell.Appearance.Image = pView.ilObjectType.Images[columnType];
                    cell.ToolTipText = "Тип объекта: 'Классификатор данных'";
                    break;
                case 2:
                    cell.Appearance.Image = pView.ilObjectType.Images[columnType];
                    cell.ToolTipText = "Тип объекта: 'Фиксированный классификатор'";
                    break;
                case 3:
                    cell.Appearance.Image = pView.ilObjectType.Images[columnType];
                    cell.ToolTipText = "Тип объекта: 'Таблица фактов'";
                    break;
                case 4:
                    break;
                case 5:
                    cell.Appearance.Image = pView.ilObjectType.Images[4];
                    cell.ToolTipText = "Тип объекта: 'Системная таблица'";
                    break;

            }
        }
        /// <summary>
        /// Same style, width and format as the log grid's EventDateTime, applied to CHANGETIME in
        /// band 0 of the audit grid.
        /// </summary>
        private void ugeAudit_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridBand band = e.Layout.Bands[0];
            UltraGridColumn clmn = band.Columns["CHANGETIME"];
            clmn.Style = ColumnStyle.DateTime;
            clmn.Width = 125;
            clmn.Format = "dd.MM.yyyy HH:mm:ss";
        }

        private IDbDataParameter[] ParametersListToArray(List<UltraGridEx.FilterParamInfo> parameters)
        {
            // Returns null, not an empty array, when there are no filter parameters.
            if ((parameters == null) || (parameters.Count == 0))
            {
                return null;
            }
            // The result has one slot per list entry and is filled in list order.
            IDbDataParameter[] result = new IDbDataParameter[parameters.Count];
            int i = 0;
            foreach (UltraGridEx.FilterParamInfo param in parameters)
            {
                // Parameters are created in list order, which must match the order of "?"
                // placeholders in the built filter.
                result[i] = new OleDbParameter(param.ParamName, param.ParamValue);
                i++;
            }
            return result;
        }

        /// <summary>
        /// Returns true and sets handbookValue to the chosen user's caption when the user confirms
        /// the modal form. Any other column, or a cancelled form, returns false and leaves
        /// handbookValue unchanged.
        /// </summary>
        private bool ugeAudit_OnGetHandbookValue(object sender, string columnName, ref object handbookValue)
        {
            // userId starts at -1 and userCaption empty; both go to ShowModal by reference.
            int userId = -1;
            string userCaption = string.Empty;
            // Only the USERNAME column has a handbook. The picked user's caption becomes the
            // filter value.
            if ((columnName == "USERNAME") && usersModalForm.ShowModal(NavigationNodeKind.User, ref userId, ref userCaption))
            {
                handbookValue = userCaption;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the value list of the custom server filter dialog with the same items as the
        /// filter grid's drop-down.
        /// </summary>
        private void ugeAudit_OnGetServerFilterCustomDialogColumnsList(object sender, ValueList valueList, string columnName)
        {
            FillFilterList(valueList, columnName);
        }

        /// <summary>
        /// Runs before the audit grid fills a row filter drop-down.
        /// </summary>
        private void ugeAudit_OnBeforeRowFilterDropDownPopulateEventHandler(object sender, BeforeRowFilterDropDownPopulateEventArgs e)
        {
            if (e.Column.Key == "USERNAME")
            {
                // A special item is added at the top of the user filter list. Its caption comes
                // from UltraGridEx and presumably opens the handbook.
                e.ValueList.ValueListItems.Add(null, UltraGridEx.HandbookSelectCaption);
            }
        }

        void ugData_BeforeRowFilterDropDown(object sender, BeforeRowFilterDropDownEventArgs e)
        {
            // Grid events are switched off while the filter list is filled, and switched back on
            // in finally, even if filling throws.
            pView.ugeAudit.ugData.EventManager.SetEnabled(EventGroups.AllEvents, false);
            try
            {
                ValueList vl = e.ValueList;
                // e.Column.Key is the column key, so FillFilterList receives names such as
                // KINDOFOPERATION or OBJECTTYPE.
                FillFilterList(vl, e.Column.Key);
            }
            finally
            {
                pView.ugeAudit.ugData.EventManager.SetEnabled(EventGroups.AllEvents, true);
            }
        }

        /// <summary>
        /// Adds named items for the two coded columns and leaves valueList untouched for any other
        /// column name. Keys item0 to item4 are unique only within one list.
        /// </summary>
        private void FillFilterList(ValueList valueList, string columnName)
        {
            // These values must match the codes that ugeAudit_OnInitializeRow decodes.
            if (columnName == "KINDOFOPERATION")
            {
                ValueListItem item = null;

                //  Добавление
                item = valueList.ValueListItems.Add("item0");
                item.DisplayText = "Добавление";
                // DataValue is the code the filter compares against; DisplayText is what the user
                // picks from.
                item.DataValue = 0;

                // Изменение
                item = valueList.ValueListItems.Add("item1");
                item.DisplayText = "Изменение";
                item.DataValue = 1;

                //  Удаление
                item = valueList.ValueListItems.Add("item2");
                item.DisplayText = "Удаление";
                item.DataValue = 2;
            }
            else if (columnName == "OBJECTTYPE")
            {
                ValueListItem item = null;

                //  Сопоставимый классификатор
                item = valueList.ValueListItems.Add("item0");
                item.DisplayText = "Сопоставимый классификатор";
                item.DataValue = 0;

                // Классификатор данных
                item = valueList.ValueListItems.Add("item1");
                item.DisplayText = "Классификатор данных";
                item.DataValue = 1;

                //  Фиксированный классификатор
                item = valueList.ValueListItems.Add("item2");
                item.DisplayText = "Фиксированный классификатор";
                item.DataValue = 2;

                // Таблица фактов
                item = valueList.ValueListItems.Add("item3");
                item.DisplayText = "Таблица фактов";
                item.DataValue = 3;
                
                //  Системная таблица
                item = valueList.ValueListItems.Add("item4");
                item.DisplayText = "Системная таблица";
                // The system table is stored as code 5, not 4. This agrees with GetObjectType and
                // the row icon switch.
                item.DataValue = 5;
            }
        }

        /// <summary>
        /// Maps a class type to the OBJECTTYPE code used in the audit. Any other type gives -1,
        /// which shows no icon.
        /// </summary>
        private int GetObjectType(ClassTypes classType)
        {
            // The values agree with FillFilterList and with the icon switch in
            // ugeAudit_OnInitializeRow. Code 4 is never returned here.
            switch (classType)
            {
                case ClassTypes.clsFactTable:
                    return 3;
                case ClassTypes.clsFixedClassifier:
                    return 2;
                case ClassTypes.clsDataClassifier:
                    return 1;
                case ClassTypes.clsBridgedClassifier:
                    return 0;
                case ClassTypes.clsLastSys:
                    return 5;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Запрашивает из таблицы и хранит все записи выбранного лога, запрашивает
        /// события, свойственные для этого протокола
        /// </summary>
        internal void LoadData()
        {
            // Возвращаемся к первой вкладке
            pView.cbUseEventType.Checked = false;
            // The first tab is selected unless the protocol is Audit, which switches to the audit
            // tab just below.
            pView.utcProtocols.SelectedTab = pView.utcProtocols.Tabs[0];
            // LogCaption is the enum item's description; it is reused as the view text, the
            // workplace caption and the audit file name.
            this.LogCaption = EnumHelper.GetEnumItemDescription(typeof(ModulesTypes), currentProtocol);
            // The view text is set before the audit early return, so an audit view reopened with
            // data already loaded still gets its caption.
            base.ViewCtrl.Text = LogCaption;
            if (currentProtocol == ModulesTypes.Audit)
            {
                pView.utcProtocols.SelectedTab = pView.utcProtocols.Tabs[1];
                pView.ugeAudit.SaveLoadFileName = this.LogCaption;
                // Audit data already loaded is kept. Reopening the view does not reload it.
                if (pView.ugeAudit.DataSource != null)
                { 
                    return;
                }
            }
            // In inplace mode the data comes through AttachViewObject, so nothing is loaded here.
            if (!InInplaceMode)
            {
                // Activate sets the same caption again whenever the view is shown.
                this.Workplace.ViewObjectCaption = LogCaption;
                base.ViewCtrl.Text = LogCaption;
                // The event list is rebuilt before the condition. Unchecking cbUseEventType at the
                // top leaves the event box off, so the condition built next has no event part on
                // this load.
                AddModuleEvents(currentProtocol);

                ChangeDateTimeFilterCondition();

                ShowProtocolData();
                // The suggested file name is set after loading and reflects the period controls as
                // they are now.
                GetSaveLoadFileName();
            }
        }
        
        /// <summary>
        /// Добавляет в проперти чекбокс "Тип события" все события, связанные с данным протоколом
        /// </summary>
        /// <param name="mt">Тип модуля (протокола)</param>
        private void AddModuleEvents(ModulesTypes mt)
        {
            // The previous protocol's events are removed before this protocol's list is added.
            eventsFilterTable.Rows.Clear();

            // Each case adds caption and code rows and then gives each row an ilColumns index by
            // its position in the table.
            switch (mt)
            {
                case ModulesTypes.DataImport: // Закачка данных
                {
                    // The code column holds the enum value as an int; GetEventType converts it
                    // back, and ChangeDateTimeFilterCondition writes it into the query text.
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции закачки", (int)PumpKindsOfEvents.PumpStart });     
                    eventsFilterTable.Rows.Add(new object[] { "Информация в процессе", (int)PumpKindsOfEvents.PumpInfo });
                    eventsFilterTable.Rows.Add(new object[] { "Предупреждение", (int)PumpKindsOfEvents.PumpWarning });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное окончание операции закачки", (int)PumpKindsOfEvents.PumpSuccess });
                    eventsFilterTable.Rows.Add(new object[] { "Окончание операции закачки с ошибкой", (int)PumpKindsOfEvents.PumpFail });
                    eventsFilterTable.Rows.Add(new object[] { "Ошибка в процессе закачки", (int)PumpKindsOfEvents.PumpError });
                    eventsFilterTable.Rows.Add(new object[] { "Критическая ошибка в процессе закачки", (int)PumpKindsOfEvents.PumpCriticalError });

                    // File import events follow the operation events, with the same captions that
                    // ProtocolView_InitializeRow shows for these codes.
                    eventsFilterTable.Rows.Add(new object[] { "Начало закачки файла", (int)PumpKindsOfEvents.FileImportStart });
                    eventsFilterTable.Rows.Add(new object[] { "Завершение закачки файла с ошибкой", (int)PumpKindsOfEvents.FileImportFailed });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное завершение закачки файла", (int)PumpKindsOfEvents.FileImportFinish});

                    eventsFilterTable.Rows.Add(new object[] { "Начало обработки источника данных", (int)PumpKindsOfEvents.OtherModuleStart });
                    eventsFilterTable.Rows.Add(new object[] { "Завершение обработки источника данных с ошибкой", (int)PumpKindsOfEvents.OtherModuleFail });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное завершение обработки источника данных", (int)PumpKindsOfEvents.OtherModuleFinish });

                    // The image indices are set by row position. They must follow the order and
                    // count of the Rows.Add calls above, or the indexer fails or icons shift.
                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 2;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[4].Cells[0].Appearance.Image = 4;
                    // PumpFail and PumpError rows share index 4, the same index
                    // ProtocolView_InitializeRow uses for both codes.
                    pView.ucEvents.Rows[5].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[6].Cells[0].Appearance.Image = 5;
                    // Start rows use 8, failed ones 10 and successful ones 9, matching the icons
                    // drawn in the log grid for file and source events. Rows 10 to 12 repeat the
                    // pattern for the source rows.
                    pView.ucEvents.Rows[7].Cells[0].Appearance.Image = 8;
                    pView.ucEvents.Rows[8].Cells[0].Appearance.Image = 10;
                    pView.ucEvents.Rows[9].Cells[0].Appearance.Image = 9;
                    pView.ucEvents.Rows[10].Cells[0].Appearance.Image = 8;
                    pView.ucEvents.Rows[11].Cells[0].Appearance.Image = 10;
                    pView.ucEvents.Rows[12].Cells[0].Appearance.Image = 9;
                    break;
                }
                // Matching uses the DataImport layout without the file rows: ten rows, with the
                // same index pattern up to Rows[9].
                case ModulesTypes.Matching: // Сопоставление
                {
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции сопоставления", (int)MatchingKindsOfEvents.MatchingStart });     
                    eventsFilterTable.Rows.Add(new object[] { "Информация в процессе", (int)MatchingKindsOfEvents.MatchingInfo });
                    eventsFilterTable.Rows.Add(new object[] { "Предупреждение", (int)MatchingKindsOfEvents.MatchingWarning });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное окончание операции сопоставления", (int)MatchingKindsOfEvents.MatchingSuccess });
                    eventsFilterTable.Rows.Add(new object[] { "Окончание операции сопоставления с ошибкой", (int)MatchingKindsOfEvents.MatchingFail });
                    eventsFilterTable.Rows.Add(new object[] { "Ошибка в процессе сопоставления", (int)MatchingKindsOfEvents.MatchingError });
                    eventsFilterTable.Rows.Add(new object[] { "Критическая ошибка в процессе сопоставления", (int)MatchingKindsOfEvents.MatchingCriticalError });

                    eventsFilterTable.Rows.Add(new object[] { "Начало обработки источника данных", (int)MatchingKindsOfEvents.OtherModuleStart });
                    eventsFilterTable.Rows.Add(new object[] { "Завершение обработки источника данных с ошибкой", (int)MatchingKindsOfEvents.OtherModuleFail });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное завершение обработки источника данных", (int)MatchingKindsOfEvents.OtherModuleFinish });

                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 2;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[4].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[5].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[6].Cells[0].Appearance.Image = 5;
                    pView.ucEvents.Rows[7].Cells[0].Appearance.Image = 8;
                    pView.ucEvents.Rows[8].Cells[0].Appearance.Image = 10;
                    pView.ucEvents.Rows[9].Cells[0].Appearance.Image = 9;
                    break;
                }
                    
                case ModulesTypes.MdProcessing: // Обработка многомерных хранилищ
                {
                    // Rows follow Enum.GetValues order, which is sorted by value. The image
                    // settings below depend on that order and on the enum having at least 8
                    // members.
                    FillTypeEvents(typeof(MDProcessingEventKind));

                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 2;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[4].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[5].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[6].Cells[0].Appearance.Image = 5;
                    // Row 7 gets index 1, the same as row 1.
                    pView.ucEvents.Rows[7].Cells[0].Appearance.Image = 1;

                    break;
                }
                    
                case ModulesTypes.SchemeUpdate: // Обновление схемы
                {
                    // The icon indices for these rows match those ProtocolView_InitializeRow draws
                    // for the same KindOfEvent values, for example 6 for log on, 7 for log off and
                    // 21 for a scheme update.
                    eventsFilterTable.Rows.Add(new object[] { "Пользователь подключился к схеме", (int)KindOfEvent.ekUserLogOn });
                    eventsFilterTable.Rows.Add(new object[] { "Пользователь отключился от схемы", (int)KindOfEvent.ekUserLogOff });
                    eventsFilterTable.Rows.Add(new object[] { "Изменение таблицы пользователей", (int)KindOfEvent.ekTableUsersChanged });
                    eventsFilterTable.Rows.Add(new object[] { "Изменение таблицы групп пользователей", (int)KindOfEvent.ekTableUsersGroupsChanged });
                    eventsFilterTable.Rows.Add(new object[] { "Изменение таблицы отделов", (int)KindOfEvent.ekTableDepartmentsChanged });                                 
                    eventsFilterTable.Rows.Add(new object[] { "Изменение таблицы организаций", (int)KindOfEvent.ekTableOrganizationsChanged });
                    eventsFilterTable.Rows.Add(new object[] { "Изменение таблицы типов задач", (int)KindOfEvent.ekTableTaskTypesChanged });
                    eventsFilterTable.Rows.Add(new object[] { "Изменение вхождения пользователя в группу", (int)KindOfEvent.ekTableOfUsersToGroupsNew });                                 
                    // The ekTrueDotNetError row at position 8 gets index 4, the index used for
                    // that code in row initialization.
                    eventsFilterTable.Rows.Add(new object[] { "Необработанная ошибка", (int)KindOfEvent.ekTrueDotNetError});
                    eventsFilterTable.Rows.Add(new object[] { "Обновление схемы", (int)KindOfEvent.ekSchemeUpdated });
                    eventsFilterTable.Rows.Add(new object[] { "Архивирование протоколов", (int)KindOfEvent.ekProtocolArchive});

                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 6;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 7;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 12;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 13;
                    pView.ucEvents.Rows[4].Cells[0].Appearance.Image = 15;
                    pView.ucEvents.Rows[5].Cells[0].Appearance.Image = 15;
                    pView.ucEvents.Rows[6].Cells[0].Appearance.Image = 15;
                    pView.ucEvents.Rows[7].Cells[0].Appearance.Image = 16;
                    pView.ucEvents.Rows[8].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[9].Cells[0].Appearance.Image = 21;
                    pView.ucEvents.Rows[10].Cells[0].Appearance.Image = 3;

                    break;
                }

                case ModulesTypes.SchemeIntegrityChecker: // Проверка целостности
                {
                    // The rows are listed information, error, critical error, warning, and the
                    // indices 1, 5, 5, 2 follow that order, matching the log grid's icons for
                    // these codes.
                    eventsFilterTable.Rows.Add(new object[] { "Информация", (int)IntegrityCheckerKindsOfEvents.Information });
                    eventsFilterTable.Rows.Add(new object[] { "Ошибка", (int)IntegrityCheckerKindsOfEvents.Error });
                    eventsFilterTable.Rows.Add(new object[] { "Критическая ошибка", (int)IntegrityCheckerKindsOfEvents.CriticalError });
                    eventsFilterTable.Rows.Add(new object[] { "Предупреждение", (int)IntegrityCheckerKindsOfEvents.Warning });

                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 5;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 5;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 2;

                    break;
                }
                    
                case ModulesTypes.Verification: // Сверка
                {
                    // Rows are listed start, success, fail, critical error, error, info, warning,
                    // so the indices 0, 3, 4, 5, 4, 1, 2 follow that order rather than rising;
                    // they match the icons drawn for the same codes.
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции сверки данных", (int)VerificationKindsOfEvents.VerificationStart });     
                    eventsFilterTable.Rows.Add(new object[] { "Успешное окончание операции сверки данных", (int)VerificationKindsOfEvents.VerificationSuccess });
                    eventsFilterTable.Rows.Add(new object[] { "Окончание операции сверки данных с ошибкой", (int)VerificationKindsOfEvents.VerificationFail });
                    eventsFilterTable.Rows.Add(new object[] { "Критическая ошибка в процессе сверки данных", (int)VerificationKindsOfEvents.VerificationCriticalError });
                    eventsFilterTable.Rows.Add(new object[] { "Ошибка в процессе сверки данных", (int)VerificationKindsOfEvents.VerificationError });
                    eventsFilterTable.Rows.Add(new object[] { "Информация в процессе", (int)VerificationKindsOfEvents.VerificationInfo });
                    eventsFilterTable.Rows.Add(new object[] { "Предупреждение", (int)VerificationKindsOfEvents.VerificationWarning });

                    eventsFilterTable.Rows.Add(new object[] { "Начало обработки источника данных", (int)VerificationKindsOfEvents.OtherModuleStart });
                    eventsFilterTable.Rows.Add(new object[] { "Завершение обработки источника данных с ошибкой", (int)VerificationKindsOfEvents.OtherModuleFail });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное завершение обработки источника данных", (int)VerificationKindsOfEvents.OtherModuleFinish });

                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 5;
                    pView.ucEvents.Rows[4].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[5].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[6].Cells[0].Appearance.Image = 2;
                    pView.ucEvents.Rows[7].Cells[0].Appearance.Image = 8;
                    pView.ucEvents.Rows[8].Cells[0].Appearance.Image = 10;
                    pView.ucEvents.Rows[9].Cells[0].Appearance.Image = 9;
                    break;
                }
                    
                case ModulesTypes.DataProcessing:
                {
                    // Same row order and index pattern as the verification list.
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции обработки данных", (int)DataProcessingKindsOfEvents.DataProcessingStart });     
                    eventsFilterTable.Rows.Add(new object[] { "Успешное окончание операции обработки данных", (int)DataProcessingKindsOfEvents.DataProcessingSuccess });
                    eventsFilterTable.Rows.Add(new object[] { "Окончание операции обработки данных с ошибкой", (int)DataProcessingKindsOfEvents.DataProcessingFail });
                    eventsFilterTable.Rows.Add(new object[] { "Критическая ошибка в процессе обработки данных", (int)DataProcessingKindsOfEvents.DataProcessingCriticalError });
                    eventsFilterTable.Rows.Add(new object[] { "Ошибка в процессе обработки данных", (int)DataProcessingKindsOfEvents.DataProcessingError });
                    eventsFilterTable.Rows.Add(new object[] { "Информация в процессе обработки данных", (int)DataProcessingKindsOfEvents.DataProcessingInfo });
                    eventsFilterTable.Rows.Add(new object[] { "Предупреждение", (int)DataProcessingKindsOfEvents.DataProcessingWarning });

                    eventsFilterTable.Rows.Add(new object[] { "Начало обработки источника данных", (int)DataProcessingKindsOfEvents.OtherModuleStart });
                    eventsFilterTable.Rows.Add(new object[] { "Завершение обработки источника данных с ошибкой", (int)DataProcessingKindsOfEvents.OtherModuleFail });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное завершение обработки источника данных", (int)DataProcessingKindsOfEvents.OtherModuleFinish });

                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 5;
                    pView.ucEvents.Rows[4].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[5].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[6].Cells[0].Appearance.Image = 2;
                    pView.ucEvents.Rows[7].Cells[0].Appearance.Image = 8;
                    pView.ucEvents.Rows[8].Cells[0].Appearance.Image = 10;
                    pView.ucEvents.Rows[9].Cells[0].Appearance.Image = 9;
                    break;
                }
                    
                case ModulesTypes.DataCleanUp:
                {
                    // Same row order and index pattern as the verification and data processing
                    // lists.
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции удаления данных", (int)DataCleanUpKindsOfEvents.DataCleanUpStart });     
                    eventsFilterTable.Rows.Add(new object[] { "Успешное окончание операции удаления данных", (int)DataCleanUpKindsOfEvents.DataCleanUpSuccess });
                    eventsFilterTable.Rows.Add(new object[] { "Окончание операции удаления данных с ошибкой", (int)DataCleanUpKindsOfEvents.DataCleanUpFail });
                    eventsFilterTable.Rows.Add(new object[] { "Критическая ошибка в процессе удаления данных", (int)DataCleanUpKindsOfEvents.DataCleanUpCriticalError });
                    eventsFilterTable.Rows.Add(new object[] { "Ошибка в процессе удаления данных", (int)DataCleanUpKindsOfEvents.DataCleanUpError });
                    eventsFilterTable.Rows.Add(new object[] { "Информация в процессе удаления данных", (int)DataCleanUpKindsOfEvents.DataCleanUpInfo });
                    eventsFilterTable.Rows.Add(new object[] { "Предупреждение", (int)DataCleanUpKindsOfEvents.DataCleanUpWarning });

                    eventsFilterTable.Rows.Add(new object[] { "Начало обработки источника данных", (int)DataCleanUpKindsOfEvents.OtherModuleStart });
                    eventsFilterTable.Rows.Add(new object[] { "Завершение обработки источника данных с ошибкой", (int)DataCleanUpKindsOfEvents.OtherModuleFail });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное завершение обработки источника данных", (int)DataCleanUpKindsOfEvents.OtherModuleFinish });

                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 5;
                    pView.ucEvents.Rows[4].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[5].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[6].Cells[0].Appearance.Image = 2;
                    pView.ucEvents.Rows[7].Cells[0].Appearance.Image = 8;
                    pView.ucEvents.Rows[8].Cells[0].Appearance.Image = 10;
                    pView.ucEvents.Rows[9].Cells[0].Appearance.Image = 9;
                    break;
                }
                    
                case ModulesTypes.DataSourceLoadPreview:
                {
                    // Thirteen rows in the same order and with the same indices as the DataImport
                    // list, with file and source rows at positions 7 to 12.
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции предпросмотра данных", (int)DataSourcePreviewProtocolKEvents.BeginPreviewData });     
                    eventsFilterTable.Rows.Add(new object[] { "Информация в процессе", (int)DataSourcePreviewProtocolKEvents.InformationProcessing });
                    eventsFilterTable.Rows.Add(new object[] { "Предупреждение", (int)DataSourcePreviewProtocolKEvents.Warning });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное окончание операции предпросмотра данных", (int)DataSourcePreviewProtocolKEvents.EndPreviewData });
                    eventsFilterTable.Rows.Add(new object[] { "Окончание операции предпросмотра данных с ошибкой", (int)DataSourcePreviewProtocolKEvents.EndPreviewDataWithError });
                    eventsFilterTable.Rows.Add(new object[] { "Ошибка в процессе предпросмотра данных", (int)DataSourcePreviewProtocolKEvents.Error });
                    eventsFilterTable.Rows.Add(new object[] { "Критическая ошибка в процессе предпросмотра данных", (int)DataSourcePreviewProtocolKEvents.CriticalError });

                    eventsFilterTable.Rows.Add(new object[] { "Начало закачки файла", (int)DataSourcePreviewProtocolKEvents.SourcePumpFileStart });
                    eventsFilterTable.Rows.Add(new object[] { "Завершение закачки файла с ошибкой", (int)DataSourcePreviewProtocolKEvents.SourcePumpFileFail });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное завершение закачки файла", (int)DataSourcePreviewProtocolKEvents.SourcePumpFileFinish});

                    eventsFilterTable.Rows.Add(new object[] { "Начало обработки источника данных", (int)DataSourcePreviewProtocolKEvents.OtherModuleStart });
                    eventsFilterTable.Rows.Add(new object[] { "Завершение обработки источника данных с ошибкой", (int)DataSourcePreviewProtocolKEvents.OtherModuleFail });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное завершение обработки источника данных", (int)DataSourcePreviewProtocolKEvents.OtherModuleFinish });

                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 2;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[4].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[5].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[6].Cells[0].Appearance.Image = 5;
                    pView.ucEvents.Rows[7].Cells[0].Appearance.Image = 8;
                    pView.ucEvents.Rows[8].Cells[0].Appearance.Image = 10;
                    pView.ucEvents.Rows[9].Cells[0].Appearance.Image = 9;
                    pView.ucEvents.Rows[10].Cells[0].Appearance.Image = 8;
                    pView.ucEvents.Rows[11].Cells[0].Appearance.Image = 10;
                    pView.ucEvents.Rows[12].Cells[0].Appearance.Image = 9;
                    break;
                }
                    
                case ModulesTypes.ClassifierLoader: // 10 Протокол классификаторов
                {
                    eventsFilterTable.Rows.Add(new object[] { "Информация в процессе", (int)ClassifierLoaderKindEvents.cleInform });
                    eventsFilterTable.Rows.Add(new object[] { "Предупреждение", (int)ClassifierLoaderKindEvents.cleWarning });
                    eventsFilterTable.Rows.Add(new object[] { "Ошибка", (int)ClassifierLoaderKindEvents.cleError });
                    eventsFilterTable.Rows.Add(new object[] { "Критическая ошибка", (int)ClassifierLoaderKindEvents.cleFatalError });
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции установки иерархии", (int)ClassifierLoaderKindEvents.cleBeginSetHier });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное окончание операции установки иерархии", (int)ClassifierLoaderKindEvents.cleEndSetHierSuccess });
                    eventsFilterTable.Rows.Add(new object[] { "Окончание операции установки иерархии с ошибкой", (int)ClassifierLoaderKindEvents.cleEndSetHierError });
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции очистки данных", (int)ClassifierLoaderKindEvents.cleBeginClearData });
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции импорта", (int)ClassifierLoaderKindEvents.cleBeginImport });
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции Формирования сопоставимого классификатора", (int)ClassifierLoaderKindEvents.cleMakeMatching });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное окончание операции", (int)ClassifierLoaderKindEvents.cleSuccess });
                    // The last four rows carry literal codes rather than enum values; their icons
                    // 17 to 20 follow the row order copied, opened, closed, deleted, the same
                    // indices row initialization uses for the variant events.
                    eventsFilterTable.Rows.Add(new object[] { "Вариант скопирован", 100401 });
                    eventsFilterTable.Rows.Add(new object[] { "Вариант открыт для изменений", 100403 });
                    eventsFilterTable.Rows.Add(new object[] { "Вариант закрыт от изменений", 100402 });
                    eventsFilterTable.Rows.Add(new object[] { "Вариант удален", 100404 });

                    // cleError at row 2 and cleEndSetHierError at row 6 both get 4, as in row
                    // initialization, while cleFatalError at row 3 gets 5.
                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 2;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 5;
                    pView.ucEvents.Rows[4].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[5].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[6].Cells[0].Appearance.Image = 4;
                    pView.ucEvents.Rows[7].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[8].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[9].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[10].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[11].Cells[0].Appearance.Image = 17;
                    pView.ucEvents.Rows[12].Cells[0].Appearance.Image = 18;
                    pView.ucEvents.Rows[13].Cells[0].Appearance.Image = 19;
                    pView.ucEvents.Rows[14].Cells[0].Appearance.Image = 20;
                    break;
                }

                case ModulesTypes.SchemeOlapUpdate: // 12 Протокол Обновлениe Структуры Олап базы
                {
                    eventsFilterTable.Rows.Add(new object[] { "Начало операции обновления схемы", (int)KindOfEvent.schemeOlapUpdateStart });
                    eventsFilterTable.Rows.Add(new object[] { "Информация в процессе", (int)KindOfEvent.schemeOlapUpdateInfo });
                    eventsFilterTable.Rows.Add(new object[] { "Успешное окончание операции обновления схемы", (int)KindOfEvent.schemeOlapUpdateSuccessEnd });
                    eventsFilterTable.Rows.Add(new object[] { "Окончание операции обновления схемы с ошибкой", (int)KindOfEvent.schemeOlapUpdateFailEnd });

                    // Indices 0, 1, 3 and 4 match the icons drawn for the same four OLAP update
                    // codes.
                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 0;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 1;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 3;
                    pView.ucEvents.Rows[3].Cells[0].Appearance.Image = 4;
                    break;
                }
                case ModulesTypes.DataSource: // 13 Протокол источников данных
                {
                    eventsFilterTable.Rows.Add(new object[] { "Источник открыт для изменений", (Int32)ClassifierLoaderKindEvents.fcSourceChanged });
                    eventsFilterTable.Rows.Add(new object[] { "Источник закрыт от изменений", (Int32)ClassifierLoaderKindEvents.fcSourceUnchanged });
                    eventsFilterTable.Rows.Add(new object[] { "Источник удален", (Int32)ClassifierLoaderKindEvents.fcSourceDelete });

                    // Changed, unchanged and deleted get 18, 19 and 20, the same indices the log
                    // grid uses for these codes.
                    pView.ucEvents.Rows[0].Cells[0].Appearance.Image = 18;
                    pView.ucEvents.Rows[1].Cells[0].Appearance.Image = 19;
                    pView.ucEvents.Rows[2].Cells[0].Appearance.Image = 20;
                    break;
                }
                    
                // No image indices are set for this protocol. When such a row is chosen,
                // Appearance.Image falls back to its default, which Convert.ToInt32 reads as 0.
                case ModulesTypes.CubesMonitor: // 14 Монитор кубов
                {
                    // Codes 1101 to 1105 are the same literals that ProtocolView_InitializeRow
                    // shows as information messages.
                    eventsFilterTable.Rows.Add(new object[] { "Создание источника", 1101 });
                    eventsFilterTable.Rows.Add(new object[] { "Экспорт классификатора", 1102 });
                    eventsFilterTable.Rows.Add(new object[] { "Импорт классификатора", 1103 });
                    eventsFilterTable.Rows.Add(new object[] { "Требование на расчет измерения", 1104 });
                    eventsFilterTable.Rows.Add(new object[] { "Требование на расчет куба", 1105 });
                    eventsFilterTable.Rows.Add(new object[] { "Предупреждение", (int)CubesMonitorKindsOfEvents.Warning});
                    eventsFilterTable.Rows.Add(new object[] { "Ошибка", (int)CubesMonitorKindsOfEvents.Error });
                    eventsFilterTable.Rows.Add(new object[] { "Начало работы функции перевода базы на новый год", (int)CubesMonitorKindsOfEvents.BeginSwitchYear });
                    eventsFilterTable.Rows.Add(new object[] { "Окончание работы функции перевода базы на новый год", (int)CubesMonitorKindsOfEvents.FinishSwitchYear });

                    break;
                }

                case ModulesTypes.ClassifierDeleting: // 15
                {
                    // This list holds message events from AuditKindsOfEvents and sets no image
                    // indices.
                    eventsFilterTable.Rows.Add(new object[] { "Создание нового сообщения от администратора", (int)AuditKindsOfEvents.NewMessageEvent });
                    eventsFilterTable.Rows.Add(new object[] { "Удаление сообщения", (int)AuditKindsOfEvents.DelMessageEvent });
                    eventsFilterTable.Rows.Add(new object[] { "Очистка неактуальных сообщений", (int)AuditKindsOfEvents.CleaningMessages });
                    eventsFilterTable.Rows.Add(new object[] { "Создание сообщения от интерфейса расчета кубов", (int)AuditKindsOfEvents.NewCubesMessageEvent });
                    eventsFilterTable.Rows.Add(new object[] { "Создание сообщения (прочее)", (int)AuditKindsOfEvents.UndefinedMessageEvent });
                    break;
                }
                
                // Audit has no event list. Turning on the event type filter for it would find no
                // row 0.
                case ModulesTypes.Audit: // 11 Аудит
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Формирует список типов событий для протокола.
        /// Если для события объявлен атрибут DescriptionAttribute, то используется его 
        /// Description, иначе - имя события.
        /// </summary>
        /// <param name="type">Перечисление с типами событий.</param>
        private void FillTypeEvents(Type type)
        {  
            // Формируем список типов событий для протокола
            foreach (var item in Enum.GetValues(type))
            {
                // The Description attribute is used when present, otherwise the enum member name.
                string enumName = Enum.GetName(type, item);
                // Enum.GetName returns one name per value, so if two members share a value both
                // rows get that one name and the description of its field.
                FieldInfo fieldInfo = type.GetField(enumName);
                var descriptionAttribute =
                    (DescriptionAttribute)Attribute.GetCustomAttribute(fieldInfo, typeof(DescriptionAttribute));
                if (descriptionAttribute != null)
                    eventsFilterTable.Rows.Add(new object[] { descriptionAttribute.Description, (int)item });
                else
                    eventsFilterTable.Rows.Add(new object[] { enumName, (int)item });
            }
        }

        /// <summary>
        /// Возвращает значение (целое число) типа события
        /// </summary>
        /// <returns>Тип события</returns>
        private int GetEventType()
        {
            // Cells[1] is EventCode. Returns -1 when nothing is selected, and the condition then
            // skips the event filter.
            return pView.ucEvents.ActiveRow != null ? Convert.ToInt32(pView.ucEvents.ActiveRow.Cells[1].Value) : -1;
        }

        /// <summary>
        /// Only activation is handled; deactivation leaves the workplace caption as it is.
        /// </summary>
        public override void Activate(bool Activated)
        {
            if (Activated)
            {
                this.Workplace.ViewObjectCaption = LogCaption;
            }
        }

        public override void ReloadData()
        {
        }

        /// <summary>
        /// Both grids share this handler. Outside inplace mode it reloads and then records the
        /// applied filter. Inplace, it repeats the last attached query.
        /// </summary>
        bool ugex1_OnRefreshData(object sender)
        {
            if (!InInplaceMode)
            {
                // The condition is rebuilt from the controls just before loading.
                ChangeDateTimeFilterCondition();
                ShowProtocolData();
                // The state is recorded after loading, so the refresh highlight is cleared
                // relative to what was just shown.
                SetCurrentFilterState();
            }
            else
            {
                // AttachModuleType picks the attached refresh: AttachAudit sets it to Audit,
                // AttachViewObject to the attached protocol type.
                if (AttachModuleType == ModulesTypes.Audit)
                {
                    this.RefreshAttachAuditData();
                }
                else
                {
                    RefreshAttachData();
                }
            }
            // The handler returns true on every path.
            return true;
        }

        bool ugex1_OnSaveToXML(object sender)
        {
            // Unless the refresh button's back color name is "0", the data is reloaded first, so
            // the saved file matches the current filter.
            if (string.Compare(pView.ugex1.utmMain.Tools["Refresh"].SharedProps.AppearancesSmall.Appearance.BackColor.Name,
                "0") != 0)
            ugex1_OnRefreshData(sender);
            DataTable dtDataTable = new DataTable();
            if (InInplaceMode)
            {
                // A copy is saved because a DataTable can belong to only one DataSet. The live
                // table stays bound to the grid.
                dtDataTable = AttachLogDataTable.Copy();
            }
            else
            {
                dtDataTable = LogDataTable.Copy();
            };

            // An empty table writes no file and shows a warning instead.
            if (dtDataTable.Rows.Count != 0)
            {
                //Сохранение в XML
                var dsProtocolData = new DataSet(currentProtocol.ToString());
                // The DataSet is named after currentProtocol, which AttachViewObject also sets in
                // inplace mode.
                dsProtocolData.Tables.Add(dtDataTable);
                
                // The file name is the one prepared by GetSaveLoadFileName or by
                // RefreshAttachData.
                ExportImportHelper.SaveToXML(dsProtocolData, pView.ugex1.SaveLoadFileName);
            }
            else
            {
                // MessageBox is modal, so the handler waits until the warning is closed before
                // returning.
                MessageBox.Show("Нет данных для записи.", "Предупреждение", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
            return true;
        }

        /// <summary>
        /// Нормализует даты (что бы была в начале - дата меньшая)
        /// и вычисляет результатирующую DateFilterCondition условий выборки (по дате) из лога
        /// </summary>
        /// <remarks>Добавление еще одного дня объясняется тем, что количество секунд в конце
        /// последнего дня все равно болше времени, даже если сообщение будет сразу после 12 часов ночи,
        /// а условие будет верно, так как будет сравнение с 12-00:00:004, или типа того</remarks>
        private void ChangeDateTimeFilterCondition()
        {
            // фильтры обоих типов (по дате и вариантам структуры)
            if (pView.udteBeginPeriod.DateTime > pView.udteEndPeriod.DateTime)
            {
                // For example, a begin of the 20th and an end of the 10th of the same month leave
                // the editors at the 10th and the 20th before any condition is built.
                DateTime tmp = pView.udteBeginPeriod.DateTime;
                pView.udteBeginPeriod.Value = pView.udteEndPeriod.Value;
                pView.udteEndPeriod.Value = tmp;
            }

            // Both outputs are cleared first; with neither box checked the result is an empty
            // condition and null parameters.
            DateFilterCondition = string.Empty;
            int eventType = 0;
            DateTimeFilterParams = null;
            
            // если условие включено - то формируем его
            if (pView.cbUsePeriod.Checked)
            {
                DateTime sEndDate = pView.udteEndPeriod.DateTime.AddDays(1);
                // BETWEEN is inclusive at both ends. With the +1 day bound, an event at exactly
                // midnight of the following day is also included.
                DateFilterCondition = "(dpp.EventDateTime between ? and ?)";
                DateTimeFilterParams = new IDbDataParameter[2];
                // The begin date binds to the first placeholder and the shifted end to the second.
                DateTimeFilterParams[0] = new OleDbParameter("p0", pView.udteBeginPeriod.DateTime);
                DateTimeFilterParams[1] = new OleDbParameter("p1", sEndDate);
            }
            
            // если условие включено - то формируем его
            if (pView.cbUseEventType.Checked)
            {
                // GetEventType reads the active row, which cbUseEventType_CheckedChanged or a pick
                // from the list sets.
                eventType = GetEventType();
                // A negative code means no event is selected, and the event filter is left out.
                if (eventType >= 0)
                {
                    // For example, with the period on and event code 3 selected, the condition
                    // becomes "(dpp.EventDateTime between ? and ?) and dpp.KindsOfEvents = 3" with
                    // two parameters; with the period off it is "dpp.KindsOfEvents = 3" with none.
                    if (pView.cbUsePeriod.Checked)
                    {
                        // The event code is an int formatted into the text, not a parameter. With
                        // the period on, it is ANDed after the dates.
                        DateFilterCondition += string.Format(" and dpp.KindsOfEvents = {0}", eventType);
                    }
                    else
                    {
                        // With the period off, the condition is the event filter alone, and
                        // DateTimeFilterParams stays null.
                        DateFilterCondition = string.Format("dpp.KindsOfEvents = {0}", eventType);
                    }
                }
            }
        }

        #region Configure grid logs

        /// <summary>
        /// Runs for each log row. The pic cell becomes an event icon with caption and tooltip from
        /// KindsOfEvents, some message kinds color the whole row, and for two protocols one more
        /// coded column gets an icon. Since C# rejects duplicate case labels, all event codes in
        /// this switch differ across the protocol enums, and a code that matches no case leaves the
        /// cell as loaded.
        /// </summary>
        private void ProtocolView_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Колонка "Вид события" для грида лога
            UltraGridCell cell = e.Row.Cells[DisplayLogKindColumnName];
            // The "pic" column shows the event icon as a background image. Its value is replaced
            // with the caption, so the text also serves as the tooltip.
            cell.Column.AutoSizeMode = ColumnAutoSizeMode.None;
            // The Image style is set, but the picture comes from the ImageBackground set in each
            // case, and the text comes from the assigned caption.
            cell.Style = ColumnStyle.Image;
            // str is used only by the variant cases, to share one caption between value and
            // tooltip.
            string str = string.Empty;
            // Рисует иконку для соответствующих ENUM-ов
            switch (Convert.ToInt32(e.Row.Cells["KindsOfEvents"].Value))
            {
                    #region ModulesTypes.DataImport
                case (int)PumpKindsOfEvents.PumpStart:
                    {
                        // Across protocols, most cases use index 0 for starts, 1 for information,
                        // 2 for warnings, 3 for successes, 4 for failures and errors, and 5 for
                        // critical errors.
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции закачки";
                        cell.ToolTipText = "Начало операции закачки";
                        break;
                    }
                case (int)PumpKindsOfEvents.PumpInfo:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация в процессе";
                        cell.ToolTipText = "Информация в процессе";
                        break;
                    }
                case (int)PumpKindsOfEvents.PumpWarning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                case (int)PumpKindsOfEvents.PumpSuccess:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции закачки";
                        cell.ToolTipText = "Успешное окончание операции закачки";
                        break;
                    }
                case (int)PumpKindsOfEvents.PumpFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Окончание операции закачки с ошибкой";
                        cell.ToolTipText = "Окончание операции закачки с ошибкой";
                        break;
                    }
                case (int)PumpKindsOfEvents.PumpError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Ошибка в процессе закачки";
                        cell.ToolTipText = "Ошибка в процессе закачки";
                        break;
                    }
                case (int)PumpKindsOfEvents.PumpCriticalError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Критическая ошибка в процессе закачки";
                        cell.ToolTipText = "Критическая ошибка в процессе закачки";
                        break;
                    }
                case (int)PumpKindsOfEvents.FileImportStart:
                    {
                        // File and source steps use 8 for start, 9 for success and 10 for failure.
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[8];
                        cell.Value = "Начало закачки файла";
                        cell.ToolTipText = "Начало закачки файла";
                        break;
                    }
                case (int)PumpKindsOfEvents.FileImportFinish:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[9];
                        cell.Value = "Успешное завершение закачки файла";
                        cell.ToolTipText = "Успешное завершение закачки файла";
                        break;
                    }
                case (int)PumpKindsOfEvents.FileImportFailed:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[10];
                        cell.Value = "Завершение закачки файла с ошибкой";
                        cell.ToolTipText = "Завершение закачки файла с ошибкой";
                        break;
                    }
                case (int)PumpKindsOfEvents.OtherModuleStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[8];
                        cell.Value = "Начало обработки источника данных";
                        cell.ToolTipText = "Начало обработки источника данных";
                        break;
                    }
                case (int)PumpKindsOfEvents.OtherModuleFinish:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[9];
                        cell.Value = "Успешное завершение обработки файла";
                        cell.ToolTipText = "Успешное завершение обработки файла";
                        break;
                    }
                case (int)PumpKindsOfEvents.OtherModuleFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[10];
                        cell.Value = "Завершение обработки источника данных с ошибкой";
                        cell.ToolTipText = "Завершение обработки источника данных с ошибкой";
                        break;
                    }
                    #endregion

                    #region ModulesTypes.Matching
                case (int)MatchingKindsOfEvents.MatchingStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции сопоставления";
                        cell.ToolTipText = "Начало операции сопоставления";
                        break;
                    }
                case (int)MatchingKindsOfEvents.MatchingInfo:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация в процессе";
                        cell.ToolTipText = "Информация в процессе";
                        break;
                    }
                case (int)MatchingKindsOfEvents.MatchingWarning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                case (int)MatchingKindsOfEvents.MatchingSuccess:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции сопоставления";
                        cell.ToolTipText = "Успешное окончание операции сопоставления";
                        break;
                    }
                case (int)MatchingKindsOfEvents.MatchingFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Окончание операции сопоставления с ошибкой";
                        cell.ToolTipText = "Окончание операции сопоставления с ошибкой";
                        break;
                    }
                case (int)MatchingKindsOfEvents.MatchingError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Ошибка в процессе сопоставления";
                        cell.ToolTipText = "Ошибка в процессе сопоставления";
                        break;
                    }
                case (int)MatchingKindsOfEvents.MatchingCriticalError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Критическая ошибка в процессе сопоставления";
                        cell.ToolTipText = "Критическая ошибка в процессе сопоставления";
                        break;
                    }
                case (int)MatchingKindsOfEvents.OtherModuleStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[8];
                        cell.Value = "Начало обработки источника данных";
                        cell.ToolTipText = "Начало обработки источника данных";
                        break;
                    }
                case (int)MatchingKindsOfEvents.OtherModuleFinish:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[9];
                        cell.Value = "Успешное завершение обработки источника данных";
                        cell.ToolTipText = "Успешное завершение обработки источника данных";
                        break;
                    }
                case (int)MatchingKindsOfEvents.OtherModuleFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[10];
                        cell.Value = "Завершение обработки источника данных с ошибкой";
                        cell.ToolTipText = "Завершение обработки источника данных с ошибкой";
                        break;
                    }
                    #endregion
                    
                    #region ModulesTypes.MDProcessing
                case (int)MDProcessingEventKind.mdpeStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции обработки многомерных хранилищ";
                        cell.ToolTipText = "Начало операции обработки многомерных хранилищ";
                        break;
                    }
                case (int)MDProcessingEventKind.mdpeSuccess:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции обработки многомерных хранилищ";
                        cell.ToolTipText = "Успешное окончание операции обработки многомерных хранилищ";
                        break;
                    }
                case (int)MDProcessingEventKind.mdpeFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Окончание операции обработки многомерных хранилищ с ошибкой";
                        cell.ToolTipText = "Окончание операции обработки многомерных хранилищ с ошибкой";
                        break;
                    }
                case (int)MDProcessingEventKind.mdpeCriticalError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Критическая ошибка в процессе обработки многомерных хранилищ";
                        cell.ToolTipText = "Критическая ошибка в процессе обработки многомерных хранилищ";
                        break;
                    }
                case (int)MDProcessingEventKind.mdpeError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Ошибка в процессе обработки многомерных хранилищ";
                        cell.ToolTipText = "Ошибка в процессе обработки многомерных хранилищ";
                        break;
                    }
                case (int)MDProcessingEventKind.mdpeInfo:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация в процессе обработки многомерных хранилищ";
                        cell.ToolTipText = "Информация в процессе обработки многомерных хранилищ";
                        break;
                    }
                case (int)MDProcessingEventKind.mdpeWarning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                case (int)MDProcessingEventKind.mdpeUpdateRequest:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Требование на расчет";
                        cell.ToolTipText = "Требование на расчет";
                        break;
                    }
                    #endregion

                    #region ModulesTypes.Verification
                case (int)VerificationKindsOfEvents.VerificationStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции проверки данных";
                        cell.ToolTipText = "Начало операции проверки данных";
                        break;
                    }
                case (int)VerificationKindsOfEvents.VerificationSuccess:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции проверки данных";
                        cell.ToolTipText = "Успешное окончание операции проверки данных";
                        break;
                    }
                case (int)VerificationKindsOfEvents.VerificationFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Окончание операции проверки данных с ошибкой";
                        cell.ToolTipText = "Окончание операции проверки данных с ошибкой";
                        break;
                    }
                case (int)VerificationKindsOfEvents.VerificationCriticalError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Критическая ошибка в процессе проверки данных";
                        cell.ToolTipText = "Критическая ошибка в процессе проверки данных";
                        break;
                    }
                case (int)VerificationKindsOfEvents.VerificationError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Ошибка в процессе проверки данныхщ";
                        cell.ToolTipText = "Ошибка в процессе проверки данныхщ";
                        break;
                    }
                case (int)VerificationKindsOfEvents.VerificationInfo:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация в процессе проверки данных";
                        cell.ToolTipText = "Информация в процессе проверки данных";
                        break;
                    }
                case (int)VerificationKindsOfEvents.VerificationWarning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                case (int)VerificationKindsOfEvents.OtherModuleStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[8];
                        cell.Value = "Начало обработки источника данных";
                        cell.ToolTipText = "Начало обработки источника данных";
                        break;
                    }
                case (int)VerificationKindsOfEvents.OtherModuleFinish:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[9];
                        cell.Value = "Успешное завершение обработки файла";
                        cell.ToolTipText = "Успешное завершение обработки файла";
                        break;
                    }
                case (int)VerificationKindsOfEvents.OtherModuleFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[10];
                        cell.Value = "Завершение обработки источника данных с ошибкой";
                        cell.ToolTipText = "Завершение обработки источника данных с ошибкой";
                        break;
                    }
                    #endregion

                    #region ModulesTypes.DataProcessing
                case (int)DataProcessingKindsOfEvents.DataProcessingStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции обработки данных";
                        cell.ToolTipText = "Начало операции обработки данных";
                        break;
                    }
                case (int)DataProcessingKindsOfEvents.DataProcessingSuccess:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции обработки данных";
                        cell.ToolTipText = "Успешное окончание операции обработки данных";
                        break;
                    }
                case (int)DataProcessingKindsOfEvents.DataProcessingFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Окончание операции обработки данных с ошибкой";
                        cell.ToolTipText = "Окончание операции обработки данных с ошибкой";
                        break;
                    }
                case (int)DataProcessingKindsOfEvents.DataProcessingCriticalError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Критическая ошибка в процессе обработки данных";
                        cell.ToolTipText = "Критическая ошибка в процессе обработки данных";
                        break;
                    }
                case (int)DataProcessingKindsOfEvents.DataProcessingError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Ошибка в процессе обработки данных";
                        cell.ToolTipText = "Ошибка в процессе обработки данных";
                        break;
                    }
                case (int)DataProcessingKindsOfEvents.DataProcessingInfo:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация в процессе обработки данных";
                        cell.ToolTipText = "Информация в процессе обработки данных";
                        break;
                    }
                case (int)DataProcessingKindsOfEvents.DataProcessingWarning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                case (int)DataProcessingKindsOfEvents.OtherModuleStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[8];
                        cell.Value = "Начало обработки источника данных";
                        cell.ToolTipText = "Начало обработки источника данных";
                        break;
                    }
                case (int)DataProcessingKindsOfEvents.OtherModuleFinish:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[9];
                        cell.Value = "Успешное завершение обработки файла";
                        cell.ToolTipText = "Успешное завершение обработки файла";
                        break;
                    }
                case (int)DataProcessingKindsOfEvents.OtherModuleFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[10];
                        cell.Value = "Завершение обработки источника данных с ошибкой";
                        cell.ToolTipText = "Завершение обработки источника данных с ошибкой";
                        break;
                    }
                    #endregion

                    #region ModulesTypes.DataCleanUp
                case (int)DataCleanUpKindsOfEvents.DataCleanUpStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции удаления данных";
                        cell.ToolTipText = "Начало операции удаления данных";
                        break;
                    }
                case (int)DataCleanUpKindsOfEvents.DataCleanUpSuccess:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции удаления данных";
                        cell.ToolTipText = "Успешное окончание операции удаления данных";
                        break;
                    }
                case (int)DataCleanUpKindsOfEvents.DataCleanUpFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Окончание операции удаления данных с ошибкой";
                        cell.ToolTipText = "Окончание операции удаления данных с ошибкой";
                        break;
                    }
                case (int)DataCleanUpKindsOfEvents.DataCleanUpCriticalError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Критическая ошибка в процессе удаления данных";
                        cell.ToolTipText = "Критическая ошибка в процессе удаления данных";
                        break;
                    }
                case (int)DataCleanUpKindsOfEvents.DataCleanUpError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Ошибка в процессе удаления данных";
                        cell.ToolTipText = "Ошибка в процессе удаления данных";
                        break;
                    }
                case (int)DataCleanUpKindsOfEvents.DataCleanUpInfo:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация в процессе удаления данных";
                        cell.ToolTipText = "Информация в процессе удаления данных";
                        break;
                    }
                case (int)DataCleanUpKindsOfEvents.DataCleanUpWarning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                case (int)DataCleanUpKindsOfEvents.OtherModuleStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[8];
                        cell.Value = "Начало обработки источника данных";
                        cell.ToolTipText = "Начало обработки источника данных";
                        break;
                    }
                case (int)DataCleanUpKindsOfEvents.OtherModuleFinish:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[9];
                        cell.Value = "Успешное завершение обработки файла";
                        cell.ToolTipText = "Успешное завершение обработки файла";
                        break;
                    }
                case (int)DataCleanUpKindsOfEvents.OtherModuleFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[10];
                        cell.Value = "Завершение обработки источника данных с ошибкой";
                        cell.ToolTipText = "Завершение обработки источника данных с ошибкой";
                        break;
                    }
                    #endregion
                    
                    #region ModulesTypes.DataSourceLoadPreview
                case (int)DataSourcePreviewProtocolKEvents.BeginPreviewData:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции предпросмотра данных";
                        cell.ToolTipText = "Начало операции предпросмотра данных";
                        break;
                    }
                case (int)DataSourcePreviewProtocolKEvents.InformationProcessing:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация в процессе";
                        cell.ToolTipText = "Информация в процессе";
                        break;
                    }
                case (int)DataSourcePreviewProtocolKEvents.Warning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                case (int)DataSourcePreviewProtocolKEvents.EndPreviewData:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции предпросмотра данных";
                        cell.ToolTipText = "Успешное окончание операции предпросмотра данных";
                        break;
                    }


                case (int)DataSourcePreviewProtocolKEvents.EndPreviewDataWithError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Окончание операции предпросмотра данных с ошибкой";
                        cell.ToolTipText = "Окончание операции предпросмотра данных с ошибкой";
                        break;
                    }


                case (int)DataSourcePreviewProtocolKEvents.Error:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Ошибка в процессе предпросмотра данных";
                        cell.ToolTipText = "Ошибка в процессе предпросмотра данных";
                        break;
                    }

                case (int)DataSourcePreviewProtocolKEvents.CriticalError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Критическая ошибка в процессе предпросмотра данных";
                        cell.ToolTipText = "Критическая ошибка в процессе предпросмотра данных";
                        break;
                    }
                case (int)DataSourcePreviewProtocolKEvents.SourcePumpFileStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[8];
                        cell.Value = "Начало обработки файла";
                        cell.ToolTipText = "Начало обработки файла";
                        break;
                    }
                case (int)DataSourcePreviewProtocolKEvents.SourcePumpFileFinish:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[9];
                        cell.Value = "Успешное завершение обработки файла";
                        cell.ToolTipText = "Успешное завершение обработки файла";
                        break;
                    }
                case (int)DataSourcePreviewProtocolKEvents.SourcePumpFileFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[10];
                        cell.Value = "Завершение обработки файла с ошибкой";
                        cell.ToolTipText = "Завершение обработки файла с ошибкой";
                        break;
                    }
                case (int)DataSourcePreviewProtocolKEvents.OtherModuleStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[8];
                        cell.Value = "Начало обработки источника данных";
                        cell.ToolTipText = "Начало обработки источника данных";
                        break;
                    }
                case (int)DataSourcePreviewProtocolKEvents.OtherModuleFinish:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[9];
                        cell.Value = "Успешное завершение обработки файла";
                        cell.ToolTipText = "Успешное завершение обработки файла";
                        break;
                    }
                case (int)DataSourcePreviewProtocolKEvents.OtherModuleFail:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[10];
                        cell.Value = "Завершение обработки источника данных с ошибкой";
                        cell.ToolTipText = "Завершение обработки источника данных с ошибкой";
                        break;
                    }
                    #endregion
                    #region ModulesTypes.ClassifierLoader
                case (int)ClassifierLoaderKindEvents.cleInform:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация в процессе";
                        cell.ToolTipText = "Информация в процессе";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleBeginClearData:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции очистки данных";
                        cell.ToolTipText = "Начало операции очистки данных";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleBeginImport:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции импорта";
                        cell.ToolTipText = "Начало операции импорта";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleBeginSetHier:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции установки иерархии";
                        cell.ToolTipText = "Начало операции установки иерархии";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleEndSetHierError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Окончание операции установки иерархии с ошибкой";
                        cell.ToolTipText = "Окончание операции установки иерархии с ошибкой";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleEndSetHierSuccess:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции установки иерархии";
                        cell.ToolTipText = "Успешное окончание операции установки иерархии";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Ошибка";
                        cell.ToolTipText = "Ошибка";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleFatalError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Критическая ошибка";
                        cell.ToolTipText = "Критическая ошибка";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleMakeMatching:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции формирования сопоставимого классификатора";
                        cell.ToolTipText = "Начало операции формирования сопоставимого классификатора";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleSuccess:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции";
                        cell.ToolTipText = "Успешное окончание операции";
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.cleWarning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                // Variant events use indices 17 to 20, the same ones AddModuleEvents assigns to
                // the variant rows of the classifier list.
                case (int)ClassifierLoaderKindEvents.fcVariantCopy:
                    {
                        str = "Вариант скопирован";
                        cell.Value = str;
                        cell.ToolTipText = str;
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[17];
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.fcVariantDelete:
                    {
                        str = "Вариант удален";
                        cell.Value = str;
                        cell.ToolTipText = str;
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[20];
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.fcVariantClose:
                    {
                        str = "Вариант закрыт от изменений";
                        cell.Value = str;
                        cell.ToolTipText = str;
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[19];
                        break;
                    }
                case (int)ClassifierLoaderKindEvents.fcVariantOpen:
                    {
                        str = "Вариант открыт для изменений";
                        cell.Value = str;
                        cell.ToolTipText = str;
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[18];
                        break;
                    }
                    #endregion
                    #region ModulesTypes.SchemeOlapUpdate
                case (int)KindOfEvent.schemeOlapUpdateStart:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало операции обновления схемы";
                        cell.ToolTipText = "Начало операции обновления схемы";                        
                        break;
                    }
                case (int)KindOfEvent.schemeOlapUpdateInfo:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация в процессе";
                        cell.ToolTipText = "Информация в процессе";
                        break;
                    }
                case (int)KindOfEvent.schemeOlapUpdateSuccessEnd:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Успешное окончание операции обновления схемы";
                        cell.ToolTipText = "Успешное окончание операции обновления схемы";
                        break;
                    }
                case (int)KindOfEvent.schemeOlapUpdateFailEnd:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Окончание операции обновления схемы с ошибкой";
                        cell.ToolTipText = "Окончание операции обновления схемы с ошибкой";
                        break;
                    }
                    #endregion
                    #region ModulesTypes.DataSource
                // Source events use 19 for unchanged, 18 for changed and 20 for deleted, as in the
                // data source list.
                case (Int32)ClassifierLoaderKindEvents.fcSourceUnchanged:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[19];
                        cell.Value = "Источник закрыт от изменений";
                        cell.ToolTipText = "Источник закрыт от изменений";
                        break;
                    }
                case (Int32)ClassifierLoaderKindEvents.fcSourceChanged:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[18];
                        cell.Value = "Источник открыт для изменений";
                        cell.ToolTipText = "Источник открыт для изменений";
                        break;
                    }
                case (Int32)ClassifierLoaderKindEvents.fcSourceDelete:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[20];
                        cell.Value = "Источник удален";
                        cell.ToolTipText = "Источник удален";
                        break;
                    }
                    #endregion
                    #region ModulesTypes.CubesMonitor
                
                case (int)CubesMonitorKindsOfEvents.Error:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Ошибка";
                        cell.ToolTipText = "Ошибка";                        
                        break;
                    }
                case (int)CubesMonitorKindsOfEvents.Warning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                case (int)CubesMonitorKindsOfEvents.BeginSwitchYear:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[0];
                        cell.Value = "Начало работы функции перевода базы на новый год";
                        cell.ToolTipText = "Начало работы функции перевода базы на новый год";
                        break;
                    }
                case (int)CubesMonitorKindsOfEvents.FinishSwitchYear:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Окончание работы функции перевода базы на новый год";
                        cell.ToolTipText = "Окончание работы функции перевода базы на новый год";
                        break;
                    }

                // These are the literal codes used in AddModuleEvents for the cubes monitor. All
                // of them show as a generic information message.
                case 1101:
                case 1102:
                case 1103:
                case 1104:
                case 1105:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информационное сообщение";
                        cell.ToolTipText = "Информационное сообщение";
                        break;
                    }
                
                #endregion
                #region ModulesTypes.SchemeUpdate
                case (int)KindOfEvent.ekUserLogOn:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[6];
                        cell.Value = "Пользователь подключился к схеме";
                        cell.ToolTipText = "Пользователь подключился к схеме";
                        break;
                    }
                case (int)KindOfEvent.ekUserLogOff:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[7];
                        cell.Value = "Пользователь отключился от схемы";
                        cell.ToolTipText = "Пользователь отключился от схемы";
                        break;
                    }
                case (int)KindOfEvent.ekTableUsersChanged:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[12];
                        cell.Value = "Изменение таблицы пользователей";
                        cell.ToolTipText = "Изменение таблицы пользователей";
                        break;
                    }
                case (int)KindOfEvent.ekTableUsersGroupsChanged:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[13];
                        cell.Value = "Изменение таблицы групп пользователей";
                        cell.ToolTipText = "Изменение таблицы групп пользователей";
                        break;
                    }
                case (int)KindOfEvent.ekTableDepartmentsChanged:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[15];
                        cell.Value = "Изменение таблицы отделов";
                        cell.ToolTipText = "Изменение таблицы отделов";
                        break;
                    }
                case (int)KindOfEvent.ekTableOrganizationsChanged:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[15];
                        cell.Value = "Изменение таблицы организаций";
                        cell.ToolTipText = "Изменение таблицы организаций";
                        break;
                    }
                case (int)KindOfEvent.ekTableTaskTypesChanged:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[15];
                        cell.Value = "Изменение таблицы типов задач";
                        cell.ToolTipText = "Изменение таблицы типов задач";
                        break;
                    }
                case (int)KindOfEvent.ekTableOfUsersToGroupsNew:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[16];
                        cell.Value = "Изменение вхождения пользователя в группу";
                        cell.ToolTipText = "Изменение вхождения пользователя в группу";
                        break;
                    }
                case (int)KindOfEvent.ekTrueDotNetError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[4];
                        cell.Value = "Необработанная ошибка";
                        cell.ToolTipText = "Необработанная ошибка";
                        break;
                    }
                case (int)KindOfEvent.ekSchemeUpdated:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[21];
                        cell.Value = "Обновление схемы";
                        cell.ToolTipText = "Обновление схемы";
                        break;
                    }
                case (int)KindOfEvent.ekProtocolArchive:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[3];
                        cell.Value = "Протоколы заархивированы";
                        cell.ToolTipText = "Протоколы заархивированы";
                        break;
                    }

                #endregion
                #region ModulesTypes.SchemeIntegrityChecker
                case (int)IntegrityCheckerKindsOfEvents.Error:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Ошибка";
                        cell.ToolTipText = "Ошибка";
                        break;
                    }
                case (int)IntegrityCheckerKindsOfEvents.CriticalError:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[5];
                        cell.Value = "Критическая ошибка";
                        cell.ToolTipText = "Критическая ошибка";
                        break;
                    }
                case (int)IntegrityCheckerKindsOfEvents.Warning:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[2];
                        cell.Value = "Предупреждение";
                        cell.ToolTipText = "Предупреждение";
                        break;
                    }
                case (int)IntegrityCheckerKindsOfEvents.Information:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информация";
                        cell.ToolTipText = "Информация";
                        break;
                    }
                    #endregion

                #region ModulesTypes.Audit
                // These two message kinds share the generic information caption and icon 1.
                case (int)AuditKindsOfEvents.DelMessageEvent:
                case (int)AuditKindsOfEvents.CleaningMessages:
                    {
                        cell.Appearance.ImageBackground = pView.ilColumns.Images[1];
                        cell.Value = "Информационное сообщение";
                        cell.ToolTipText = "Информационное сообщение";
                        break;
                    }

                // These message kinds are shown by row color only, with no icon or caption change.
                case (int)AuditKindsOfEvents.NewMessageEvent:
                    {
                        // The whole row gets a background color; the pic cell keeps its loaded
                        // value and no icon is set.
                        e.Row.Appearance.BackColor = ColorTranslator.FromHtml("#CCFFFF");
                        break;
                    }
                case (int)AuditKindsOfEvents.NewCubesMessageEvent:
                    {
                        e.Row.Appearance.BackColor = ColorTranslator.FromHtml("#FFFFCC");
                        break;
                    }
                case (int)AuditKindsOfEvents.UndefinedMessageEvent:
                    {
                        e.Row.Appearance.BackColor = ColorTranslator.FromHtml("#CCCCCC");
                        break;
                    }
                #endregion
            }

            // Cells are read through a helper row, so the cell lookups below use the row it
            // returns.
            UltraGridRow row = UltraGridHelper.GetRowCells(e.Row);
            UltraGridCell cell2 = null;
            // The type starts at -1, so a null OBJECTTYPE value matches no case and gets no icon.
            int? handbookType = -1;
            // Only the OLAP update protocol decorates ModificationType; codes 0, 1 and 2 use the
            // same three images in the same order as KINDOFOPERATION in the audit grid.
            if (currentProtocol == ModulesTypes.SchemeOlapUpdate)
            {
                cell2 = row.Cells["ModificationType"];
                // Convert.ToInt32 throws on DBNull, so rows of this protocol are expected to carry
                // a modification type.
                handbookType = Convert.ToInt32(cell2.Value);
                switch (handbookType)
                {
                    case 0:
                        cell2.Appearance.Image = this.pView.ugeAudit.il.Images[2];
                        cell2.ToolTipText = "Создание нового объекта";
                        break;
                    case 1:
                        cell2.Appearance.Image = this.pView.ugeAudit.il.Images[0];
                        cell2.ToolTipText = "Изменение структуры";
                        break;
                    case 2:
                        cell2.Appearance.Image = this.pView.ugeAudit.il.Images[1];
                        cell2.ToolTipText = "Удаление существующего объекта";
                        break;
                }
            }
            // Here codes 0 to 4 map straight to ilObjectType indices 0 to 4.
            if (currentProtocol == ModulesTypes.ClassifierLoader)
            {
                // картинка колонки "Тип объекта БД"
                cell2 = row.Cells["OBJECTTYPE"];
                // Null and DBNull are skipped so that Convert.ToInt32 is not called on them.
                if ((cell2.Value != DBNull.Value) && (cell2.Value != null))
                {
                    handbookType = Convert.ToInt32(cell2.Value);
                }
                switch (handbookType)
                {
                    case 0:
                        cell2.Appearance.Image = pView.ilObjectType.Images[0];
                        cell2.ToolTipText = "Тип объекта: 'Сопоставимый классификатор'";
                        break;
                    case 1:
                        cell2.Appearance.Image = pView.ilObjectType.Images[1];
                        cell2.ToolTipText = "Тип объекта: 'Классификатор данных'";
                        break;
                    case 2:
                        cell2.Appearance.Image = pView.ilObjectType.Images[2];
                        cell2.ToolTipText = "Тип объекта: 'Фиксированный классификатор'";
                        break;
                    case 3:
                        cell2.Appearance.Image = pView.ilObjectType.Images[3];
                        cell2.ToolTipText = "Тип объекта: 'Таблица фактов'";
                        break;
                    case 4:
                        cell2.Appearance.Image = pView.ilObjectType.Images[4];
                        cell2.ToolTipText = "Тип объекта: 'Системная таблица'";
                        break;
                }
            }
        }

        #endregion
        #region Показ информации в грид
        /// <summary>
        /// Отображает в грид все записи из таблицы логов
        /// </summary>
        /// <param name="ModuleNumber">Номер лога</param>
        /// <param name="Filter">Фильтры записей лога</param>
        /// <param name="FilterParams">Параметры записей лога</param>
        private void ShowLogForCurentModule(ModulesTypes ModuleNumber, string Filter, params IDbDataParameter[] FilterParams)
        {
            // A protocol object is obtained for each load and disposed in finally.
            IBaseProtocol protocolView = Workplace.ActiveScheme.GetProtocol(Assembly.GetExecutingAssembly().ManifestModule.Name);
            try
            {
                // получаем данные
                protocolView.GetProtocolData(ModuleNumber, ref LogDataTable, Filter, FilterParams);
                // The table is filled by reference, so the grid is bound to the same LogDataTable
                // instance.
                this.pView.ugex1.DataSource = LogDataTable;
                // The sort indicator is set on the bands created by the binding just above.
                SetSortDirection(pView.ugex1.ugData);

                // при изменениях, что бы данные не менялись
                this.pView.ugex1.IsReadOnly = true;

                // показываем грид
                this.pView.ugex1.IsReadOnly = true;
                UltraGrid _grd = pView.ugex1._ugData;
                pView.ugex1.StateRowEnable = true;
                // отображаем данные грида
                if (LogDataTable.Rows.Count == 0)
                {
                    // When there are no rows the operation indicator is stopped here.
                    // ShowProtocolData's finally stops it as well.
                    Workplace.OperationObj.StopOperation();
                }
            }
            finally
            {
                // уничтожаем модуль работы с логом
                if (protocolView != null)
                {
                    protocolView.Dispose();
                    protocolView = null;
                }
            }
        }
        #endregion

        #region Реализация интерфейса IInplaceProtocolView

        /// <summary>
        /// Добавляет в присоединенное представление лог
        /// </summary>
        /// <param name="mt">Тип модуля</param>
        /// <param name="ParentArea">Панель добавления</param>
        public void AttachViewObject(ModulesTypes mt, Control ParentArea, string Filter, params IDbDataParameter[] FilterParams)
        {
            // Passes an empty file name, so the suggested save name is ProtocolName followed by an
            // underscore; for DataImport that is "Протокол закачки данных_".
            AttachViewObject(mt, ParentArea, string.Empty, Filter, FilterParams);
        }

        /// <summary>
        /// Добавляет в присоединенное представление лог. 
        /// </summary>
        /// <param name="mt">Тип модуля</param>
        /// <param name="ParentArea">Панель для добавления</param>
        public void AttachViewObject(ModulesTypes mt, Control ParentArea, string protocolFileName, string Filter, params IDbDataParameter[] FilterParams)
        {
            // Inplace mode makes the ordinary refresh, load and save paths use the attached table
            // and filter.
            InInplaceMode = true;
            // Both fields are set: AttachModuleType drives the attached query and the refresh
            // routing, while currentProtocol drives the cached column layout, the extra row icons
            // of two protocols and the XML DataSet name.
            AttachModuleType = mt;
            currentProtocol = mt;
            // Protocol types not listed here keep the previous ProtocolName, which is empty at
            // first, for the file name.
            switch (mt)
            {
                case ModulesTypes.Matching:
                    ProtocolName = "Протокол сопоставления классификаторов";
                    break;
                case ModulesTypes.DataImport:
                    ProtocolName = "Протокол закачки данных";
                    break;
                case ModulesTypes.DataCleanUp:
                    ProtocolName = "Протокол удаления данных";
                    break;
                case ModulesTypes.MdProcessing:
                    ProtocolName = "Протокол Обработка многомерных хранилищ";
                    break;
                case ModulesTypes.DataProcessing:
                    ProtocolName = "Протокол обработки данных";
                    break;
                case ModulesTypes.Verification:
                    ProtocolName = "Протокол сверки данных";
                    break;
                case ModulesTypes.DataSourceLoadPreview:
                    ProtocolName = "Протокол предпросмотра данных";
                    break;
                case ModulesTypes.ClassifierLoader:
                    ProtocolName = "Протокол классификаторов";
                    break;
                case ModulesTypes.Audit:
                    ProtocolName = "Аудит";
                    break;
                case ModulesTypes.DataSource:
                    ProtocolName = "Протокол источников данных";
                    break;                    
            }
            // The log grid is moved into ParentArea and fills it; later refreshes keep it there.
            pView.ugex1.Parent = ParentArea;
            pView.ugex1.Dock = DockStyle.Fill;
            // The first load stores the filter and parameters. Later parameterless refreshes reuse
            // them.
            RefreshAttachData(protocolFileName, Filter, FilterParams);
        }

        /// <summary>
        /// Обновляет данные вновь созданного объекта
        /// </summary>
        public void RefreshAttachData()
        {
            // Called by the shared refresh handler in inplace mode when AttachModuleType is not
            // Audit.
            RefreshAttachData(string.Empty, string.Empty, null);
        }

        /// <summary>
        /// Обновляет данные вновь созданного объекта.
        /// </summary>
        public void RefreshAttachData(string protocolFileName, string Filter, params IDbDataParameter[] FilterParams)
        {
            // Both start as null so the finally block disposes only what was actually obtained.
            IBaseProtocol protocolView = null;
            IDatabase db = null;
            Workplace.OperationObj.Text = "Запрос данных";
            Workplace.OperationObj.StartOperation();
            try
            {
                // The protocol object is requested inside try, so a failure there still stops the
                // operation indicator.
                protocolView = Workplace.ActiveScheme.GetProtocol(Assembly.GetExecutingAssembly().ManifestModule.Name);
                // получаем данные
                db = Workplace.ActiveScheme.SchemeDWH.DB;
                // The attached table is cleared first, because GetProtocolData fills it by
                // reference.
                AttachLogDataTable.Clear();
                // An empty filter or null parameters keep the stored values. This is what makes
                // the parameterless overload repeat the last query.
                if (Filter != string.Empty)
                {
                    AttachFilter = Filter;
                }
                if (FilterParams != null)
                {
                    AttachFilterParams.Init(FilterParams);
                }
                // For example, AttachViewObject with a filter holding one "?" and one parameter
                // stores both; a later parameterless refresh passes the same filter and a rebuilt
                // one-element array.
                protocolView.GetProtocolData(AttachModuleType, ref AttachLogDataTable, AttachFilter, AttachFilterParams.ToParamsArray());
                pView.ugex1.DataSource = AttachLogDataTable;
                // Columns are adjusted only after binding, because CheckColumn looks them up in
                // the bound grid's layout.
                CustomizeColumns();
                // The ID sort indicator needs an ID column in every band, so attached tables must
                // carry one.
                SetSortDirection(pView.ugex1.ugData);
                // The file name is "ProtocolName_protocolFileName". A refresh without a name
                // leaves a trailing underscore.
                pView.ugex1.SaveLoadFileName = string.Format("{0}_{1}", ProtocolName, protocolFileName);
            }
            finally
            {
                // Both the protocol object and the database object are disposed, and the indicator
                // is stopped, even if loading throws.
                if (protocolView != null)
                {
                    protocolView.Dispose();
                }
                if (db != null)
                {
                    db.Dispose();
                }
                Workplace.OperationObj.StopOperation();
            }
        }

        #endregion
    }
}
