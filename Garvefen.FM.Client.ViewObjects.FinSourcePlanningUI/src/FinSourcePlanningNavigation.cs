/*
 * Builds the navigation pane for planning financing sources. A lazily created shared instance
 * fills an explorer bar of sections, a reference-book group and a report toolbar, then picks a
 * starting variant and hides the sections that the scheme's module checks deny. Checking a bar
 * item either brings an already opened view to the front or builds one through the key switch in
 * FinSourcePlanningUIFactory; sections that need a variant first force one to be chosen. Selecting
 * a variant loads its row into the labels, resolves a data source for the static BaseYear, and
 * raises VariantChanged and VariantChangedNew so that open views can rebuild. Workplace window and
 * close events keep the bar's checked item in step with the active view.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;

using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands;
using Garvefen.FM.Client.Workplace;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.Workplace.Services;

using Garvefen.FM.Common;

using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Garvefen.FM.Client.Reports;
using System.Data.OleDb;
using System.Data;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    public partial class FinSourcePlanningNavigation : BaseNavigationCtrl
    {
        /// <summary>
        /// Shared instance returned by Instance; the constructor overwrites it, so it refers to the
        /// most recently constructed control.
        /// </summary>
        private static FinSourcePlanningNavigation instance;
        /// <summary>
        /// Planning year read by CurrentVariantYear and by the data source lookup; it starts one
        /// past the current calendar year and is static, so every instance shares it.
        /// </summary>
        public static int BaseYear = DateTime.Today.Year + 1;

        internal static FinSourcePlanningNavigation Instance
        {
            // Creates a control on first access only when none has been constructed; that
            // constructor stores itself, so the assignment here writes the same reference.
            get { return instance ?? (instance = new FinSourcePlanningNavigation()); }
        }

        public override System.Drawing.Image TypeImage16
        {
            get
            {
                return Resources.ru.FinSources_16;
            }
        }
        public override System.Drawing.Image TypeImage24
        {
            get
            {
                return Resources.ru.FinSources_24;
            }
        }

        /// <summary>
        /// Registers this assembly's string and image resources, then records itself as the shared
        /// instance; the controls are created in Initialize, not here.
        /// </summary>
        public FinSourcePlanningNavigation()
        {
            ResourceService.RegisterStrings("Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources",
                typeof(FinSourcePlanningNavigation).Assembly);
            ResourceService.RegisterImages("Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources",
                typeof(FinSourcePlanningNavigation).Assembly);

            instance = this;
            // The caption is a resource reference, and its string table is registered just above.
            Caption = "${res:FinSourcePlanningUICaption}";
        }

        /// <summary>
        /// Changes the shared planning year; the next SetCurrentVariant looks up or creates the
        /// data source for this year.
        /// </summary>
        public static void SetCurrentYear(int year)
        {
            BaseYear = year;
        }

        public override void Initialize()
        {
            // The controls exist only after this call, and the handlers below attach to the bar it
            // creates.
            this.InitializeComponent();
            ultraExplorerBar.ItemCheckStateChanged += new ItemCheckStateChangedEventHandler(ultraExplorerBar_ItemCheckStateChanged);
            ultraExplorerBar.ItemCheckStateChanging += new ItemCheckStateChangingEventHandler(ultraExplorerBar_ItemCheckStateChanging);
            Workplace.ViewClosed += new ViewContentEventHandler(Workplace_ViewClosed);
            Workplace.ActiveWorkplaceWindowChanged += new System.EventHandler(Workplace_ActiveWorkplaceWindowChanged);
            base.Initialize();

            // Each call adds an item to the reference group only when the scheme has the entity;
            // with no caption, the entity's full caption is used.
            AddSchemeObject2ExplorerBarItem("94a75cd5-351c-41dc-8962-a9ffc80c4419");
            AddSchemeObject2ExplorerBarItem("961f6510-026c-4211-bc30-232b76b3eccd", "Журнал ставок ЦБ");
            AddSchemeObject2ExplorerBarItem("570d06d9-fe94-4091-96f4-2556e4150df4", "Курсы валют");
            AddSchemeObject2ExplorerBarItem("4330f3c7-c1eb-4316-8382-200e6d89bcdf", "Константы для ИФ");
            AddSchemeObject2ExplorerBarItem("af567976-ce37-4b34-9300-ddf4c0ba1462");
            AddSchemeObject2ExplorerBarItem("582a5ecb-52ba-43d2-b7e1-4130b7b41597");
            AddSchemeObject2ExplorerBarItem("b18eda9d-cc97-4e68-8724-9a343cc2298c", "Виды заимствований");
            AddSchemeObject2ExplorerBarItem("fb83c43e-4db7-48a7-933b-5454aca9e7d3", "Вид ссуды");
            AddSchemeObject2ExplorerBarItem("61e45c14-66d9-4c1c-be62-31f55d2596a1", "Объекты недвижимого имущества");
            AddSchemeObject2ExplorerBarItem("5db49310-e35b-4f15-8654-64cbbfb63d3a", "Перечень праздников");
            AddSchemeObject2ExplorerBarItem("97bf26f1-52e0-4807-8d5f-cc1a6350e294", "Должности");

            // Вначале загружаем остальные объекты, потом ложим туда свою иконку.
            il.Images.Add(Resources.ru.excelDocument);
            il.Images.Add(Resources.ru.excelTemplate);
            il.Images.Add(Resources.ru.wordDocument);
            il.Images.Add(Resources.ru.wordlTemplate);
            il.Images.Add(Resources.ru.transfert);

            // Binds the variant selection command to the button at the top of the variant panel
            // docked at the bottom of the pane.
            CommandService.AttachCommandToControl(new SelectVariantCommand(), btnSelectVariant);

            // This is the only toolbar the designer creates, holding the report popup; the two
            // command tools are appended to it.
            UltraToolbar toolbar = ultraToolbarsManager.Toolbars[0];
            CommandService.AttachToolbarTool(new CalculateBorrowingValumeCommand(), toolbar);
            ButtonTool transfertTool = CommandService.AttachToolbarTool(new BudgetTransfertCommand(), toolbar);
            // Index 5 is the last image added above only when the list held exactly one image
            // before the five adds.
            transfertTool.SharedProps.AppearancesSmall.Appearance.Image = il.Images[5];

            // The report menu gets the shared image list, toolbar and manager, plus the scheme,
            // window handle and operation object, before IFMainReportMenuList builds its entries.
            IFReportMenu menu = new IFReportMenu( new ReportMenuParams
                {
                    il = il,
                    tb = toolbar,
                    tbManager = ultraToolbarsManager,
                });
            menu.scheme = Workplace.ActiveScheme; 
            menu.window = Workplace.WindowHandle;
            menu.operationObj = Workplace.OperationObj;
            menu.IFMainReportMenuList();


            // Runs after the toolbar commands are attached, because SetCurrentVariant looks up a
            // toolbar tool by key.
            SetDefaultVariant();
            // Runs after the reference items are added, so the reference group's visibility covers
            // them.
            SetFinSourcesPermissions();
        }

        /// <summary>
        /// Selects the first row whose CurrentVariant flag is true; for example, with rows 3 and 7
        /// where only 7 is flagged, variant 7 is chosen.
        /// </summary>
        private void SetDefaultVariant()
        {
            IEntity variant = Workplace.ActiveScheme.RootPackage.FindEntityByName("94a75cd5-351c-41dc-8962-a9ffc80c4419");
            using (IDataUpdater updater = variant.GetDataUpdater())
            {
                var dst = new DataSet();
                updater.Fill(ref dst);
                foreach (DataRow row in dst.Tables[0].Rows)
                {
                    if (Convert.ToBoolean(row["CurrentVariant"]))
                    {
                        // Goes through Instance, which refers to the most recently constructed
                        // control.
                        Instance.SetCurrentVariant(Convert.ToInt32(row["ID"]));
                        break;
                    }
                }
                // The ID is still -1 here only when no row was flagged, because SetCurrentVariant
                // stores whatever ID it receives; variant 0 is then selected.
                if (CurrentVariantID == -1)
                    Instance.SetCurrentVariant(0);
            }
        }

        /// <summary>
        /// Overload with no caption, so the entity's own full caption is shown.
        /// </summary>
        private void AddSchemeObject2ExplorerBarItem(string key)
        {
            AddSchemeObject2ExplorerBarItem(key, String.Empty);
        }

        /// <summary>
        /// Adds "_if" when the key lacks it, so keys follow the designer's item keys; the entity is
        /// looked up by the text before the first underscore. For example, key "abc" becomes
        /// "abc_if" and is looked up as "abc". An unknown entity adds nothing.
        /// </summary>
        private void AddSchemeObject2ExplorerBarItem(string key, string caption)
        {
            if (!key.Contains("_if"))
            {
                key = key + "_if";
            }
            IEntity entity = Workplace.ActiveScheme.RootPackage.FindEntityByName(key.Split('_')[0]);
            if (entity != null)
            {
                UltraExplorerBarItem item = new UltraExplorerBarItem();
                item.Key = key;
                item.Settings.AppearancesSmall.Appearance = new Infragistics.Win.Appearance();
                item.Text = (string.IsNullOrEmpty(caption)) ? entity.FullCaption : caption;
                // Group 7 is the last group in the designer and starts collapsed;
                // SetFinSourcesPermissions later sets its visibility from the reference-books
                // check.
                ultraExplorerBar.Groups[7].Items.Add(item);
            }
        }


        /// <summary>
        /// ID выбранного варианта ИФ
        /// </summary>
        public int CurrentVariantID
        {
            // Stays -1 until a variant is selected; ItemCheckStateChanging and
            // GetDataSourceIDByVariantID treat -1 as no variant.
            get { return currentVariantID; }
        }

        /// <summary>
        /// Название выбранного варианта ИФ
        /// </summary>
        public string CurrentVariantCaption
        {
            get { return currentVariantCaption; }
        }

        /// <summary>
        /// Текущий год планируемого периода
        /// </summary>
        public int CurrentVariantYear
        {
            // Returns the shared BaseYear, not the CurrentYear column shown in lblVariantYears.
            get { return BaseYear; }
        }

        /// <summary>
        ///  ID источника данных, определенный по ID варианта из текущих данных 
        /// </summary>
        public int CurrentSourceID
        {
            // Stays -1 until GetDataSourceIDByVariantID resolves a source, and keeps its previous
            // value when the variant ID is -1.
            get { return currentSourceID; }
            private set { currentSourceID = value; }
        }

        #region События ActiveVariantChanged

        /// <summary>
        /// Raised with empty arguments by OnVariantChanged, before VariantChangedNew.
        /// </summary>
        internal event EventHandler VariantChanged;

        /// <summary>
        /// Carries the variant ID, source ID and caption as they stand when the event is raised.
        /// </summary>
        internal event VariantEventHandler VariantChangedNew;

        /// <summary>
        /// SetCurrentVariant overwrites this on every call; -1 means no variant has been chosen.
        /// </summary>
        private int currentVariantID = -1;
        private string currentVariantCaption = string.Empty;
        private int currentSourceID = -1;

        private void OnVariantChanged()
        {
            if (VariantChanged != null)
                VariantChanged(this, EventArgs.Empty);

            if (VariantChangedNew != null)
            {
                // Values are read at raise time, which is why SetCurrentVariant resolves the
                // source before raising; the factory also raises again for each view it builds.
                var arg = new VariantChangeEventHandler(CurrentVariantID, CurrentSourceID, CurrentVariantCaption);
                VariantChangedNew(this, arg);
            }
        }

        #endregion

        #region внутренние методы управления состоянием системы
        //Разослать сообщения о том, какой вариант выбран.
        //Открывающиеся дочерние формы должны перестроиться под новый вариант.

        internal void SetCurrentVariant(int refVariant)
        {
            // Stored first because the query below reads it through CurrentVariantID.
            currentVariantID = refVariant;
            // The database handle lives only for this query and is disposed by the using block.
            using (IDatabase db = Instance.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                IEntity entity = Instance.Workplace.ActiveScheme.RootPackage.FindEntityByName("94a75cd5-351c-41dc-8962-a9ffc80c4419");
                // The ID is passed as a query parameter; only the table name is formatted into the
                // SQL.
                DataTable dt = (DataTable)db.ExecQuery(
         String.Format("select Code, Name, CurrentYear, PlanPeriod, VariantComment from {0} where ID = ?",
         entity.FullDBName), QueryResultTypes.DataTable, new DbParameterDescriptor("ID", CurrentVariantID));
                // Takes the first row, so the ID must exist, and an empty result throws here.
                // Columns are read by position in the select list: 1 is Name, 2 CurrentYear, 3
                // PlanPeriod and 4 VariantComment.
                var row = dt.Rows[0];
                currentVariantCaption = String.Format("{0}", row[1]);
                lblVariantCodeName.Text = currentVariantCaption;
                // For example, CurrentYear Y and PlanPeriod P display as "Y - P".
                lblVariantYears.Text = String.Format("{0} - {1}", row[2], row[3]);
                lblVariantComment.Text = String.Format("{0}", row[4]);
            }

            // Определяет код источника данных по варианту.
            GetDataSourceIDByVariantID(currentVariantID);

            // Raised after the source lookup so listeners receive the new source ID.
            OnVariantChanged();
            // Hides the first item of the first group for IDs below -1, such as -2; the values -1,
            // 0 and positive IDs keep it visible.
            ultraExplorerBar.Groups[0].Items[0].Visible = CurrentVariantID < -1 ? false : true;
            // Disabled only for ID -2; the indexer needs this key already registered, which
            // Initialize does before SetDefaultVariant runs.
            ultraToolbarsManager.Tools["CalculateBorrowingValume"].SharedProps.Enabled = !(CurrentVariantID == -2);
        }

        #endregion

        /// <summary>
        /// Maps an item key to a new view. The switch uses the text before the first underscore,
        /// and credit keys use the second segment, "Bud" or "Org", to pick the budget or
        /// organisation form. Any other second segment leaves obj null, and an unknown first
        /// segment throws ArgumentException.
        /// </summary>
        private BaseViewObj FinSourcePlanningUIFactory(string objectKey)
        {
            string key = objectKey.Split('_')[0];
            BaseViewObj obj = null;

            #region Простаавление формы в зависимости от текущей навигации

            switch (key)
            {
                    #region Раздел "Гарантии полученные"
                case "8085e515-d224-4725-ada9-855d9d83bb8c":
                    {
                        // The guarantee income service is cast to IFinSourceBaseService; the
                        // designer item for this key starts hidden.
                        obj = new FinSourcePlanningUI(
                        (IFinSourceBaseService)Workplace.ActiveScheme.FinSourcePlanningFace.GuarantIncomeService);
                    }
                    break;

                    #endregion

                    #region Планирование операций с ЦБ 

                case "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalPlanningOperations.PlanningOperationsUI":
                    {
                        // Operation views receive only the key and no entity or service.
                        obj = new Gui.CapitalPlanningOperations.CapitalOperationsUI(key);
                    }
                    break;
                    #endregion Планирование операций с ЦБ

                    #region Замена займа на кредит

                case "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredit.LoanToCreditUI":
                    {
                        obj = new Gui.CapitalOperations.LoanToCredit.LoanToCreditUI(key);
                    }
                    break;

                    #endregion Замена займа на кредит

                    #region Выкуп облигаций

                case "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.Redemption.RedemptionUI":
                    {
                        obj = new Gui.CapitalOperations.Redemption.RedemptionUI(key);
                    }
                    break;

                    #endregion Выкуп облигаций

                    #region Раздел "Кредиты полученные"

                case "d3a9668b-0a65-4a6a-bca6-090768c822d0": //CreditIncomes кредиты полученные
                    {
                        // For example, "<id>_Org_if" splits into the id, "Org" and "if", so
                        // element 1 is "Org".
                        string type = objectKey.Split('_')[1];
                        switch (type)
                        {
                            case "Bud":
                                {
                                    obj = new Gui.Credits.CreditIncomes.BudgetCredit(
                                        Workplace.ActiveScheme.FinSourcePlanningFace.СreditIncomeService,
                                        objectKey);
                                    break;
                                }
                            case "Org":
                                {
                                    obj = new Gui.Credits.CreditIncomes.OrganizationCredit(
                                        Workplace.ActiveScheme.FinSourcePlanningFace.СreditIncomeService,
                                        objectKey);
                                    break;
                                }
                        }
                    }
                    break;

                    #endregion

                    #region Раздел "Кредиты выданные"

                case "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5": //CreditIssued кредиты выданные
                    {
                        string type = objectKey.Split('_')[1];
                        switch (type)
                        {
                            case "Bud":
                                {
                                    obj = new Gui.Credits.CreditIssued.BudgetCredit(
                                        Workplace.ActiveScheme.FinSourcePlanningFace.СreditIssuedService,
                                        objectKey);
                                    break;
                                }
                            case "Org":
                                {
                                    obj = new Gui.Credits.CreditIssued.OrganizationCredit(
                                        Workplace.ActiveScheme.FinSourcePlanningFace.СreditIssuedService,
                                        objectKey);
                                    break;
                                }
                        }
                    }
                    break;

                    #endregion
                    #region Раздел "Ценные бумаги"

                case "799c95c4-1816-45dc-8faf-1326767c0a98":
                    {
                        obj = new Gui.Capital.CapitalUI(Workplace.ActiveScheme.FinSourcePlanningFace.CapitalService, objectKey);
                    }
                    break;
                    #endregion

                    #region Раздел "Гарантии"
                case "042556fd-89a9-4b44-bc3e-2e645560a6bf":
                    {
                        obj = new Gui.Guarantee.GuaranteeIssued.GuaranteeIssuedUI(Workplace.ActiveScheme.FinSourcePlanningFace.GuarantIssuedService, objectKey);
                    }
                    break;
                    #endregion

                    #region Раздел "Журнал ставок ЦБ"

                case "961f6510-026c-4211-bc30-232b76b3eccd":
                    {
                        // Entity-based views receive the entity found under the same first segment
                        // that chose the case.
                        IEntity jcb = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                        obj = new JournalCBDataClsUI(jcb);
                    }
                    break;

                    #endregion

                    #region Раздел "Журнал курсов валют"

                case "570d06d9-fe94-4091-96f4-2556e4150df4":
                    {
                        IEntity RateValueData = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                        obj = new RateValueDataClsUI(RateValueData, -1);
                        break;
                    }

                    #endregion

                    #region Раздел "Расчет остатков средств бюджета"

                case "1a8df258-af45-45fd-a3bb-9820d9401f59":
                    {
                        IEntity remains = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                        obj = new Gui.Calculations.Remains.RemainsUI(remains);
                        break;
                    }

                    #endregion

                    #region Раздел "Вариант ИП"

                case "94a75cd5-351c-41dc-8962-a9ffc80c4419":
                    {
                        IEntity vairant = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                        obj = new Gui.FinSourcePlaningVariantUI(vairant);
                        break;
                    }

                #endregion

                #region Раздел "Определение объема заимствований"
                    case "47d09e3f-c5b1-4a73-80cc-3a222ab8fe30":
                    {
                        IEntity borrowingEntity = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                        obj = new Gui.BorrowingVolume.BorrowingVolumeUI(borrowingEntity);
                        break;
                    }

                #endregion

                #region Раздел "Константы"

                case "4330f3c7-c1eb-4316-8382-200e6d89bcdf":
                    {
                        IEntity vairant = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                        obj = new FinSourcePlaningConstsUI(vairant);
                        break;
                    }

                #endregion

                #region Справочники

                // These reference entities share one generic ReferenceUI and differ only by the
                // entity passed in.
                case "af567976-ce37-4b34-9300-ddf4c0ba1462":
                case "582a5ecb-52ba-43d2-b7e1-4130b7b41597": //двухуровневый справочник "Бюджетная классификация
                case "b18eda9d-cc97-4e68-8724-9a343cc2298c": //Виды заимствований
                case "61e45c14-66d9-4c1c-be62-31f55d2596a1": //Объекты недвижимости
                case "fb83c43e-4db7-48a7-933b-5454aca9e7d3": //Виды ссуд
                case "97bf26f1-52e0-4807-8d5f-cc1a6350e294": //должность
                    {
                        IEntity entity = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                        obj = new ReferenceUI(entity);
                        break;
                    }

                #endregion 

                #region раздел Прогноз состояния и исполнения Бюджета
                    case "27a49ecd-e9e7-49bc-bec7-c3fd83a10522":
                        {
                            IEntity entity = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                            obj = new Gui.IFResultIU(entity);
                            break;
                        }
                #endregion

                case "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.BKKUIndicatorsUI":
                    obj = new BKKUIndicatorsUI();
                    break;

                case "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.DDEIndicatorsUI":
                    obj = new DDEIndicatorsUI(key);
                    break;

                case "4c605776-b478-4a18-bc9a-28c82ff34186":
                    obj = new ExpenseValuationUI();
                    break;

                case "5db49310-e35b-4f15-8654-64cbbfb63d3a":
                    {
                        IEntity entity = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                        obj = new HolydaysUI(entity);
                        break;
                    }

                case "d108b2dc-4725-4d98-88f1-2c3db453c6ff":
                    {
                        IEntity entity = Workplace.ActiveScheme.RootPackage.FindEntityByName(key);
                        obj = new Gui.Calculations.DebtLimit.DebtLimitUI(entity);
                        break;
                    }

                default:
                    {
                        throw new ArgumentException("objectKey", key);
                    }
            }



            // Raised for every view built, before ItemCheckStateChanged assigns its Workplace and
            // initializes it.
            OnVariantChanged();

            #endregion

            return obj;
        }

        /// <summary>
        /// Runs before an item becomes checked. For the listed sections with no variant chosen, it
        /// runs the selection command; if the ID is still -1 afterwards, the check is cancelled, so
        /// those sections never open without a variant.
        /// </summary>
        private void ultraExplorerBar_ItemCheckStateChanging(object sender, CancelableItemEventArgs e)
        {
            // Предварительная проверка на существование активного варианта.
            string key = e.Item.Key.Split('_')[0];
            // Keys outside this list, such as the reference books and constants, open even with no
            // variant.
            if ((currentVariantID == -1) &&
                (key == "d3a9668b-0a65-4a6a-bca6-090768c822d0" || key == "961f6510-026c-4211-bc30-232b76b3eccd" ||
                key == "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.BKKUIndicatorsUI" || 
                key == "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.DDEIndicatorsUI" ||
                key == "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5" || key == "042556fd-89a9-4b44-bc3e-2e645560a6bf" ||                
                key == "1a8df258-af45-45fd-a3bb-9820d9401f59" || key == "799c95c4-1816-45dc-8faf-1326767c0a98"))
            
            {
                var cmd = new Commands.SelectVariantCommand();
                cmd.Run();
                if (currentVariantID == -1)
                {
                    e.Cancel = true;
                }
            }

        }

        /// <summary>
        /// Reacts only when an item becomes checked; unchecking, as done in Workplace_ViewClosed,
        /// does nothing here.
        /// </summary>
        private void ultraExplorerBar_ItemCheckStateChanged(object sender, ItemEventArgs e)
        {
            if (e.Item.Checked)
            {
                // Opened content is matched by the full item key, suffixes included, so an open
                // view is brought forward instead of building a second one.
                IViewContent activeView = WorkplaceSingleton.Workplace.GetOpenedContent(e.Item.Key);
                if (activeView != null)
                {
                    activeView.WorkplaceWindow.SelectWindow();
                }
                else
                {
                    var view = FinSourcePlanningUIFactory(e.Item.Key);
                    view.Workplace = Workplace;
                    // The order is fixed: Workplace is set before Initialize, the title is set
                    // after it, the view is announced through OnActiveItemChanged, and only then
                    // does InitializeData load data.
                    view.Initialize();
                    // The window title is the item's text with a fixed prefix.
                    view.ViewCtrl.Text = "ИФ_" + e.Item.Text;
                    OnActiveItemChanged(this, view);
                    view.InitializeData();
                }
            }
        }

        /// <summary>
        /// Keeps the bar in step with whichever workplace window became active.
        /// </summary>
        private void Workplace_ActiveWorkplaceWindowChanged(object sender, System.EventArgs e)
        {
            if (Workplace.WorkplaceLayout.ActiveContent != null)
            {
                // Выбранный пункт активного окна.
                string currentKey = ((BaseViewObj)Workplace.WorkplaceLayout.ActiveContent).Key;
                // Группа активного окна.
                UltraExplorerBarGroup currentGroup = null;
                // Expands the first group that holds the active view's key; a view matching no
                // item leaves currentGroup null and the method returns.
                foreach (UltraExplorerBarGroup group in ultraExplorerBar.Groups)
                {
                    if (group.Items.Exists(currentKey))
                    {
                        currentGroup = group;
                        currentGroup.Expanded = true;
                        break;
                    }
                }
                if (currentGroup == null)
                    return;


                //Перетащить этот объект наверх для того чтобы проходили проверки и был открыт именно ИФ.
                Workplace.SwitchTo("Источники финансирования");

                // When no item is checked, the checked item is left as is.
                if (ultraExplorerBar.CheckedItem != null)
                {
                    // Hidden items are skipped, so a view whose item is hidden stays unmarked. If
                    // the bar raises ItemCheckStateChanged for this change, that handler finds the
                    // view already open and only selects its window.
                    if (currentKey != ultraExplorerBar.CheckedItem.Key &&
                        currentGroup.Items[currentKey].Visible)
                    {
                        // Если пункты различаются - проставить пункт правильно.
                        currentGroup.Items[currentKey].Checked = true;
                        currentGroup.Items[currentKey].Active = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the checked item when its view closes, so clicking the same item later is a new
        /// check that reopens the view.
        /// </summary>
        private void Workplace_ViewClosed(object sender, ViewContentEventArgs e)
        {
            if (ultraExplorerBar.CheckedItem != null)
            {
                if (e.Content.Key == ultraExplorerBar.CheckedItem.Key)
                {
                    ultraExplorerBar.CheckedItem.Active = false;
                    ultraExplorerBar.CheckedItem.Checked = false;
                }
            }
        }

       /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container owns the toolbars manager and image list created with it in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public override void Customize()
        {
            // Applies the shared customisation to the components in the container before the base
            // customisation.
            Garvefen.FM.Client.Common.ComponentCustomizer.CustomizeInfragisticsComponents(components);
            base.Customize();
        }

        /// <summary>
        /// Включает/выключает доступ к разделам
        /// </summary>
        private void SetFinSourcesPermissions()
        {
            // Each flag comes from a module check on the scheme; none of them touches the first
            // group.
            bool capitalsAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("Capitals");
            bool creditIncomesAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("CreditIncomes");
            bool creditIssuedAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("CreditIssued");
            bool guaranteeIssuedAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("GuaranteeIssued");
            bool referencesAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("ReferenceBooks");
            bool ddeAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("DDE");
            bool bbkAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("BBK");
            bool volumeHoldingsAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("VolumeHoldings");
            bool remainsDesignAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("RemainsDesign");
            bool capitalOperationsAccess = Workplace.ActiveScheme.FinSourcePlanningFace.CheckUIModuleVisible("CapitalOperations");

            // Groups follow designer order: 1 to 5 are the section groups and 7 the reference
            // books; group 6 is handled item by item below.
            ultraExplorerBar.Groups[1].Visible = capitalsAccess;
            ultraExplorerBar.Groups[2].Visible = guaranteeIssuedAccess;
            ultraExplorerBar.Groups[3].Visible = creditIncomesAccess;
            ultraExplorerBar.Groups[4].Visible = creditIssuedAccess;
            ultraExplorerBar.Groups[5].Visible = capitalOperationsAccess;            
            ultraExplorerBar.Groups[7].Visible = referencesAccess;            
            // Four of the six items in group 6 are switched by key, so these keys must match the
            // designer keys exactly, "_if" included.
            ultraExplorerBar.Groups[6].Items["Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.DDEIndicatorsUI"].Visible = ddeAccess;
            ultraExplorerBar.Groups[6].Items["Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.BKKUIndicatorsUI"].Visible = bbkAccess;
            ultraExplorerBar.Groups[6].Items["1a8df258-af45-45fd-a3bb-9820d9401f59_if"].Visible = remainsDesignAccess;
            ultraExplorerBar.Groups[6].Items["47d09e3f-c5b1-4a73-80cc-3a222ab8fe30_if"].Visible = volumeHoldingsAccess;

            // Group 6 shows if any of its items is visible, counting the two items not switched
            // here. For example, with all four flags false, those two items still keep the group
            // visible unless something else hides them.
            bool groupCalcVisible = false;
            
            foreach(UltraExplorerBarItem eitem in ultraExplorerBar.Groups[6].Items)
            {
                if(eitem.Visible)
                {
                    groupCalcVisible = true;
                    break;
                }
            }

            ultraExplorerBar.Groups[6].Visible = groupCalcVisible;
        }

        /// <summary>
        /// Resolves the data source for BaseYear; the variant ID only decides whether the lookup
        /// runs at all.
        /// </summary>
        private void GetDataSourceIDByVariantID(int variantID)
        {
            // Если ИД варианта - нет, значит - выбран "Отработанное состояние". 
            if (variantID == -1)
                return;

            #region Работа с источниками данных 
            IEntity data = Instance.Workplace.ActiveScheme.RootPackage.FindEntityByName("94a75cd5-351c-41dc-8962-a9ffc80c4419");
            using (IDatabase db1 = Instance.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                int sourceID = FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetDataSourceID(
                    db1,
                    "ФО", 29,
                    29, 
                    BaseYear);

                // The year is bound as a parameter, and only rows not marked deleted count.
                DataTable dt = (DataTable)db1.ExecQuery("select ID from DataSources where SupplierCode = 'ФО' and DataCode = 29 and Year = ? and deleted = 0", 
                    QueryResultTypes.DataTable, 
                    new DbParameterDescriptor("ID", BaseYear));

                // When no row matches, a new source is created for BaseYear and saved, and the ID
                // returned by Save is used.
                if (dt.Rows.Count == 0)
                {
                    IDataSource newDataSource = Workplace.ActiveScheme.DataSourceManager.DataSources.CreateElement();
                    newDataSource.SupplierCode = "ФО";
                    newDataSource.DataCode = "0029";
                    newDataSource.DataName = "Проект бюджета";
                    newDataSource.Year = BaseYear;
                    newDataSource.ParametersType = ParamKindTypes.PlanCore;

                    sourceID = newDataSource.Save();
                }
                else
                {
                    // Two or more matching rows throw FinSourcePlanningException and leave
                    // CurrentSourceID unchanged.
                    if (dt.Rows.Count > 1)
                        throw new FinSourcePlanningException(@"Обнаружено несколько источников данных за один год по источникам финансирования");

                    sourceID = Convert.ToInt32(dt.Rows[0][0]);
                }
                // Set once per successful lookup; listeners read it in OnVariantChanged.
                CurrentSourceID = sourceID;

            }
            #endregion
        }
    }
}
