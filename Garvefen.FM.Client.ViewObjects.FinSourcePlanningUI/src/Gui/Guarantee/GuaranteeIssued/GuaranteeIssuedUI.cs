/*
 * Extends GuaranteeUI for a guarantee master grid and its detail tabs. Initialize adds the toolbar
 * commands and subscribes the grid and tab handlers. The cell-update handlers set the rouble Sum
 * to currency sum times rate, fetch today's rate or open a rate picker when the currency changes,
 * and recompute day counts from the period dates. InitializeRow colours each row by status and
 * locks cells by currency. Three per-tab dictionaries hold the filter for the calculation chosen
 * in the calculation detail's combo, and GetDetailUpdater and ugeDetail_OnClearCurrentTable both
 * read them. AfterSetDetailVisible must place that combo on Toolbars[2] before the tab-change,
 * add-calculation and list-refresh code looks it up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using OleDbParameter = Garvefen.FM.Common.DbParameterDescriptor;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Garvefen.FM.Client.Workplace.Services;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands.GuarantyCommands;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;
using Garvefen.FM.Common;


namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.GuaranteeIssued
{
    // выданные US
    internal class GuaranteeIssuedUI : GuaranteeUI
    {
        /// <summary>
        /// Display format "comment (short date)". This text is also used as the lookup key in the
        /// calculation combo.
        /// </summary>
        private const string calcListDataFormat = "{0} ({1})";

        #region Nested type: Percents

        /// <summary>
        /// Значение для списка доступных расчетов
        /// </summary>
        internal class Percents
        {
            /// <summary>
            /// Estimate date of one calculation. The parameterless entry leaves it at
            /// default(DateTime), and AddNewPlanCalculation stores DateTime.Now here, time of day
            /// included.
            /// </summary>
            internal DateTime formDate;
            /// <summary>
            /// Comment of the calculation. It stays null in the parameterless entry, and
            /// utmMain_ToolValueChanged reads null or empty as the "is null" filter with no
            /// parameters.
            /// </summary>
            internal string comment;

            /// <summary>
            /// Builds the single shared entry that GetPercentsCalculations lists for rows lacking a
            /// date or a comment.
            /// </summary>
            internal Percents()
            {
            }

            internal Percents(DateTime formDate, string comment)
            {
                this.formDate = formDate;
                this.comment = comment;
            }

        }

        #endregion
        #region Stuff

        /// <summary>
        /// These are per-detail-tab state, keyed by tab key: the selected combo index (-1 for
        /// none), the SQL suffix added to the master filter, and the parameters for that suffix.
        /// </summary>
        private Dictionary<string, int> activeCalculationIndexes = new Dictionary<string, int>();
        private Dictionary<string, string> detailFilters = new Dictionary<string, string>();
        /// <summary>
        /// A null array here means the filter text has no "?" placeholders. AfterDetailRowInsert
        /// and ugeDetail_OnClearCurrentTable index this dictionary directly, so the key must
        /// already be registered.
        /// </summary>
        private Dictionary<string, DbParameterDescriptor[]> detailFilterParams = new Dictionary<string, DbParameterDescriptor[]>();

        /// <summary>
        /// Used with FormComment to build the "{0} ({1})" text that RefreshDetailCalculationList
        /// tries to select first. If no combo item carries that text, the last item is selected
        /// instead.
        /// </summary>
        public DateTime FormDate { get; set; }

        public string FormComment { get; set; }

        #endregion
        /// <summary>
        /// Passes the service and key straight to GuaranteeUI. All toolbar and event wiring happens
        /// later, in Initialize.
        /// </summary>
        public GuaranteeIssuedUI(IFinSourceBaseService service, string key)
            : base(service, key)
        {
        }

        #region Initialize
        public override void Initialize()
        {
            // Runs first, because this method never creates the "FinSourcePlanning" toolbar or its
            // "OperationsList" popup that the lookups below expect to find.
            base.Initialize();
            #region OperationsList
            UltraToolbar operationToolbar = vo.ugeCls.utmMain.Toolbars["FinSourcePlanning"];
            // These four commands are added as items of the existing "OperationsList" popup, in
            // this order.
            CommandService.AttachToolbarTool(new FillAttractPlanCommand(), operationToolbar, "OperationsList");
            CommandService.AttachToolbarTool(new FillPlanDebtCommand(), operationToolbar, "OperationsList");
            CommandService.AttachToolbarTool(new FillPlanServiceCommand(), operationToolbar, "OperationsList");
            CommandService.AttachToolbarTool(new CalcObligationExecutionPlanCommand(), operationToolbar, "OperationsList");
            // The validation command reads its rules from an embedded XML configuration. No popup
            // key is given, so the button goes straight onto the toolbar.
            ButtonTool btnValidate = CommandService.AttachToolbarTool(new ValidateCommand(GetConfiguration(
              "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.GuaranteeIssued.GuaranteeIssuedValidation.xml")), operationToolbar);
            btnValidate.SharedProps.AppearancesSmall.Appearance.Image = il.Images[1];
            #endregion

            // The cast expects "OperationsList" to be a popup. The two penalty submenus below are
            // nested inside it.
            PopupMenuTool popupMenu = (PopupMenuTool)operationToolbar.Tools["OperationsList"];

            #region processWizards

            // Each new popup is added to the toolbar manager's Tools collection before AddTool
            // refers to it by key. AddTool only places an instance of a tool that is already
            // registered.
            PopupMenuTool wizardsMenu = new PopupMenuTool("PenaltyWizards");
            wizardsMenu.SharedProps.Caption = "Мастер начисление пени";

            vo.ugeCls.utmMain.Tools.Add(wizardsMenu);
            popupMenu.Tools.AddTool("PenaltyWizards");


            PopupMenuTool autocalculateMenu = new PopupMenuTool("PenaltyAutocalculate");
            autocalculateMenu.SharedProps.Caption = "Автоматизированное начисление пени";

            vo.ugeCls.utmMain.Tools.Add(autocalculateMenu);
            popupMenu.Tools.AddTool("PenaltyAutocalculate");


            // The penalty commands are attached only after both submenus exist, because attaching
            // by popup key needs the target popup in place.
            CommandService.AttachToolbarTool(new CalculateDebtPenaltyCommand(), operationToolbar, "PenaltyAutocalculate");
            CommandService.AttachToolbarTool(new CalculatePercentPenaltyCommand(), operationToolbar, "PenaltyAutocalculate");

            CommandService.AttachToolbarTool(new GuaranteeDebtPenaltyWizardCommand(), operationToolbar, "PenaltyWizards");
            CommandService.AttachToolbarTool(new GuaranteePercentPenaltyWizardCommand(), operationToolbar, "PenaltyWizards");
            #endregion

            #region Templates
            // перевод команды на новый формат вывода отчетов
            Garvefen.FM.Client.Reports.GovernmentGuaranteeReportCommand govGuarReportCommand = new Garvefen.FM.Client.Reports.GovernmentGuaranteeReportCommand();
            // The report command is given the active scheme, the operation object and the window
            // handle before it is attached. It takes them from Workplace, not from this class.
            govGuarReportCommand.scheme = Workplace.ActiveScheme;
            govGuarReportCommand.operationObj = Workplace.OperationObj;
            govGuarReportCommand.window = Workplace.WindowHandle;

            // btnValidate is reused as a scratch variable. From here on it holds the report
            // button, then each calculation button in turn.
            btnValidate = CommandService.AttachToolbarTool(govGuarReportCommand, operationToolbar, "Templates");
            btnValidate.SharedProps.AppearancesSmall.Appearance.Image = ru.excelDocument;
            #endregion

            #region Вычисления
            // Unlike the penalty submenus, the "Calculate" popup goes straight onto the toolbar
            // with image and text. It is not placed inside OperationsList.
            PopupMenuTool wizItem = new PopupMenuTool("Calculate");
            wizItem.SharedProps.Caption = "Расчет";
            wizItem.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            wizItem.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];
            vo.ugeCls.utmMain.Tools.Add(wizItem);
            operationToolbar.Tools.AddTool("Calculate");

            // Both calculation commands go into the "Calculate" popup, and each is styled the same
            // way as the popup itself.
            btnValidate = CommandService.AttachToolbarTool(new CalcGuaranteePercentCommand(), operationToolbar, "Calculate");
            btnValidate.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            btnValidate.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];

            btnValidate = CommandService.AttachToolbarTool(new CalculateGuarantyBalanceCommand(), operationToolbar, "Calculate");
            btnValidate.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
            btnValidate.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];

            #endregion

            // The variant transfer command sits directly on the toolbar, not inside any popup.
            btnValidate = CommandService.AttachToolbarTool(new GuaranteeVariantTransferCommand(), operationToolbar);
            btnValidate.SharedProps.AppearancesSmall.Appearance.Image = ru.transfert;

            // The master grid's button clicks go to ugeCls_OnClickCellButton. Detail grids get the
            // same handler only through the tab-change handlers subscribed below.
            vo.ugeCls.OnClickCellButton += ugeCls_OnClickCellButton;
            vo.ugeCls.OnGridInitializeLayout += ugeCls_OnGridInitializeLayout;
            // подпись на событие заполнения валюты
            vo.ugeCls.ugData.AfterCellUpdate += new CellEventHandler(ugData_AfterCellUpdate);
            // The handlers named CreditIncomeUI_* are subscribed here for this class's detail
            // grids: the layout handler adds totals, and the two tab handlers move the
            // button-click subscription between grids.
            DetailGridInitializeLayout += new GridInitializeLayout(CreditIncomeUI_DetailGridInitializeLayout);
            DetailsSelectedTabChanging += new SelectedTabChangingEventHandler(CreditIncomeUI_DetailsSelectedTabChanging);
            DetailsSelectedTabChanged += new SelectedTabChangedEventHandler(CreditIncomeUI_DetailsSelectedTabChanged);
            
        }

        /// <summary>
        /// Returns true for every key except the two listed below.
        /// </summary>
        public override bool CheckVisibility(string key)
        {
            // These two detail keys are always hidden on this screen.
            if (key == "2916269c-7343-4953-8ac9-3cb8601e6a78" ||
                key == "0eeb8c2e-33d6-41ea-bf1b-90f0ee41a3ff")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs when the master grid lays out. The EXCHANGERATE column must exist in band 0. The
        /// same helper call is made for the listed detail grids in
        /// CreditIncomeUI_DetailGridInitializeLayout.
        /// </summary>
        private void ugeCls_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridHelper.SetLikelyEditButtonColumnsStyle(e.Layout.Bands[0].Columns["EXCHANGERATE"], 0);
        }

        /// <summary>
        /// Обрботка события после заполнения заполнения ячейки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugData_AfterCellUpdate(object sender, CellEventArgs e)
        {

            // Kept for the status check at the end. The earlier branches read e.Cell.Column.Key
            // directly.
            string colKey = e.Cell.Column.Key;

            
            // Read-only rows are skipped. Without this check, programmatic value changes on locked
            // rows would recompute their sums.
            if (e.Cell.Row.Activation != Activation.AllowEdit)
            {
                return;
            }

            // Despite its name, SummInRub holds the exchange rate read from the row. The rouble
            // amount is the product written into Sum.
            decimal SummInRub = 0;
            decimal SummInCurrency = 0;
            // An empty currency cell is mapped to -1, the same value this class treats as roubles
            // when it sets cell activation and hides columns.
            int refOKV = e.Cell.Row.Cells["RefOKV"].Value is DBNull ? -1 : Convert.ToInt32(e.Cell.Row.Cells["RefOKV"].Value);
            // если в иностранной валюте изменили сумму в ИВ или курс
            if (String.Compare(e.Cell.Column.Key, "CURRENCYSUM", true) == 0 || String.Compare(e.Cell.Column.Key, "EXCHANGERATE", true) == 0)
            {
                // Worked case: a currency sum of 1000 and a rate of 92.5 give Sum = 92500. An
                // empty or zero value on either side, or a rouble row, leaves Sum untouched.
                if(!(e.Cell.Row.Cells["CurrencySum"].Value is DBNull))
                    SummInCurrency = Convert.ToDecimal(e.Cell.Row.Cells["CurrencySum"].Value);
                if(!(e.Cell.Row.Cells["ExchangeRate"].Value is DBNull))
                    SummInRub = Convert.ToDecimal(e.Cell.Row.Cells["ExchangeRate"].Value);
                // заполняем сумму в руб
                if(refOKV != -1 && SummInCurrency != 0 && SummInRub != 0)
                    e.Cell.Row.Cells["Sum"].Value = SummInCurrency * SummInRub;
            }
            // заполняем валюту по курсу
            if (String.Compare(e.Cell.Column.Key, "REFOKV", true) == 0 && !(e.Cell.Value is DBNull)
                && Convert.ToInt32(e.Cell.Value) != -1)
            {
                // The using block disposes the database connection when the lookup ends, including
                // the early return after the picker.
                using (IDatabase dbDest = Workplace.ActiveScheme.SchemeDWH.DB)
                {
                    // получаем курс
                    string queryExchangeRate = @"select ExchangeRate from d_S_ExchangeRate where RefOKV = ? and DateFixing = ?";
                    // смотрим, есть ли этот курс в рассматриваемую дату
                    decimal exchRate = Convert.ToDecimal( dbDest.ExecQuery(queryExchangeRate, QueryResultTypes.Scalar, new OleDbParameter("RefOKV", e.Cell.Value),
                                                      new OleDbParameter("DateFixing", DateTime.Today)));

                    if (exchRate != 0)
                    {
                        // When this assignment raises the event again for EXCHANGERATE, the first
                        // branch recomputes Sum from the new rate and the existing currency sum.
                        e.Cell.Row.Cells["ExchangeRate"].Value = exchRate;
                    }
                        // если на дату нет курса
                    else
                    {
                        // если есть курсы
                        if (Convert.ToInt32(dbDest.ExecQuery("select Count(*) from d_S_ExchangeRate where RefOKV = ?", QueryResultTypes.Scalar, new OleDbParameter("RefOKV", e.Cell.Value))) > 0)
                        {
                            #region выбор значения курса "+" - прогноз, "-" - факт

                            // The rate picker is built on the classifier with this fixed key, for
                            // the currency in refOKV.
                            IClassifier classifier = Workplace.ActiveScheme.Classifiers["570d06d9-fe94-4091-96f4-2556e4150df4"];

                            RateValueDataClsUI rateDataUI = new RateValueDataClsUI(classifier, refOKV);
                            rateDataUI.Workplace = Workplace;
                            rateDataUI.RestoreDataSet = false;
                            // The order matters here. Initialize, then InitModalCls, then
                            // attaching to the form, then refreshing the data, and only then the
                            // filter and sort on the picker grid.
                            rateDataUI.Initialize();
                            rateDataUI.InitModalCls(-1);

                            frmModalTemplate form = new frmModalTemplate();
                            form.AttachCls(rateDataUI);
                            ComponentCustomizer.CustomizeInfragisticsControls(form);
                            rateDataUI.RefreshAttachedData();

                            // The picker grid is filtered to the chosen currency and sorted newest
                            // date first, so the latest rate shows at the top.
                            rateDataUI.UltraGridExComponent.ugData.DisplayLayout.Bands[0].ColumnFilters["RefOKV"].FilterConditions.Add(FilterComparisionOperator.Equals, e.Cell.Value);
                            rateDataUI.UltraGridExComponent.ugData.DisplayLayout.Bands[0].Columns["DateFixing"].SortIndicator = SortIndicator.Descending;

                            if (form.ShowDialog(Workplace) == DialogResult.OK)
                            {
                                int selectedID = form.AttachedCls.GetSelectedID();
                                object[] values = new object[2];
                                // The values array is filled in the order of the names: values[0]
                                // is the rate and values[1] is the forecast flag.
                                form.AttachedCls.GetColumnsValues(new string[] { "EXCHANGERATE", "IsPrognozExchRate" }, ref values);

                                // An ID of -10 means nothing was chosen in the picker, so the row
                                // is left as it is.
                                if (selectedID == -10)
                                    return;

                                // The forecast flag is written before the rate, so the Sum
                                // recomputation that the rate change can trigger sees a complete
                                // row.
                                e.Cell.Row.Cells["IsPrognozExchRate"].Value = values[1];
                                e.Cell.Row.Cells["EXCHANGERATE"].Value = values[0];

                                // When only the rouble sum exists, it is copied into the currency
                                // sum as a starting value.
                                if (e.Cell.Row.Cells["CurrencySum"].Value is DBNull && !(e.Cell.Row.Cells["Sum"].Value is DBNull))
                                    e.Cell.Row.Cells["CurrencySum"].Value = e.Cell.Row.Cells["Sum"].Value;

                            }
                            #endregion
                        }
                    }

                }

            }

            // The date branch runs for any of the three date columns. It does not depend on the
            // currency branches above.
            UltraGridCell cell = e.Cell;
            if (String.Compare(cell.Column.Key, "STARTDATE", true) == 0 ||
                String.Compare(cell.Column.Key, "ENDDATE", true) == 0
                || String.Compare(cell.Column.Key, "RenewalDate", true) == 0
                )
            {
                // TryParse leaves MinValue in place when a cell is empty or cannot be parsed, and
                // the check below reads MinValue as "not entered".
                DateTime startDate = DateTime.MinValue;
                DateTime endDate = DateTime.MinValue;
                DateTime.TryParse(cell.Row.Cells["STARTDATE"].Value.ToString(), out startDate);
                // RenewalDate takes priority over ENDDATE as the end of the period. ENDDATE is
                // used only when RenewalDate does not parse.
                if (DateTime.TryParse(cell.Row.Cells["RenewalDate"].Value.ToString(), out endDate) == false)
                    DateTime.TryParse(cell.Row.Cells["ENDDATE"].Value.ToString(), out endDate);
                // если пользователь ввел оба значения
                if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
                {
                    // Writes the inclusive day count into whichever of DayCount and GuarantPeriod
                    // the row has.
                    ChangePeriod(startDate, endDate, cell.Row);
                }
            }

            if (String.Compare(colKey, "RefSStatusPlan", true) == 0)
            {
                // Refreshes the status icon and tooltip when the status is edited directly.
                // ugeCls_OnClickCellButton reaches this path by writing RefSStatusPlan.
                SetContractStatus(e.Cell.Row);
            }
        }

        /// <summary>
        /// Sets only the PlanStatus cell's button image and tooltip from RefSStatusPlan. The row
        /// colour is set separately, in ugeCls_OnInitializeRow.
        /// </summary>
        private void SetContractStatus(UltraGridRow contractRow)
        {
            // An empty status leaves the current icon and tooltip as they are. Convert.ToInt32
            // below is reached only with a value present.
            if (contractRow.Cells["RefSStatusPlan"].Value == DBNull.Value || contractRow.Cells["RefSStatusPlan"].Value == null)
                return;

            // Statuses 2 and 3 share one lock icon and differ only in their tooltip.
            int refStatus = Convert.ToInt32(contractRow.Cells["RefSStatusPlan"].Value);

            // Status values outside -1 to 5 leave the existing icon and tooltip in place.
            switch (refStatus)
            {
                /// unknown, набора типов+1
                case -1:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = ru.UnknownContract;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Неуказанный статус договора";
                    break;
                /// принят
                case 0:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = ru.ApplyContract;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Принят";
                    break;
                /// отказ
                case 1:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = ru.Not_ApplyContract;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Не принят";
                    break;
                /// рефинанс
                case 2:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = ru.lock_icon;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Рефинансирован";
                    break;
                //досрочно погашен
                case 3:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = ru.lock_icon;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Досрочно погашен";
                    break;
                //закрыт
                case 4:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = ru.ClosedContract;
                    contractRow.Cells["PlanStatus"].ToolTipText = "Закрыт";
                    break;
                // на рефинансирование 
                case 5:
                    contractRow.Cells["PlanStatus"].ButtonAppearance.Image = ru.coins_icon;
                    contractRow.Cells["PlanStatus"].ToolTipText = "На рефинансирование";
                    break;
            }

        }
        
        /// <summary>
        /// The detail-grid version of the master currency logic. RefOKV is read only if the detail
        /// table has that column, and the period is recomputed only on the calculation detail.
        /// </summary>
        protected override void ugDetailData_AfterCellUpdate(object sender, CellEventArgs e)
        {
            if (e.Cell.Row.Activation != Activation.AllowEdit)
            {
                return;
            }

            decimal SummInRub = 0;
            decimal SummInCurrency = 0;
            // If the detail table has no RefOKV column, refOKV stays 0. Because 0 is not -1, the
            // Sum recomputation still runs whenever both sum and rate are non-zero.
            int refOKV = 0;
            if (dsDetail.Tables[0].Columns.Contains("RefOKV"))
                refOKV = e.Cell.Row.Cells["RefOKV"].Value is DBNull ? -1 : Convert.ToInt32(e.Cell.Row.Cells["RefOKV"].Value);
            // если в иностранной валюте изменили сумму в ИВ или курс
            if (String.Compare(e.Cell.Column.Key, "CURRENCYSUM", true) == 0 || String.Compare(e.Cell.Column.Key, "EXCHANGERATE", true) == 0)
            {
                if (!(e.Cell.Row.Cells["CurrencySum"].Value is DBNull))
                    SummInCurrency = Convert.ToDecimal(e.Cell.Row.Cells["CurrencySum"].Value);
                if (!(e.Cell.Row.Cells["ExchangeRate"].Value is DBNull))
                    SummInRub = Convert.ToDecimal(e.Cell.Row.Cells["ExchangeRate"].Value);
                // заполняем сумму в руб
                if (refOKV != -1 && SummInCurrency != 0 && SummInRub != 0)
                    e.Cell.Row.Cells["Sum"].Value = SummInCurrency * SummInRub;
            }
                // заполняем валюту по курсу
            if (String.Compare(e.Cell.Column.Key, "REFOKV", true) == 0 && !(e.Cell.Value is DBNull)
                && Convert.ToInt32(e.Cell.Value) != -1)
            {
                // The same today's-rate lookup and fallback picker as in the master handler. The
                // picker is built from the refOKV variable, while its filter uses the new cell
                // value.
                using (IDatabase dbDest = Workplace.ActiveScheme.SchemeDWH.DB)
                {
                    // получаем курс
                    string queryExchangeRate = @"select ExchangeRate from d_S_ExchangeRate where RefOKV = ? and DateFixing = ?";
                    // смотрим, есть ли этот курс в рассматриваемую дату
                    decimal exchRate = Convert.ToDecimal(dbDest.ExecQuery(queryExchangeRate, QueryResultTypes.Scalar, new OleDbParameter("RefOKV", e.Cell.Value),
                                                      new OleDbParameter("DateFixing", DateTime.Today)));

                    if (exchRate != 0)
                    {
                        e.Cell.Row.Cells["ExchangeRate"].Value = exchRate;
                    }
                        // если на дату нет курса
                    else
                    {
                        // если есть курсы
                        if (Convert.ToInt32(dbDest.ExecQuery("select Count(*) from d_S_ExchangeRate where RefOKV = ?", QueryResultTypes.Scalar, new OleDbParameter("RefOKV", e.Cell.Value))) > 0)
                        {
                            #region выбор значения курса "+" - прогноз, "-" - факт

                            IClassifier classifier = Workplace.ActiveScheme.Classifiers["570d06d9-fe94-4091-96f4-2556e4150df4"];

                            RateValueDataClsUI rateDataUI = new RateValueDataClsUI(classifier, refOKV);
                            rateDataUI.Workplace = Workplace;
                            rateDataUI.RestoreDataSet = false;
                            rateDataUI.Initialize();
                            rateDataUI.InitModalCls(-1);

                            frmModalTemplate form = new frmModalTemplate();
                            form.AttachCls(rateDataUI);
                            ComponentCustomizer.CustomizeInfragisticsControls(form);
                            rateDataUI.RefreshAttachedData();

                            rateDataUI.UltraGridExComponent.ugData.DisplayLayout.Bands[0].ColumnFilters["RefOKV"].FilterConditions.Add(FilterComparisionOperator.Equals, e.Cell.Value);
                            rateDataUI.UltraGridExComponent.ugData.DisplayLayout.Bands[0].Columns["DateFixing"].SortIndicator = SortIndicator.Descending;

                            if (form.ShowDialog(Workplace) == DialogResult.OK)
                            {
                                int selectedID = form.AttachedCls.GetSelectedID();
                                object[] values = new object[2];
                                form.AttachedCls.GetColumnsValues(new string[] { "EXCHANGERATE", "IsPrognozExchRate" }, ref values);

                                // -10 from GetSelectedID means nothing was chosen, so the detail
                                // row keeps its rate and flag.
                                if (selectedID == -10)
                                    return;

                                e.Cell.Row.Cells["IsPrognozExchRate"].Value = values[1];
                                e.Cell.Row.Cells["EXCHANGERATE"].Value = values[0];

                                if (e.Cell.Row.Cells["CurrencySum"].Value is DBNull && !(e.Cell.Row.Cells["Sum"].Value is DBNull))
                                    e.Cell.Row.Cells["CurrencySum"].Value = e.Cell.Row.Cells["Sum"].Value;

                            }
                            #endregion
                        }
                    }

                }

            }

            //контроль промежутка времени
            if (activeDetailObject.ObjectKey == "f48a80f6-5d8b-4710-8d24-bec84470f9be")
            {
                // Only STARTDATE and ENDDATE trigger the recount here. Unlike the master handler,
                // RenewalDate is not consulted.
                UltraGridCell cell = e.Cell;
                if (String.Compare(cell.Column.Key, "STARTDATE", true) == 0 ||
                    String.Compare(cell.Column.Key, "ENDDATE", true) == 0)
                {
                    DateTime startDate = DateTime.MinValue;
                    DateTime endDate = DateTime.MinValue;
                    DateTime.TryParse(cell.Row.Cells["STARTDATE"].Value.ToString(), out startDate);
                    DateTime.TryParse(cell.Row.Cells["ENDDATE"].Value.ToString(), out endDate);
                    // если пользователь ввел оба значения
                    if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
                    {

                            ChangePeriod(startDate, endDate, cell.Row);
                        
                    }
                }
            }
        }
        
        /// <summary>
        /// обработка событий от кнопок грида
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugeCls_OnClickCellButton(object sender, CellEventArgs e)
        {
            // если нажата кнопка статуса плана передачи
            if (String.Compare(e.Cell.Column.Key, "PlanStatus", true) == 0)
            {
                // RefSStatusPlan is written only when GetStatusPlan returns true, and only from
                // the first element of the array it filled.
                object[] statusSelected = new object[1];
                if (GetStatusPlan(ref statusSelected))
                {
                    e.Cell.Row.Cells["RefSStatusPlan"].Value = statusSelected[0];

                    // Committing the row makes the status change take effect straight away,
                    // including its row colour and icon.
                    e.Cell.Row.Update();
                }
            }
            
            // The exchange-rate picker below runs only for the rate column's button.
            if (String.Compare(Garvefen.FM.Client.Components.UltraGridEx.GetSourceColumnName(e.Cell.Column.Key), "EXCHANGERATE", true) != 0)
                return;

            // An empty currency cell leaves the picker closed.
            if (e.Cell.Row.Cells["REFOKV"].Value is DBNull)
                return;
            // Read again from the row. This handler serves both the master grid and the visible
            // detail grid, so the currency comes from the clicked row.
            int refOKV = Convert.ToInt32(e.Cell.Row.Cells["REFOKV"].Value);

            // The picker is built the same way as in the cell-update handlers. Here the filter key
            // is "REFOKV" and the value is the integer currency.
            IClassifier classifier = Workplace.ActiveScheme.Classifiers["570d06d9-fe94-4091-96f4-2556e4150df4"];

            RateValueDataClsUI rateDataUI = new RateValueDataClsUI(classifier, refOKV);
            rateDataUI.Workplace = Workplace;
            rateDataUI.RestoreDataSet = false;
            rateDataUI.Initialize();
            rateDataUI.InitModalCls(-1);

            frmModalTemplate form = new frmModalTemplate();
            form.AttachCls(rateDataUI);
            ComponentCustomizer.CustomizeInfragisticsControls(form);
            rateDataUI.RefreshAttachedData();

            rateDataUI.UltraGridExComponent.ugData.DisplayLayout.Bands[0].ColumnFilters["REFOKV"].FilterConditions.Add(FilterComparisionOperator.Equals, refOKV);
            rateDataUI.UltraGridExComponent.ugData.DisplayLayout.Bands[0].Columns["DateFixing"].SortIndicator = SortIndicator.Descending;

            if (form.ShowDialog(Workplace) == DialogResult.OK)
            {
                // The row is checked again after the dialog closes. A locked row is never changed,
                // even if a rate was picked.
                if (e.Cell.Row.Activation != Activation.AllowEdit)
                    return;

                // Unlike the cell-update handlers, this path also runs for a row whose rate was
                // already set. It overwrites the rate and the flag with the picked record.
                int selectedID = form.AttachedCls.GetSelectedID();
                object[] values = new object[2];
                form.AttachedCls.GetColumnsValues(new string[] { "EXCHANGERATE", "IsPrognozExchRate" }, ref values);

                if (selectedID == -10)
                    return;

                e.Cell.Row.Cells["IsPrognozExchRate"].Value = values[1];
                e.Cell.Row.Cells["EXCHANGERATE"].Value = values[0];

                if (e.Cell.Row.Cells["CurrencySum"].Value is DBNull && !(e.Cell.Row.Cells["Sum"].Value is DBNull))
                    e.Cell.Row.Cells["CurrencySum"].Value = e.Cell.Row.Cells["Sum"].Value;
            }
        }

        /// <summary>
        /// Runs before the tab switches. A null tab or an empty page means there is no grid to
        /// unsubscribe from.
        /// </summary>
        void CreditIncomeUI_DetailsSelectedTabChanging(object sender, SelectedTabChangingEventArgs e)
        {
            if (e.Tab == null)
            {
                return;
            }

            if (e.Tab.TabPage.Controls.Count == 0)
            {
                return;
            }

            // Only the first control of the page is examined. Any other control type leaves the
            // subscriptions as they are.
            Control crtl = e.Tab.TabPage.Controls[0];

            // The button handler is taken off the outgoing tab's grid and added in
            // SelectedTabChanged. This keeps exactly one subscription on the visible grid.
            if (crtl is Garvefen.FM.Client.Components.UltraGridEx)
            {
                ((Garvefen.FM.Client.Components.UltraGridEx)crtl).ugData.ClickCellButton -= ugeCls_OnClickCellButton;
            }
        }

        /// <summary>
        /// Adds the click handler to the newly shown tab's grid, mirroring the removal done in
        /// SelectedTabChanging.
        /// </summary>
        void CreditIncomeUI_DetailsSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            // Unlike SelectedTabChanging, e.Tab is not checked for null here.
            if (e.Tab.TabPage.Controls.Count == 0)
            {
                return;
            }

            Control crtl = e.Tab.TabPage.Controls[0];

            if (crtl is Garvefen.FM.Client.Components.UltraGridEx)
            {
                ((Garvefen.FM.Client.Components.UltraGridEx)crtl).ugData.ClickCellButton += ugeCls_OnClickCellButton;
            }
        }


        #endregion

        #region processing UltraGrid events
        /// <summary>
        /// Runs for each master row as it is initialised. It sets the background colour, the
        /// currency-dependent cell activation and the Condition lock, then the status icon.
        /// </summary>
        internal override void ugeCls_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
            UltraGridRow row = e.Row;

            if (row.IsDataRow)
            {
                // White stays as the background when the status is empty or outside 0 to 5. This
                // includes -1, which only SetContractStatus gives an icon.
                Color backColor = Color.White;

                if (!(row.Cells["RefSStatusPlan"].Value is DBNull))
                {
                    switch (Convert.ToInt32(row.Cells["RefSStatusPlan"].Value))
                    {
                        // принят
                    case 0:
                        backColor = Color.LightGreen;
                        break;
                    case 1:
                        // не принят
                        backColor = Color.Orange;
                        break;
                    case 2:
                        // погашен;
                        backColor = Color.LightGray;
                        break;
                    // Status values 2 to 4 share the same grey background.
                    case 3:
                        // погашен;
                        backColor = Color.LightGray;
                        break;
                    case 4:
                        // погашен;
                        backColor = Color.LightGray;
                        break;
                    case 5:
                        // рефинансирование
                        backColor = Color.Pink;
                        break;
                    }
                }

                // The colour is assigned on every initialisation, so a status change repaints the
                // row once the row is reinitialised.
                row.Appearance.BackColor = backColor;
                
                #region Инициализация ячеек

                if (!(row.Cells["RefOKV"].Value is DBNull))
                {
                    // Cell activation follows the row's own activation except in the locked case,
                    // so a read-only row stays read-only in every cell.
                    int refOKV = Convert.ToInt32(row.Cells["RefOKV"].Value);
                    // For a foreign currency (not -1) the rouble sum is derived, so it is
                    // activate-only. In roubles the currency sum is read-only and the rate is not
                    // editable.
                    e.Row.Cells["Sum"].Activation = refOKV != -1 ? Activation.ActivateOnly : e.Row.Activation;
                    e.Row.Cells["CurrencySum"].Activation = refOKV == -1 ? Activation.ActivateOnly : e.Row.Activation;
                    e.Row.Cells["ExchangeRate"].Activation = refOKV == -1 ? Activation.NoEdit : e.Row.Activation;
                }

                // An empty Irrevocability cell leaves the Condition cell's activation unchanged.
                if (!(row.Cells["Irrevocability"].Value is DBNull))
                {
                    // For an irrevocable guarantee the Condition cell is activate-only.
                    e.Row.Cells["Condition"].Activation = Convert.ToBoolean(row.Cells["Irrevocability"].Value)
                                                        ? Activation.ActivateOnly : e.Row.Activation;
                }
                #endregion
                
                // раскрашиваем статусы
                SetContractStatus(row);
            }
        }

        /// <summary>
        /// Static, and only writes cells. Callers pass both dates only after checking that neither
        /// is MinValue.
        /// </summary>
        private static void ChangePeriod(DateTime startDate, DateTime endDate, UltraGridRow row)
        {
            // Both ends of the period are counted. For example, 1 to 10 March gives 9 + 1 = 10
            // days. An end date earlier than the start gives zero or a negative count.
            int d = (endDate - startDate).Days + 1;
            // A row may have DayCount, GuarantPeriod, both or neither. Each one is written only if
            // it exists, so a grid without either column is left alone.
            if (row.Cells.Exists("DayCount"))
                row.Cells["DayCount"].Value = d;

            if (row.Cells.Exists("GuarantPeriod"))
                row.Cells["GuarantPeriod"].Value = d;
        }

        private void CreditIncomeUI_DetailGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // sender is the detail grid itself, so this handler runs once for each detail grid
            // that is laid out.
            UltraGrid ug = (UltraGrid)sender;

            // The tab key is reached four parents up from the grid. This depends on how the detail
            // tab page nests its controls.
            string detailKey = ((UltraTabPageControl)ug.Parent.Parent.Parent.Parent).Tab.Key;

            // устанавливаем итоги
            if (detailKey == "e564ffa6-40f8-4e37-9a9e-d18e6aed0e1c" ||
                detailKey == "b809dbe2-e0e5-4aff-962b-2a3d829d232f" ||
                detailKey == "de44ff85-dc5f-4118-9e84-a86b1c9cc1d3" ||
                detailKey == "f48a80f6-5d8b-4710-8d24-bec84470f9be" ||
                detailKey == "09865793-fae0-4cf7-95b3-c0dcd5bb7340" ||
                detailKey == "e27a1f65-e277-434f-a3e0-90f6e076ca33" ||
                detailKey == "119dbf65-1e35-4e0c-9b4a-43e63e1f34c5" ||
                detailKey == "86654a00-5dfc-430e-8b69-da3e62d8b21a" ||
                detailKey == "90ab578c-a87d-42b5-ba26-c739e7f1f5f7" ||
                detailKey == "8b05645b-38d7-460d-863e-4c4ba0c65712" ||
                detailKey == "1d326cf4-4d1b-4ea2-a61e-a8bcc8781ebb" ||
                detailKey == "b53d5d80-9864-46e3-a2f6-624ef8768754" ||
                detailKey == "7446bef4-72e0-44c9-ae3d-dad51b969098" ||
                detailKey == "e2503f7b-08e1-4277-b263-49ef6000ab8a"
                )
            {
                // Totals are shown below the rows. A summary is added only for columns present in
                // band 0, so different details end up with different totals.
                ug.DisplayLayout.Override.SummaryDisplayArea = SummaryDisplayAreas.Bottom;
                // One SummarySettings variable is reused. Each total gets the same two-decimal,
                // right-aligned format.
                SummarySettings st = null;

                // Column lookups here ignore case, so "SUM" matches the "Sum" column.
                if (ug.DisplayLayout.Bands[0].Columns.Exists("SUM"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["Sum"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }
                
                if (ug.DisplayLayout.Bands[0].Columns.Exists("CURRENCYSUM"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["CURRENCYSUM"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }

                if (ug.DisplayLayout.Bands[0].Columns.Exists("CURRENCYMARGIN"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["CURRENCYMARGIN"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }

                if (ug.DisplayLayout.Bands[0].Columns.Exists("MARGIN"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["MARGIN"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }

                if (ug.DisplayLayout.Bands[0].Columns.Exists("CURRENCYCOMMISSION"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["CURRENCYCOMMISSION"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }

                if (ug.DisplayLayout.Bands[0].Columns.Exists("COMMISSION"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["COMMISSION"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }

                // LATEDATE and DAYCOUNT are summed and formatted as numbers, the same way as the
                // money columns.
                if (ug.DisplayLayout.Bands[0].Columns.Exists("LATEDATE"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["LATEDATE"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }

                if (ug.DisplayLayout.Bands[0].Columns.Exists("DAYCOUNT"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["DAYCOUNT"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }

                if (ug.DisplayLayout.Bands[0].Columns.Exists("COST"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["COST"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }

                if (ug.DisplayLayout.Bands[0].Columns.Exists("SUMFINE"))
                {
                    st = ug.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, ug.DisplayLayout.Bands[0].Columns["SUMFINE"]);
                    st.DisplayFormat = "{0:##,##0.00#}";
                    st.Appearance.TextHAlign = HAlign.Right;
                }
            }

            // This list is not the same as the totals list above: it includes one extra key and
            // lacks two. Both lists need checking when a detail is added.
            if (detailKey == "b53d5d80-9864-46e3-a2f6-624ef8768754" || 
                detailKey == "1d326cf4-4d1b-4ea2-a61e-a8bcc8781ebb" ||
                detailKey == "44ffbcd4-7dd7-455d-a871-0bc681dd6f51" ||
                detailKey == "de44ff85-dc5f-4118-9e84-a86b1c9cc1d3" ||
                detailKey == "f48a80f6-5d8b-4710-8d24-bec84470f9be" ||
                detailKey == "e27a1f65-e277-434f-a3e0-90f6e076ca33" ||
                detailKey == "09865793-fae0-4cf7-95b3-c0dcd5bb7340" ||
                detailKey == "119dbf65-1e35-4e0c-9b4a-43e63e1f34c5" ||
                detailKey == "86654a00-5dfc-430e-8b69-da3e62d8b21a" ||
                detailKey == "90ab578c-a87d-42b5-ba26-c739e7f1f5f7" ||
                detailKey == "8b05645b-38d7-460d-863e-4c4ba0c65712" ||
                detailKey == "b809dbe2-e0e5-4aff-962b-2a3d829d232f" ||
                detailKey == "e564ffa6-40f8-4e37-9a9e-d18e6aed0e1c"
                )
            {
                // Every listed detail grid must have an EXCHANGERATE column. The master grid gets
                // the same helper call in ugeCls_OnGridInitializeLayout.
                UltraGridHelper.SetLikelyEditButtonColumnsStyle(e.Layout.Bands[0].Columns["EXCHANGERATE"], 0);
            }
        }
        #endregion

        /// <summary>
        /// Fills defaults on a newly inserted detail row: the master's currency, three classifier
        /// references and the active calculation's filter values.
        /// </summary>
        protected override void AfterDetailRowInsert(object sender, UltraGridRow row)
        {
            if (row.Cells.Exists("RefOKV"))
            {
                // The currency comes from the active master row. That row must hold a currency
                // value for the conversion to succeed.
                UltraGridRow rowCurrentCred = UltraGridHelper.GetActiveRowCells(vo.ugeCls.ugData);
                int refOKV = Convert.ToInt32(rowCurrentCred.Cells["RefOKV"].Value);
                row.Cells["RefOKV"].Value = refOKV;
            }
            // The active master data row is wrapped in Guarantee so its Regress value can be
            // passed to the three classifier lookups.
            Server.Guarantees.Guarantee guarantee = new Server.Guarantees.Guarantee(GetActiveDataRow());

            // The three lookups differ only in their classifier key. Each one runs only when the
            // detail row has the matching column.
            if (row.Cells.Exists("RefKIF"))
                row.Cells["RefKIF"].Value = Workplace.ActiveScheme.FinSourcePlanningFace.
                    GetGuaranteeClassifierRef(activeDetailObject.ObjectKey,
                                              "a531f087-b785-4ab6-8934-6f7f29ea4660",
                                              guarantee.Regress,
                                              CurrentDataSourceID);

            if (row.Cells.Exists("RefEKR"))
                row.Cells["RefEKR"].Value = Workplace.ActiveScheme.FinSourcePlanningFace.
                    GetGuaranteeClassifierRef(activeDetailObject.ObjectKey,
                                              "0c63afa9-b543-4c0c-98a9-9c290cd7ccb0",
                                              guarantee.Regress,
                                              CurrentDataSourceID);

            if (row.Cells.Exists("RefR"))
                row.Cells["RefR"].Value = Workplace.ActiveScheme.FinSourcePlanningFace.
                   GetGuaranteeClassifierRef(activeDetailObject.ObjectKey,
                                             "af4d2936-ebba-4355-8b4f-f1e05e236c88",
                                             guarantee.Regress,
                                             CurrentDataSourceID);

            // The indexer throws if this detail key was never registered. Registration happens in
            // utcDetails_SelectedTabChanged, so the tab must have been selected at least once
            // before rows are inserted.
            if (detailFilterParams[activeDetailObject.ObjectKey] != null)
            {
                foreach (DbParameterDescriptor param in detailFilterParams[activeDetailObject.ObjectKey])
                {
                    // New rows get the active calculation's EstimtDate and CalcComment, so they
                    // stay visible under the current filter after a refresh.
                    row.Cells[param.ParameterName].Value = param.Value;
                }
            }
        }

        #region Overrides of DataForm1NTemplate

        /// <summary>
        /// Checks master-level currency rules before the base checks. Deleted rows are skipped, and
        /// the first failing row ends validation with its ID in the message.
        /// </summary>
        protected override bool ValidateDataTable(DataTable table, ref string errorString, GridColumnsStates states)
        {
            if (table.Columns.Contains("RefOKV"))
            {
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        if (row.IsNull("RefOKV"))
                        {
                            errorString = string.Format("Поле 'Валюта' записи с ID = {0} не заполнено", row["ID"]);
                            return false;
                        }

                        int refOKV = Convert.ToInt32(row["RefOKV"]);
                        // Worked case: a row with RefOKV 840 and no CurrencySum fails. A rouble
                        // row (-1) with no CurrencySum passes.
                        if (refOKV != -1 && row.IsNull("CurrencySum"))
                        {
                            errorString = string.Format("Поле 'Сумма договора в валюте' записи с ID = {0} не заполнено", row["ID"]);
                            return false;
                        }
                    }
                }
            }

            // The base validation runs only after every row has passed both currency checks.
            return base.ValidateDataTable(table, ref errorString, states);
        }
        
        /// <summary>
        /// Applies the same currency-dependent activation as the master InitializeRow, but to
        /// detail rows. Each of the three cells is touched only if it exists.
        /// </summary>
        protected override void InitializeDetailRow(object sender, InitializeRowEventArgs e)
        {
            if (e.Row.Cells.Exists("RefOKV"))
            {
                UltraGridRow rowCurrentCred = UltraGridHelper.GetActiveRowCells(vo.ugeCls.ugData);
                // A new detail row with no currency takes its currency from the active master row,
                // so the editable cells match that currency.
                int refOKV = e.Row.Cells["RefOKV"].Value is DBNull ? Convert.ToInt32(rowCurrentCred.Cells["RefOKV"].Value) :
                    Convert.ToInt32(e.Row.Cells["RefOKV"].Value);
                if(e.Row.Cells.Exists("Sum"))
                    e.Row.Cells["Sum"].Activation = refOKV != -1 ? Activation.ActivateOnly : e.Row.Activation;
                if(e.Row.Cells.Exists("CurrencySum"))
                    e.Row.Cells["CurrencySum"].Activation = refOKV == -1 ? Activation.ActivateOnly : e.Row.Activation;
                    if(e.Row.Cells.Exists("ExchangeRate"))
                e.Row.Cells["ExchangeRate"].Activation = refOKV == -1 ? Activation.NoEdit : e.Row.Activation;
            }
        }

        /// <summary>
        /// Registration date first, then the base task assignment. The row must have a RegDate
        /// cell.
        /// </summary>
        public override void SetTaskId(ref UltraGridRow row)
        {
            // The registration date is set to today before the base sets the task.
            row.Cells["RegDate"].Value = DateTime.Today;
            base.SetTaskId(ref row);
 
        }
        
        #endregion
        /// <summary>
        /// Works alongside CheckVisibility, which hides two further keys on its own terms.
        /// </summary>
        internal override bool HideDetail(string detailKey)
        {
            // Only these details are shown. HideDetail returns true for every other key.
            if (detailKey == "b53d5d80-9864-46e3-a2f6-624ef8768754" ||
                detailKey == "e564ffa6-40f8-4e37-9a9e-d18e6aed0e1c" ||
                detailKey == "de44ff85-dc5f-4118-9e84-a86b1c9cc1d3" ||
                detailKey == "f48a80f6-5d8b-4710-8d24-bec84470f9be" ||
                detailKey == "c1c09e58-c013-4005-9a12-aed8f2f466fd" ||
                detailKey == "44ffbcd4-7dd7-455d-a871-0bc681dd6f51" )
            {
                return false;
            }

            return true;
        }

        #region GetCurrentPresentation
        /// <summary>
        /// Also stores the result in PresentationKey as a side effect. Without a variant, or for
        /// any other entity, GetPresentationKey decides.
        /// </summary>
        public override string GetCurrentPresentation(IEntity clsObject)
        {
            // With a variant selected, this entity always uses one fixed presentation.
            if(RefVariant > 0 && clsObject.ObjectKey == "042556fd-89a9-4b44-bc3e-2e645560a6bf")
            {
                PresentationKey = "9dd856fe-9d83-4a7a-ba32-7e823b832b58";
            }
            else
            {
            PresentationKey = GetPresentationKey();
            }
            return PresentationKey;
        }
        
        /// <summary>
        /// A rouble currency (-1) hides the currency sum, the rate and the forecast flag columns of
        /// the active detail grid. Any other value shows them. Missing columns are skipped.
        /// </summary>
        internal override void HideCurrencyColumns(int currency)
        {
            if (ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns.Exists("CurrencySum"))
                ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns["CurrencySum"].Hidden = currency == -1;
            if (ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns.Exists("ExchangeRate"))
            ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns["ExchangeRate"].Hidden = currency == -1;
            if (ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns.Exists("IsPrognozExchRate"))
            ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns["IsPrognozExchRate"].Hidden = currency == -1;
        }
        #endregion

        /// <summary>
        /// Every detail grid's toolbar manager gets this handler, but utmMain_ToolValueChanged
        /// reacts only to the "CalculationResults" key.
        /// </summary>
        protected override void DetailGridSetup(UltraGridEx ugeDetail)
        {
            base.DetailGridSetup(ugeDetail);            
            ugeDetail.utmMain.ToolValueChanged += new ToolEventHandler(utmMain_ToolValueChanged);
        }
        

        /// <summary>
        /// Asks for a comment and a date, then selects the matching combo entry, or adds one and
        /// selects it. No database rows are written here.
        /// </summary>
        public override void AddNewPlanCalculation()
        {
            string comment = string.Empty;
            DateTime estimateDate = DateTime.Now;

            // A false return from the dialog leaves the combo and its filter unchanged.
            if (!frmNewCalculate.GetCaclculationParams(ref comment, ref estimateDate))
                return;

            Percents percents = new Percents(estimateDate, comment);

            // Always works on the calculation detail's grid, whichever tab is active. It relies on
            // AfterSetDetailVisible having placed the combo on Toolbars[2].
            UltraGridEx ugeDetail = GetDetailGridEx("f48a80f6-5d8b-4710-8d24-bec84470f9be");

            UltraToolbar utm = ugeDetail.utmMain.Toolbars[2];
            ComboBoxTool cmb = utm.Tools["CalculationResults"] as ComboBoxTool;
            // The text keeps only the short date, while percents keeps the full DateTime.Now. This
            // full value is what later goes into the EstimtDate filter parameter.
            string key = String.Format(calcListDataFormat, comment, estimateDate.ToShortDateString());
            // If a calculation with the same comment and date already exists, it is selected
            // instead of adding a duplicate entry.
            int index = cmb.ValueList.FindString(key);
            if (index >= 0)
            {
                cmb.SelectedIndex = index;
                return;
            }

            // The Percents object is stored as the item's DataValue. utmMain_ToolValueChanged
            // casts it back when building the filter.
            ValueListItem item = cmb.ValueList.ValueListItems.Add(percents, key);
            // The new entry has no rows yet. Once utmMain_ToolValueChanged handles the selection,
            // rows inserted next take this date and comment through AfterDetailRowInsert.
            cmb.SelectedItem = item;
        }

        
        /// <summary>
        /// For the calculation detail, its tab is selected before the base refresh, and the Payment
        /// column is then sorted ascending through ActiveDetailGrid.
        /// </summary>
        public override void RefreshDetail(string detailKey)
        {
            if (detailKey == "f48a80f6-5d8b-4710-8d24-bec84470f9be")
            {
                UltraTab tab = GetDetailTab(detailKey);
                tab.Selected = true;
                base.RefreshDetail(detailKey);
                if (ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns.Exists("Payment"))
                    ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns["Payment"].SortIndicator = SortIndicator.Ascending;
            }
            else
                base.RefreshDetail(detailKey);

        }

        #region обработка событий

        protected override void utcDetails_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            // The base handling runs first. The per-tab state below is registered on the first
            // visit to each tab.
            base.utcDetails_SelectedTabChanged(sender, e);

            if (e.Tab == null)
                return;

            // The tab key is also the detail object key used by the other dictionary lookups in
            // this class.
            string key = e.Tab.Key;

            // All three per-tab dictionaries are filled together. Other methods rely on a key
            // existing in one only when it exists in the others.
            if (!activeCalculationIndexes.ContainsKey(key))
            {
                activeCalculationIndexes.Add(key, -1);
                detailFilters.Add(key, string.Empty);
                detailFilterParams.Add(key, null);
            }

            if (key == "f48a80f6-5d8b-4710-8d24-bec84470f9be")
            {
                // Toolbars[2] is the toolbar where AfterSetDetailVisible placed the
                // "CalculationResults" combo. A different index would give a null combo here.
                UltraToolbar utm = activeDetailGrid.utmMain.Toolbars[2];
                ComboBoxTool cmb = utm.Tools["CalculationResults"] as ComboBoxTool;
                // A stored index of -1 clears the combo, which is the state of a calculation tab
                // that has never had a selection.
                cmb.SelectedIndex = activeCalculationIndexes[key];
                cmb.ValueList.SelectedIndex = activeCalculationIndexes[key];
            }

        }

        public override void AfterSetDetailVisible()
        {
            // The indexer needs the calculation tab to exist on the details control.
            UltraTab calculationTab = vo.utcDetails.Tabs["f48a80f6-5d8b-4710-8d24-bec84470f9be"];
            // The combo and the add button are placed only if the calculation tab holds an
            // UltraGridEx as its first control.
            UltraGridEx ugeDetail = calculationTab.TabPage.Controls[0] as UltraGridEx;

            if (ugeDetail != null)
            {
                // The add button and the combo both go onto the third toolbar. The other methods
                // read the combo back from Toolbars[2].
                UltraToolbar utm = ugeDetail.utmMain.Toolbars[2];
                ButtonTool cmdAddCalcSettings = CommandService.AttachToolbarTool<ButtonTool>(new AddNewPercentCalculation(), utm);
                cmdAddCalcSettings.SharedProps.AppearancesSmall.Appearance.Image = ru.Document_Add_icon;

                ComboBoxTool cmb = new ComboBoxTool("CalculationResults");
                // DropDownList lets the user only pick existing entries. New calculations come in
                // through AddNewPlanCalculation.
                cmb.DropDownStyle = DropDownStyle.DropDownList;
                cmb.SharedProps.Width = 200;
                // The combo is registered with the toolbar manager first, so that AddTool can
                // place it by key.
                ugeDetail.utmMain.Tools.AddRange(new ToolBase[] { cmb });
                utm.Tools.AddTool("CalculationResults");
            }

        }

        /// <summary>
        /// Handles value changes from any detail toolbar manager subscribed in DetailGridSetup.
        /// Every other tool key falls through unchanged.
        /// </summary>
        void utmMain_ToolValueChanged(object sender, ToolEventArgs e)
        {
            string key = e.Tool.Key;

            switch (key)
            {
                case "CalculationResults":
                    ComboBoxTool cmb = e.Tool as ComboBoxTool;

                    // With no selection, the stored filter is kept as it was, and the detail is
                    // still refreshed below.
                    if(cmb.SelectedIndex != -1)
                    {
                        // The DataValue is the Percents object added by AddNewPlanCalculation or
                        // RefreshDetailCalculationList.
                        Percents percents = (Percents)cmb.ValueList.ValueListItems[cmb.SelectedIndex].DataValue;

                        // A calculation with no comment filters on null date and null comment with
                        // no parameters. Otherwise two positional parameters are bound in the same
                        // order as the "?" placeholders.
                        if (string.IsNullOrEmpty(percents.comment))
                        {
                            detailFilters["f48a80f6-5d8b-4710-8d24-bec84470f9be"] = " and EstimtDate is null and CalcComment is null";
                            detailFilterParams["f48a80f6-5d8b-4710-8d24-bec84470f9be"] = null;
                            activeCalculationIndexes["f48a80f6-5d8b-4710-8d24-bec84470f9be"] = cmb.SelectedIndex;
                        }
                        else
                        {
                            // Worked case: comment "Q1" with date 01.04 gives the suffix " and
                            // EstimtDate = ? and CalcComment = ?", bound to those two values in
                            // that order.
                            detailFilters["f48a80f6-5d8b-4710-8d24-bec84470f9be"] = " and EstimtDate = ? and CalcComment = ?";
                            detailFilterParams["f48a80f6-5d8b-4710-8d24-bec84470f9be"] = new DbParameterDescriptor[2] {
                                                                                                                        new DbParameterDescriptor("EstimtDate", percents.formDate),
                                                                                                                        new DbParameterDescriptor("CalcComment", percents.comment)
                                                                                                                            };

                            activeCalculationIndexes["f48a80f6-5d8b-4710-8d24-bec84470f9be"] = cmb.SelectedIndex;
                        }
                    }
                    
                    // The flag is turned off around the refresh so that reloading the detail does
                    // not rebuild the calculation combo. A rebuild would reset the selection that
                    // was just made. If RefreshDetail throws, the flag stays false.
                    IsRefreshDetailCalculationList = false;
                    RefreshDetail();
                    IsRefreshDetailCalculationList = true;
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the calculation combo for the active master row. It does nothing when there is
        /// no active row or the combo is not placed.
        /// </summary>
        protected override void RefreshDetailCalculationList(string detailKey)
        {
            DataRow activeParentRow = GetActiveDataRow();
            if (activeParentRow == null)
                return;

            UltraGridEx ugeDetail = GetDetailGridEx(detailKey);
            UltraToolbar utm = ugeDetail.utmMain.Toolbars[2];
            if (!utm.Tools.Exists("CalculationResults"))
                return;

            ComboBoxTool cmb = utm.Tools["CalculationResults"] as ComboBoxTool;
            // The list is cleared and refilled, so entries added earlier but never saved disappear
            // unless they match stored rows.
            cmb.ValueList.ValueListItems.Clear();
            Dictionary<string, Percents> list = GetPercentsCalculations(activeParentRow);
            foreach (KeyValuePair<string, Percents> pair in list)
            {
                cmb.ValueList.ValueListItems.Add(pair.Value, pair.Key);
            }

            // The text is built with the same format as the keys, so FindString can match the
            // form's own calculation.
            string formKey = string.Format(calcListDataFormat, FormComment, FormDate.ToShortDateString());
            int result = cmb.ValueList.FindString(formKey);
            // If the form's own calculation key is not in the list, the last item is selected.
            // Items are added in ascending EstimtDate order, so this is the latest calculation. On
            // an empty list the index becomes -1, which clears the selection.
            int formKeyIndex = result == -1 ? cmb.ValueList.ValueListItems.Count - 1 : result;
            cmb.SelectedIndex = formKeyIndex;
        }

        /// <summary>
        /// Returns display text mapped to Percents for every distinct date and comment pair stored
        /// for the given master row, read from the calculation detail entity's table.
        /// </summary>
        private Dictionary<string, Percents> GetPercentsCalculations(DataRow activeParentRow)
        {
            Dictionary<string, Percents> Calculations = new Dictionary<string, Percents>();

            IEntity ent = Workplace.ActiveScheme.RootPackage.FindEntityByName("f48a80f6-5d8b-4710-8d24-bec84470f9be");

            using (IDatabase dbDest = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // Only the master row's ID is bound as a parameter. The table name comes from the
                // entity's FullDBName.
                DataTable tblKindsColumnValues = (DataTable)dbDest.ExecQuery(string.Format(
                    @"select distinct EstimtDate, CalcComment from {0} where RefGrnt = ? order by EstimtDate", ent.FullDBName),
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", activeParentRow["ID"]));
                // ставим итоги в начало списка
                DataRow[] notUsedKindRow = tblKindsColumnValues.Select("EstimtDate is null");
                if (notUsedKindRow != null && notUsedKindRow.Length > 0)
                    notUsedKindRow[0]["EstimtDate"] = DateTime.MinValue;

                // An empty filter string selects all rows, sorted by EstimtDate ascending.
                foreach (DataRow row in tblKindsColumnValues.Select(string.Empty, "EstimtDate Asc"))
                {
                    // A row with no date or no comment is always listed under one fixed caption.
                    // Such rows share one entry, because CalcComment can still be null next to
                    // a non-null date.
                    if(row.IsNull("EstimtDate") || row.IsNull("CalcComment"))
                    {
                        if (!Calculations.ContainsKey("Без параметров"))
                            Calculations.Add("Без параметров", new Percents());
                    }
                    else
                    {
                        DateTime formdate = Convert.ToDateTime(row["EstimtDate"]);
                        string comment = row["CalcComment"].ToString();
                        Percents percents = new Percents(formdate, comment);
                        // The key uses the same "{0} ({1})" format that AddNewPlanCalculation and
                        // RefreshDetailCalculationList look up by text. For example, comment "Q1"
                        // dated 01.04 gives "Q1 (01.04.…)". Two rows with the same comment and the
                        // same short date would collide here.
                        Calculations.Add(String.Format(calcListDataFormat, comment, formdate.ToShortDateString()), percents);
                    }
                }
            }
            return Calculations;
        }

        /// <summary>
        /// Worked case: master value 42 gives "(&lt;ref column&gt; = 42)". The ref column is looked
        /// up by the active tab's key, and the master value is written into the text.
        /// </summary>
        private string GetQueryFilter(object masterValue)
        {
            return string.Format("({0} = {1})",
                                 DetailRefColumnNames[vo.utcDetails.ActiveTab.Key],
                                 masterValue);
        }

        protected override IDataUpdater GetDetailUpdater(IEntity activeDetailObject, object masterValue)
        {
            string detailKey = activeDetailObject.ObjectKey;
            // Details never visited have no dictionary entry, so they load with only the master
            // filter and no parameters.
            string filter = detailFilters.ContainsKey(detailKey) ? detailFilters[detailKey] : string.Empty;
            DbParameterDescriptor[] filterParams = detailFilterParams.ContainsKey(detailKey) ? detailFilterParams[detailKey] : null;
            // A negative master ID means there is no saved parent. "1 = 2" then loads an empty
            // detail set.
            if (Convert.ToInt64(masterValue) >= 0)
            {
                // Worked case: master 42 on the calculation detail gives "(<ref column> = 42) and
                // EstimtDate = ? and CalcComment = ?" together with its two parameters.
                if (!string.IsNullOrEmpty(filter))
                {
                    // The calculation filter begins with " and …", so it can only be appended
                    // after the master filter. Its parameters are passed only when that filter
                    // text is present.
                    return activeDetailObject.GetDataUpdater(GetQueryFilter(masterValue) + filter, null, filterParams);
                }
                else
                {
                    return activeDetailObject.GetDataUpdater(GetQueryFilter(masterValue), null, null);
                }
            }
            else return activeDetailObject.GetDataUpdater("1 = 2", null, null);
        }

        protected override void ugeDetail_OnClearCurrentTable(object sender)
        {
            // The delete uses the same master filter plus calculation filter as the load. This way
            // only the rows of the selected calculation are removed.
            string queryFilter = string.Format("where {0}", GetQueryFilter(GetActiveDataRow()["ID"]));
            string detailKey = activeDetailObject.ObjectKey;
            if (detailFilters.ContainsKey(detailKey))
            {
                queryFilter += detailFilters[detailKey];
            }

            // Answering No skips the delete, but the detail is still refreshed at the end.
            if (MessageBox.Show("Удалить все данные текущей таблицы?", "Удаление данных", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                            == DialogResult.Yes)
            {
                Workplace.OperationObj.Text = "Удаление данных текущей таблицы";
                // The operation indicator started here is always stopped in the finally block,
                // even if the delete query fails.
                Workplace.OperationObj.StartOperation();
                try
                {
                    using (IDatabase dbDest = Workplace.ActiveScheme.SchemeDWH.DB)
                    {
                        // The parameters are taken from detailFilterParams by indexer, which needs
                        // the detail key to have been registered on a tab visit.
                        dbDest.ExecQuery(string.Format("delete from {0} {1}",
                                                       activeDetailObject.FullDBName, queryFilter),
                                         QueryResultTypes.NonQuery, detailFilterParams[detailKey]);
                    }
                    // BeginLoadData suspends notifications and constraints while the local rows
                    // are cleared. EndLoadData restores them.
                    dsDetail.Tables[0].BeginLoadData();
                    // Changes are accepted before and after deleting so the local rows drop out
                    // without being sent as pending deletes. The server rows were already removed
                    // by the query above.
                    dsDetail.Tables[0].AcceptChanges();
                    // Delete on an unchanged row removes it outright after the first
                    // AcceptChanges. Whether this enumeration survives that depends on the ADO.NET
                    // row collection.
                    foreach (DataRow deletedrow in dsDetail.Tables[0].Rows)
                    {
                        deletedrow.Delete();
                    }
                    dsDetail.Tables[0].AcceptChanges();
                    dsDetail.Tables[0].EndLoadData();
                }
                finally
                {
                    // Runs in finally so the change buttons are reset whether or not the local
                    // clear succeeded.
                    activeDetailGrid.BurnChangesDataButtons(false);
                    Workplace.OperationObj.StopOperation();
                }
            }
            // Reloads the detail from the server with the same filters, so the grid shows what
            // remains after the delete.
            RefreshDetail(detailKey);
        }

        #endregion

    }
}
