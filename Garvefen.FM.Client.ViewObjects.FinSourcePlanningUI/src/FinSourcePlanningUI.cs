/*
 * Base screen for one section's contracts in the current variant. The contracts grid is loaded
 * through an updater filtered by RefVariant, and each association of the contract entity becomes a
 * detail tab whose grid shows the rows referring to the active contract. Activating a contract row
 * or switching tabs sets ActiveDetailKey, activeDetailObject and activeDetailGrid together and
 * rereads that detail into dsDetail; saving, inserting and clearing then work on dsDetail.
 * CreateDetails must have built the tabs before any detail is shown. Most hooks here (HasFacts,
 * HideDetail, ValidateDataTable, the cell and row handlers) are empty or return neutral values, so
 * the section-specific behaviour comes from overrides.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.DataCls;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.Validations.Visualizations;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Договоры раздела модуля (кредиты, гарантии, ценные бумаги) текущего варианта: грид договоров,
    /// под ним закладки деталей (записи объектов, ссылающихся на договор) с правкой и сохранением,
    /// версии расчета деталей, тулбар "FinSourcePlanning" с операциями раздела.
    /// </summary>
    public class FinSourcePlanningUI : DataClsUI
    {
        /// <summary>Картинки кнопок и колонки контроля: 0 - расчет, 1 - контроль, 2 - прошел, 3 - не прошел, 8, 9 - перенос.</summary>
        internal ImageList il;
        /// <summary>
        /// activeDetailObject, activeDetailGrid and ActiveDetailKey are always set together, in
        /// CreateDetails and utcDetails_SelectedTabChanged, and describe the selected detail tab.
        /// </summary>
        protected IEntity activeDetailObject;
        protected UltraGridEx activeDetailGrid;
        /// <summary>
        /// dsDetail holds only the detail last read by RefreshDetail; saving and clearing act on
        /// it, so it always belongs to the active tab, whichever grid raised the event.
        /// </summary>
        protected DataSet dsDetail;
        /// <summary>Колонка детали (по ключу объекта), ссылающаяся на договор.</summary>
        protected Dictionary<string, string> DetailRefColumnNames = new Dictionary<string, string>();
        /// <summary>
        /// Detail entities keyed by ObjectKey, the same key used for the tabs and for
        /// DetailRefColumnNames; indexer lookups with an unknown key throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, IEntity> detailObjects = new Dictionary<string, IEntity>();

        public FinSourcePlanningUI(IFinSourceBaseService service, string key)
            : base(FindEntity(service), key)
        {
            // Version lists are reread by default; subclasses can switch this off through the
            // protected setter.
            IsRefreshDetailCalculationList = true;
            FormDate = DateTime.Today;
        }

        public FinSourcePlanningUI(IFinSourceBaseService service)
            : this(service, service.EntityKey)
        {
        }

        private static IEntity FindEntity(IFinSourceBaseService service)
        {
            // The method is static because it runs as an argument to the base constructor, before
            // the instance exists; the entity is found by the service's EntityKey in the active
            // scheme's root package.
            return FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.RootPackage.FindEntityByName(service.EntityKey);
        }

        public event SelectedTabChangingEventHandler DetailsSelectedTabChanging;
        public event SelectedTabChangedEventHandler DetailsSelectedTabChanged;
        public event GridInitializeLayout DetailGridInitializeLayout;

        /// <summary>Результаты последнего контроля договора.</summary>
        public MessagesVisualizator MessagesVisualizator { get; set; }

        /// <summary>Текущий вариант.</summary>
        public int RefVariant
        {
            get { return FinSourcePlanningNavigation.Instance.CurrentVariantID; }
        }

        public int CurrentDataSourceID
        {
            get { return FinSourcePlanningNavigation.Instance.CurrentSourceID; }
        }

        public int CurrentDataSourceYear
        {
            get { return FinSourcePlanningNavigation.BaseYear; }
        }

        public string PresentationKey { get; set; }

        /// <summary>Версия расчета, которую показывает деталь после расчета (название и дата формирования).</summary>
        public string FormComment { get; set; }

        public DateTime FormDate { get; set; }

        /// <summary>Перечитывать ли список версий детали при ее загрузке.</summary>
        protected bool IsRefreshDetailCalculationList { get; set; }

        public string ActiveDetailKey { get; set; }

        public UltraGridEx ActiveDetailGrid
        {
            get { return activeDetailGrid; }
        }

        public override void Initialize()
        {
            base.Initialize();
            il = new ImageList();
            il.Images.Add(Resources.ru.calculator);
            // Slots 1 to 9 are filled with blank 16x16 bitmaps so that indexes 8 and 9 exist
            // before they are replaced; the list ends up with 10 images, 0 to 9.
            for (int i = 1; i < 10; i++)
                il.Images.Add(new Bitmap(16, 16));
            il.Images[8] = Resources.ru.transfert;
            il.Images[9] = Resources.ru.transfert;
            UltraToolbar toolbar = vo.ugeCls.utmMain.Toolbars.AddToolbar("FinSourcePlanning");
            PopupMenuTool operations = new PopupMenuTool("OperationsList");
            operations.SharedProps.Caption = "Операции";
            vo.ugeCls.utmMain.Tools.Add(operations);
            toolbar.Tools.AddTool("OperationsList");
            AddTemplateReports(toolbar);
            // The validation column is added only when it is absent, so a repeated layout event
            // does not try to add the same key twice.
            vo.ugeCls.OnGridInitializeLayout += delegate(object sender, InitializeLayoutEventArgs e)
            {
                if (!e.Layout.Bands[0].Columns.Exists("clmnValidate"))
                    e.Layout.Bands[0].Columns.Add("clmnValidate").Header.Caption = string.Empty;
            };
            // This subscribes the ugeCls_OnInitializeRow declared in this class, which hides the
            // base member, so overrides of it are the ones called.
            vo.ugeCls.OnInitializeRow += ugeCls_OnInitializeRow;
            vo.utcDetails.SelectedTabChanging += delegate(object sender, SelectedTabChangingEventArgs e)
            {
                if (DetailsSelectedTabChanging != null)
                    DetailsSelectedTabChanging(sender, e);
            };
            vo.utcDetails.SelectedTabChanged += utcDetails_SelectedTabChanged;
            // Every row activation rereads the details, which means one detail query per
            // activation.
            vo.ugeCls.OnAfterRowActivate += delegate { ShowDetails(); };
            vo.ugeCls.OnClickCellButton += ugeCls_OnClickCellButton;
        }

        /// <summary>
        /// Меню "Отчеты" ("Templates") тулбара: по команде на каждый шаблон офисного отчета
        /// (Excel, Word) сервиса шаблонов; отчет строится по активному договору.
        /// </summary>
        private void AddTemplateReports(UltraToolbar toolbar)
        {
            PopupMenuTool templates = new PopupMenuTool("Templates");
            templates.SharedProps.Caption = "Отчеты";
            vo.ugeCls.utmMain.Tools.Add(templates);
            toolbar.Tools.AddTool("Templates");
            DataTable reports = Workplace.ActiveScheme.TemplatesService.Repository.GetTemplatesInfo(
                Garvefen.FM.ServerLibrary.TemplatesService.TemplateTypes.OfficeReport);
            // Templates without a document file are skipped; each remaining template becomes a
            // command that carries its ID, name and file name.
            foreach (DataRow report in reports.Select("DocumentFileName is not null"))
            {
                string fileName = Convert.ToString(report["DocumentFileName"]);
                ButtonTool tool = Garvefen.FM.Client.Workplace.Services.CommandService.AttachToolbarTool(
                    new Commands.CreateReportCommand(Convert.ToInt32(report["ID"]), Convert.ToString(report["Name"]), fileName),
                    toolbar, "Templates");
                // The icon is chosen by extension: anything starting with .doc, such as .doc or
                // .docx, in any letter case, gets the Word picture; every other extension,
                // including none, gets the Excel picture.
                tool.SharedProps.AppearancesSmall.Appearance.Image = Path.GetExtension(fileName).StartsWith(".doc", StringComparison.OrdinalIgnoreCase)
                    ? Resources.ru.wordDocument : Resources.ru.excelDocument;
            }
        }

        /// <summary>Кнопка в ячейке грида договоров.</summary>
        protected virtual void ugeCls_OnClickCellButton(object sender, CellEventArgs e)
        {
        }

        /// <summary>Состояние кнопки переноса договора по активной записи.</summary>
        protected virtual void SetTransfertContractButton()
        {
        }

        /// <summary>Закладка с гридом на каждую деталь договора (по ключу объекта детали).</summary>
        protected override void CreateDetails()
        {
            // One tab is created per association, and the tab key is the detail's ObjectKey, the
            // same key used in detailObjects and DetailRefColumnNames, so all three stay in step.
            foreach (IEntityAssociation association in ActiveDataObj.Associated.Values)
            {
                IEntity detail = association.RoleData;
                UltraGridEx grid = new UltraGridEx();
                grid.Name = "ugeDetail_" + detail.FullDBName;
                grid.Dock = DockStyle.Fill;
                UltraTab tab = new UltraTab();
                tab.Key = detail.ObjectKey;
                tab.Text = detail.FullCaption;
                tab.TabPage = new UltraTabPageControl();
                tab.TabPage.Controls.Add(grid);
                vo.utcDetails.Tabs.Add(tab);
                detailObjects[detail.ObjectKey] = detail;
                // RoleDataAttribute names the detail column that refers to the contract;
                // GetDetailUpdater uses it to filter rows and AfterDetailRowInsert uses it to fill
                // them.
                DetailRefColumnNames[detail.ObjectKey] = association.RoleDataAttribute.Name;
                AttachDetaiDataComponent(tab, association);
                // grid is declared inside the loop, so each handler captures its own tab's grid.
                grid.OnGridInitializeLayout += delegate(object sender, InitializeLayoutEventArgs e) { OnDetailGridInitializeLayout(grid.ugData, e); };
                grid.OnInitializeRow += InitializeDetailRow;
                grid.OnClickCellButton += ugeDetail_OnClickCellButton;
                grid.OnAfterRowInsert += AfterDetailRowInsert;
                grid.ugData.AfterCellUpdate += ugDetailData_AfterCellUpdate;
                // Every detail grid saves through SaveDetailData, which writes dsDetail, the data
                // of the active detail.
                grid.OnSaveChanges += delegate { return SaveDetailData(grid); };
                grid.OnRefreshData += delegate { RefreshDetail(); return true; };
                grid.OnClearCurrentTable += ugeDetail_OnClearCurrentTable;
                DetailGridSetup(grid);
            }
            // The tab control stays hidden when the contract entity has no associations.
            vo.utcDetails.Visible = detailObjects.Count > 0;
            vo.utcDetails.Height = 280;
            // The first tab becomes active without raising SelectedTabChanged, so the active
            // fields are set here directly; no detail data is read at this point.
            if (vo.utcDetails.Tabs.Count > 0)
            {
                ActiveDetailKey = vo.utcDetails.Tabs[0].Key;
                activeDetailObject = detailObjects[ActiveDetailKey];
                activeDetailGrid = GetDetailGridEx(ActiveDetailKey);
                AfterSetDetailVisible();
            }
        }

        /// <summary>Закладка детали готова (грид создан); наследники добавляют свои кнопки.</summary>
        protected virtual void AttachDetaiDataComponent(UltraTab tab, IEntityAssociation association)
        {
        }

        protected virtual void DetailGridSetup(UltraGridEx ugeDetail)
        {
        }

        public virtual void AfterSetDetailVisible()
        {
        }

        /// <summary>
        /// Закладки деталей активного договора: скрытые (HideDetail), пока у договора нет
        /// фактического привлечения, не показываются; активная деталь перечитывается.
        /// </summary>
        private void ShowDetails()
        {
            DataRow row = GetActiveDataRow();
            // A null row or a row still in the Added state leaves the tabs and detail data as they
            // were, so nothing is reread for an unsaved contract.
            if (row == null || row.RowState == DataRowState.Added)
                return;
            bool hasFacts = HasFacts();
            foreach (UltraTab tab in vo.utcDetails.Tabs)
                tab.Visible = hasFacts || !HideDetail(tab.Key);
            RefreshDetail();
            // RefOKV must not be null here, because Convert.ToInt32 throws on DBNull; SetTaskId
            // gives new contracts -1 for this reason.
            HideCurrencyColumns(Convert.ToInt32(row["RefOKV"]));
        }

        /// <summary>Есть ли у договора записи, после которых показываются все детали.</summary>
        internal virtual bool HasFacts()
        {
            return true;
        }

        /// <summary>Скрывается ли деталь у договора без фактических данных.</summary>
        internal virtual bool HideDetail(string detailKey)
        {
            return false;
        }

        /// <summary>Колонки сумм в валюте в активной детали (currency -1 - рубли).</summary>
        internal virtual void HideCurrencyColumns(int currency)
        {
        }

        protected virtual void utcDetails_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            // e.Tab is null when no tab remains selected; the active fields then keep pointing at
            // the previous detail.
            if (e.Tab == null)
                return;
            ActiveDetailKey = e.Tab.Key;
            activeDetailObject = detailObjects[e.Tab.Key];
            activeDetailGrid = GetDetailGridEx(e.Tab.Key);
            RefreshDetail();
            if (DetailsSelectedTabChanged != null)
                DetailsSelectedTabChanged(sender, e);
        }

        public UltraTab GetDetailTab(string detailKey)
        {
            return vo.utcDetails.Tabs[detailKey];
        }

        public UltraGridEx GetDetailGridEx(string detailKey)
        {
            // This relies on the grid being the first control on the tab page, as CreateDetails
            // adds it.
            return (UltraGridEx)GetDetailTab(detailKey).TabPage.Controls[0];
        }

        /// <summary>Есть ли у детали версии расчета (колонки даты формирования и названия).</summary>
        public bool DetailHasVersions(string detailKey)
        {
            IEntity detail;
            // A null or unknown key yields false instead of throwing; versions exist only when the
            // detail has both the EstimtDate and CalcComment attributes.
            return detailKey != null && detailObjects.TryGetValue(detailKey, out detail) &&
                   detail.Attributes.ContainsKey("EstimtDate") && detail.Attributes.ContainsKey("CalcComment");
        }

        /// <summary>Перечитывает активную деталь активного договора.</summary>
        public void RefreshDetail()
        {
            if (ActiveDetailKey == null)
                return;
            DataRow master = GetActiveDataRow();
            if (IsRefreshDetailCalculationList && DetailHasVersions(ActiveDetailKey))
                RefreshDetailCalculationList(ActiveDetailKey);
            // A new DataSet is created on every read, so any unsaved edits of the previous detail
            // are dropped.
            dsDetail = new DataSet();
            // With no active contract, the detail is filtered by the master value -1.
            using (IDataUpdater updater = GetDetailUpdater(activeDetailObject, master == null ? -1 : master["ID"]))
                updater.Fill(ref dsDetail);
            activeDetailGrid.DataSource = dsDetail.Tables[0];
            activeDetailGrid.BurnChangesDataButtons(false);
        }

        /// <summary>Показывает и перечитывает деталь detailKey (после расчета).</summary>
        public virtual void RefreshDetail(string detailKey)
        {
            UltraTab tab = GetDetailTab(detailKey);
            tab.Visible = true;
            // Selecting the tab raises SelectedTabChanged, which rereads the detail; an already
            // selected tab raises no event, so the read is done directly here. Either way the
            // detail is read exactly once.
            if (vo.utcDetails.SelectedTab != tab)
                tab.Selected = true;
            else
                RefreshDetail();
        }

        protected virtual void RefreshDetailCalculationList(string detailKey)
        {
        }

        protected virtual IDataUpdater GetDetailUpdater(IEntity detailObject, object masterValue)
        {
            string column = DetailRefColumnNames[detailObject.ObjectKey];
            // The filter binds the value through the parameter instead of concatenating it: for a
            // reference column C and contract 15, the updater reads the rows where C = 15.
            return detailObject.GetDataUpdater(column + " = ?", null, new DbParameterDescriptor(column, masterValue));
        }

        /// <summary>Сохраняет изменения детали; неверные данные (ValidateDataTable) не сохраняются.</summary>
        protected virtual bool SaveDetailData(UltraGridEx gridEx)
        {
            // Having nothing to save counts as success.
            if (dsDetail == null || !dsDetail.HasChanges())
                return true;
            string error = string.Empty;
            // Validation runs over the whole table before anything is written; a single error
            // blocks the save and keeps the edits in dsDetail.
            if (!ValidateDataTable(dsDetail.Tables[0], ref error, null))
            {
                MessageBox.Show(Workplace.WindowHandle, error, "Ошибка сохранения", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            try
            {
                using (IDataUpdater updater = GetDetailUpdater(activeDetailObject, GetActiveDataRow()["ID"]))
                    updater.Update(ref dsDetail);
            }
            catch (Exception ex)
            {
                // On an update failure the message is shown and false is returned, and the changes
                // stay pending in dsDetail.
                MessageBox.Show(Workplace.WindowHandle, ex.Message, "Ошибка сохранения", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            gridEx.BurnChangesDataButtons(false);
            return true;
        }

        /// <summary>Проверка записей перед сохранением; errorString - текст ошибки.</summary>
        protected virtual bool ValidateDataTable(DataTable table, ref string errorString, GridColumnsStates states)
        {
            return true;
        }

        /// <summary>Договоры: запись с ошибками в таблице не сохраняется.</summary>
        public override bool SaveData(object sender, EventArgs e)
        {
            string error = string.Empty;
            // Only changed contract data is validated, and the base save runs only after
            // validation passes.
            if (dsObjData != null && dsObjData.HasChanges() && !ValidateDataTable(dsObjData.Tables[0], ref error, null))
            {
                MessageBox.Show(Workplace.WindowHandle, error, "Ошибка сохранения", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return base.SaveData(sender, e);
        }

        /// <summary>Новая запись детали: ID и ссылка на активный договор.</summary>
        protected virtual void AfterDetailRowInsert(object sender, UltraGridRow row)
        {
            // A new detail row gets its ID from GetGeneratorNextValue of the detail entity and the
            // active contract's ID in the reference column, so the row matches the filter that
            // reloads the detail. RefOKV is copied only when the detail has that column.
            row.Cells["ID"].Value = activeDetailObject.GetGeneratorNextValue;
            row.Cells[DetailRefColumnNames[ActiveDetailKey]].Value = GetActiveDataRow()["ID"];
            if (row.Cells.Exists("RefOKV"))
                row.Cells["RefOKV"].Value = GetActiveDataRow()["RefOKV"];
        }

        /// <summary>Очистка таблицы детали: удаляет записи активного договора.</summary>
        protected virtual void ugeDetail_OnClearCurrentTable(object sender)
        {
            // Select() returns only current rows. Delete removes Added rows at once but only marks
            // stored rows as Deleted, so the clear reaches the database only when the detail is
            // saved.
            foreach (DataRow row in dsDetail.Tables[0].Select())
                row.Delete();
        }

        protected virtual void OnDetailGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            if (DetailGridInitializeLayout != null)
                DetailGridInitializeLayout(sender, e);
        }

        protected virtual void InitializeDetailRow(object sender, InitializeRowEventArgs e)
        {
        }

        protected virtual void ugDetailData_AfterCellUpdate(object sender, CellEventArgs e)
        {
        }

        protected virtual void ugeDetail_OnClickCellButton(object sender, CellEventArgs e)
        {
        }

        /// <summary>
        /// The new modifier hides the base member and starts a new virtual chain; subclasses
        /// override this one, and it is the one Initialize subscribes.
        /// </summary>
        internal new virtual void ugeCls_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
        }

        /// <summary>Новая версия расчета активной детали.</summary>
        public virtual void AddNewPlanCalculation()
        {
        }

        /// <summary>Договоры показаны гридом через источник привязки над их представлением.</summary>
        protected override void LoadData(object sender, EventArgs e)
        {
            base.LoadData(sender, e);
            // The grid is bound through a BindingSource over the table's DefaultView, so that
            // view's sort and row filter apply to the grid.
            vo.ugeCls.ugData.DataSource = new BindingSource(dsObjData.Tables[0].DefaultView, null);
        }

        /// <summary>Договоры текущего варианта (к условию отбора вида договоров).</summary>
        protected override IDataUpdater GetActiveUpdater(int? parentID, out string filterStr)
        {
            // dataQuery is the kind-of-contract filter, and the variant condition is appended to
            // it; for example, a filter X becomes "X and RefVariant = ?", with the parameter bound
            // to the current variant ID. The combined string is also returned through filterStr.
            filterStr = dataQuery + " and RefVariant = ?";
            return ActiveDataObj.GetDataUpdater(filterStr, null, new DbParameterDescriptor("RefVariant", RefVariant));
        }

        /// <summary>Новый договор - в текущем варианте, в рублях, в статусе "действующий" (выпуск ЦБ - "не указан").</summary>
        public override void SetTaskId(ref UltraGridRow row)
        {
            base.SetTaskId(ref row);
            row.Cells["RefVariant"].Value = RefVariant;
            // RefOKV defaults to -1, which HideCurrencyColumns treats as roubles, so ShowDetails
            // can convert it. A RefSStatusPlan of 0 is the value shown as an active contract. Both
            // status columns are filled only when they exist and are empty.
            if (row.Cells["RefOKV"].Value == DBNull.Value)
                row.Cells["RefOKV"].Value = -1;
            if (row.Cells.Exists("RefSStatusPlan") && row.Cells["RefSStatusPlan"].Value == DBNull.Value)
                row.Cells["RefSStatusPlan"].Value = 0;
            if (row.Cells.Exists("RefStatusPlan") && row.Cells["RefStatusPlan"].Value == DBNull.Value)
                row.Cells["RefStatusPlan"].Value = -1;
        }

        /// <summary>Ключ представления договоров.</summary>
        public virtual string GetCurrentPresentation(IEntity clsObject)
        {
            PresentationKey = GetPresentationKey();
            return PresentationKey;
        }

        public string GetPresentationKey()
        {
            return ActiveDataObj.ObjectKey;
        }

        /// <summary>Картинка статуса договора в колонке контроля (статус - подсказкой).</summary>
        public void SetContractStatus(UltraGridRow row)
        {
            // Rows that are not data rows, grids without the status column and rows with no status
            // are skipped.
            if (!row.IsDataRow || !row.Cells.Exists("RefSStatusPlan") || row.Cells["RefSStatusPlan"].Value == DBNull.Value)
                return;
            // A status of 0 gives the active-contract tooltip; any other value gives the
            // planned-contract tooltip.
            row.Cells["RefSStatusPlan"].ToolTipText = Convert.ToInt32(row.Cells["RefSStatusPlan"].Value) == 0 ? "Действующий договор" : "Планируемый договор";
        }

        /// <summary>Ставка рефинансирования ЦБ на дату (последняя из журнала ставок ЦБ; 0, если их нет).</summary>
        public decimal GetCBPercent(DateTime date)
        {
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // Only the first value of the result is used, and ordering by InputDate descending
                // makes it the latest rate on or before the given date.
                object rate = db.ExecQuery("select PercentRate from d_S_JournalCB where InputDate <= ? order by InputDate desc",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("InputDate", date));
                // When there is no matching entry or the rate is null, the result is 0.
                return rate == null || rate == DBNull.Value ? 0 : Convert.ToDecimal(rate);
            }
        }

        /// <summary>
        /// Выбор курса валюты currency из справочника курсов: values - значения колонок columns
        /// выбранной записи.
        /// </summary>
        public bool GetExchangeRate(int currency, string[] columns, ref object[] values)
        {
            ModalClsManager manager = new ModalClsManager(Workplace);
            object id = null;
            DataTable selected = new DataTable();
            // The method returns false, leaving values unchanged, when the dialog is cancelled or
            // nothing is selected.
            if (!manager.ShowClsModal("570d06d9-fe94-4091-96f4-2556e4150df4", -1, -1, -1, ref id, ref selected) || selected.Rows.Count == 0)
                return false;
            // values must have at least columns.Length slots; only the first selected row is read.
            for (int i = 0; i < columns.Length; i++)
                values[i] = selected.Rows[0][columns[i]];
            return true;
        }

        /// <summary>Выбор статуса выпуска ценных бумаг: values[0] - ID выбранного статуса.</summary>
        public bool GetCapitalStatusPlan(ref object[] values)
        {
            object id = null;
            DataTable selected = new DataTable();
            // Here success depends on a returned id, not on the selected table.
            if (!new ModalClsManager(Workplace).ShowClsModal(CapitalObjectKeys.fx_S_StatusPlanCap, -1, -1, -1, ref id, ref selected) || id == null)
                return false;
            values[0] = id;
            return true;
        }

        /// <summary>Файл настроек (XML), вложенный в сборку под именем resName.</summary>
        public XmlDocument GetConfiguration(string resName)
        {
            XmlDocument document = new XmlDocument();
            // The resource is looked up in the assembly of the runtime type, so a subclass in
            // another assembly searches its own assembly. An unknown name gives a null stream, and
            // Load then fails.
            using (Stream stream = GetType().Assembly.GetManifestResourceStream(resName))
                document.Load(stream);
            return document;
        }
    }
}
