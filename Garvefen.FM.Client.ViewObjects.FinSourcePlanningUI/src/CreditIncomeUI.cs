/*
 * Adds credit-income behaviour to the BaseCreditUI classifier view. It builds the planning toolbar
 * and keeps currency amounts, exchange rates, periods and penalty days in step as cells change in
 * the master grid and its detail grids. It also manages calculation versions for each detail.
 * Versioned details get a CalculationResults combo on their third toolbar. Picking an entry stores
 * a SQL filter and its parameters under the detail key; GetDetailUpdater appends them when
 * loading, AfterDetailRowInsert copies them into new rows and the clear-table handler deletes
 * through them. The master row's RefOKV decides which currency cells are editable or visible,
 * which server object is returned and whether the currency-difference command is shown.
 */
using System;
using System.Collections.Generic;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Garvefen.FM.Client.Common.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits;
using System.Data;
using System.Data.OleDb;
// Mono has no OleDb: the parameters go to the server as the product's own descriptors.
using OleDbParameter = Garvefen.FM.Common.DbParameterDescriptor;
using Garvefen.FM.Client.Workplace.Services;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Resources;
using System.Drawing;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    public class CreditIncomeUI : BaseCreditUI
    {
        /// <summary>
        /// Label format for calculation versions, "comment (short date)". AddNewPlanCalculation,
        /// RefreshDetailCalculationList and GetPercentsCalculations must all use it, because combo
        /// entries are matched by exact text through FindString.
        /// </summary>
        private const string calcListDataFormat = "{0} ({1})";
        /// <summary>
        /// Combo index last chosen for each detail key, restored when that detail tab is selected
        /// again; -1 means no selection.
        /// </summary>
        private Dictionary<string, int> activeCalculationIndexes = new Dictionary<string, int>();
        /// <summary>
        /// Extra SQL, starting with " and ", appended to the master filter for each detail key; an
        /// empty string means every version is shown.
        /// </summary>
        private Dictionary<string, string> detailFilters = new Dictionary<string, string>();
        /// <summary>
        /// Values for the "?" placeholders of the matching detailFilters entry, in placeholder
        /// order, or null when the filter has none. AfterDetailRowInsert also writes them into new
        /// rows by parameter name.
        /// </summary>
        private Dictionary<string, DbParameterDescriptor[]> detailFilterParams = new Dictionary<string, DbParameterDescriptor[]>();
        

        public CreditIncomeUI(IFinSourceBaseService service, string key)
            : base(service, key)
        {
            
        }

        #region Инициализация

        public override void Initialize()
        {
            // The base call runs first because the view control, its grid and the
            // "FinSourcePlanning" toolbar used below come from it.
            base.Initialize();

            #region Инициализация панелей

            Infragistics.Win.UltraWinToolbars.UltraToolbar utbEstimate = ((BaseClsView)ViewCtrl).ugeCls.utmMain.Toolbars["FinSourcePlanning"];
            // The validation command reads its rules from an embedded XML resource; the variable
            // is later reused for each calculation tool so that its icon can be set.
            var cmnValidation = CommandService.AttachToolbarTool(
                new ValidateCommand(GetConfiguration(@"Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits.CreditIncomes.CreditIncomeValidations.xml")), utbEstimate);
            cmnValidation.SharedProps.AppearancesSmall.Appearance.Image = il.Images[1];


            // The OperationsList popup is looked up by key, so the base layout must already
            // contain it or the cast fails.
            Infragistics.Win.UltraWinToolbars.PopupMenuTool ptOperationList = (Infragistics.Win.UltraWinToolbars.PopupMenuTool)
                utbEstimate.Tools["OperationsList"];

            CommandService.AttachToolbarTool(
                           new CalcAttractionPlanCommandCI("План привлечения"), utbEstimate, "OperationsList");

            CommandService.AttachToolbarTool(
                            new CalcDebtPlanCommandCI(), utbEstimate, "OperationsList");

            CommandService.AttachToolbarTool(
                           new CalcServicePlanCommandCI(), utbEstimate, "OperationsList");

            // A popup has to be registered in the toolbars manager's Tools collection before
            // OperationsList can add it by key; the penalty commands below are then attached under
            // these popups by the same key.
            var penaltyGroup = new PopupMenuTool("PenaltyWizards");
            penaltyGroup.SharedProps.Caption = "Мастер начисление пени";
            ((BaseClsView)ViewCtrl).ugeCls.utmMain.Tools.Add(penaltyGroup);
            ptOperationList.Tools.AddTool("PenaltyWizards");

            var penaltyCalculate = new PopupMenuTool("PenaltyAutocalculate");
            penaltyCalculate.SharedProps.Caption = "Автоматизированное начисление пени";
            ((BaseClsView)ViewCtrl).ugeCls.utmMain.Tools.Add(penaltyCalculate);
            ptOperationList.Tools.AddTool("PenaltyAutocalculate");

            // Расчет по долгу

            CommandService.AttachToolbarTool(
                           new CalculatePenaltiesDebtCommandCI(), utbEstimate, "PenaltyAutocalculate");

            CommandService.AttachToolbarTool(
                          new CalculatePenaltiesDebtForAllCommandCI(), utbEstimate, "PenaltyAutocalculate");

            // Расчет от ставки рефинансирования

            CommandService.AttachToolbarTool(
                          new CalculatePenaltiesPercentCreditIncomesCommand(), utbEstimate, "PenaltyAutocalculate");

            CommandService.AttachToolbarTool(
                          new CalculatePenaltiesPercentForAllCommandCI(), utbEstimate, "PenaltyAutocalculate");


            // Мастера


            CommandService.AttachToolbarTool(
                          new DebtPenaltyWizardCommandCI(), utbEstimate, "PenaltyWizards");

            CommandService.AttachToolbarTool(
                        new CIPercentPenaltyWizardCommand(), utbEstimate, "PenaltyWizards");


            // A separate image-only "Calculate" popup on the toolbar holds the interest,
            // currency-difference, debt and debt-remainder commands; each one gets the same
            // image-only style and icon.
            var calculate = new PopupMenuTool("Calculate");
            calculate.SharedProps.Caption = "Расчет";
            calculate.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
            calculate.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];
            ((BaseClsView)ViewCtrl).ugeCls.utmMain.Tools.Add(calculate);
            utbEstimate.Tools.AddTool("Calculate");

            cmnValidation = CommandService.AttachToolbarTool(
                          new CalcPercentCommandCI(), utbEstimate, "Calculate");
            cmnValidation.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
            cmnValidation.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];

            cmnValidation = CommandService.AttachToolbarTool(
                           new CalculateCurrencyDiffCommand("5e7be224-5eb5-47bb-bcd0-3df5d0726439"), utbEstimate, "Calculate");
            cmnValidation.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
            cmnValidation.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];

              cmnValidation = CommandService.AttachToolbarTool(
                         new CalculateDebtCommand(), utbEstimate, "Calculate");
              cmnValidation.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
              cmnValidation.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];

              cmnValidation = CommandService.AttachToolbarTool(
                         new FillDebtRemainderCommand(), utbEstimate, "Calculate");
              cmnValidation.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
              cmnValidation.SharedProps.AppearancesSmall.Appearance.Image = il.Images[0];

            // Перенос Варианта
              cmnValidation = CommandService.AttachToolbarTool(
                          new CreditCIVariantTransfer(), utbEstimate);
              cmnValidation.SharedProps.AppearancesSmall.Appearance.Image = ru.transfert;


            ((BaseClsView)ViewCtrl).ugeCls.OnInitializeRow += ugeCls_OnInitializeRow;
            ((BaseClsView)ViewCtrl).ugeCls.OnGridInitializeLayout += ugeCls_OnGridInitializeLayout;
            ((BaseClsView)ViewCtrl).ugeCls.OnBeforeCellDeactivate += ugeCls_OnBeforeCellDeactivate;
            ((BaseClsView)ViewCtrl).ugeCls.ugData.AfterCellUpdate += uge_AfterCellUpdate;

            ((BaseClsView)ViewCtrl).ugeCls.OnAfterRowActivate += ugeCls_OnAfterRowActivate;

            // Both tab handlers return early on an empty tab page and otherwise only read its
            // first control.
            DetailsSelectedTabChanging += CreditIncomeUI_DetailsSelectedTabChanging;
            DetailsSelectedTabChanged += CreditIncomeUI_DetailsSelectedTabChanged;
            #endregion
       }

        void ugeCls_OnBeforeCellDeactivate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs as the active master cell loses focus. Leaving PercentRate recalculates
            // CreditPercent, so the stored percent follows the rate.
            UltraGridCell currCell = ((BaseClsView)ViewCtrl).ugeCls.ugData.ActiveCell;

            if (String.Compare(currCell.Column.Key, "PercentRate", true) == 0)
            {
                // An empty StartDate becomes DateTime.MinValue and an empty PercentRate becomes
                // -1; either sentinel skips the calculation.
                DateTime fromDate = String.IsNullOrEmpty(currCell.Row.Cells["StartDate"].Text) ? DateTime.MinValue : Convert.ToDateTime(currCell.Row.Cells["StartDate"].Value);
                decimal intPercenRate = currCell.Row.Cells["PercentRate"].Value is DBNull ? -1 : Convert.ToDecimal(currCell.Row.Cells["PercentRate"].Value);

                if (intPercenRate >= 0 && fromDate != DateTime.MinValue)
                {
                    // CreditPercent is the value GetCBPercent gives for the start date multiplied
                    // by PercentRate; for example 8 and 1.5 give 12.
                    decimal pc = GetCBPercent(fromDate);

                    currCell.Row.Cells["CreditPercent"].Value = pc * intPercenRate;
                }
            }
        }

        void ugeCls_OnGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
        }

        void ugeCls_OnInitializeRow(object sender, InitializeRowEventArgs e)
        {
            var row = e.Row;
     
            // Only data rows are coloured and locked; group-by and other non-data rows keep their
            // appearance but still go through SetContractStatus.
            if (row.IsDataRow)
            {
                // White is kept when RefSStatusPlan is empty or outside 0–5; statuses 2, 3 and 4
                // share light grey.
                var color = Color.White;

                if (!(row.Cells["RefSStatusPlan"].Value is DBNull))
                {
                    switch (Convert.ToInt32(row.Cells["RefSStatusPlan"].Value))
                    {
                        case 0:
                            color = Color.LightGreen;
                            break;
                        case 1:
                            color = Color.Orange;
                            break;
                        case 2:
                            color = Color.LightGray;
                            break;
                        case 3:
                            color = Color.LightGray;
                            break;
                        case 4:
                            color = Color.LightGray;
                            break;
                        case 5:
                            color = Color.Pink;
                            break;
                    }
                }

                row.Appearance.BackColor = color;

               if (!(row.Cells["RefOKV"].Value is DBNull))
               {                
                    // RefOKV -1 leaves Sum at the row's activation, disables CurrencySum and makes
                    // ExchangeRate read-only. Any other value disables Sum and opens CurrencySum
                    // and ExchangeRate instead, since Sum is then derived from them in
                    // uge_AfterCellUpdate.
                    int refCurrency = Convert.ToInt32(row.Cells["RefOKV"].Value);

                    e.Row.Cells["Sum"].Activation = refCurrency != -1 ? Activation.Disabled : e.Row.Activation;
                    e.Row.Cells["CurrencySum"].Activation = refCurrency == -1 ? Activation.Disabled : e.Row.Activation;
                    e.Row.Cells["ExchangeRate"].Activation = refCurrency == -1 ? Activation.NoEdit : e.Row.Activation;

                    // CreditPercent is editable only while PercentRate is empty; otherwise
                    // ugeCls_OnBeforeCellDeactivate computes it.
                    e.Row.Cells["CreditPercent"].Activation = row.Cells["PercentRate"].Value is DBNull ? e.Row.Activation : Activation.Disabled;
                }
            }

            SetContractStatus(row);
        }

        /// <summary>
        /// Writes the inclusive day count of the period to CurrencyBorrow and a period class to
        /// RefSCreditPeriod. Years are rounded to two places, so 366 days gives 1.0027 → 1.00 →
        /// class 1, while 367 days gives 1.0055 → 1.01 → class 2. Periods over 30 years leave class
        /// 0.
        /// </summary>
        private static void ChangePeriod(DateTime startDate, DateTime endDate, UltraGridRow row)
        {
            int queryRow = 0;

            int dayCount = (endDate - startDate).Days + 1;

            // Rounding happens before the comparisons, so the thresholds apply to the two-place
            // value rather than the exact ratio.
            double years = Math.Round(dayCount / 365.0, 2, MidpointRounding.AwayFromZero);

            if (years <= 1)
            {
                queryRow = 1;
            }
            else if (years > 1 && years <= 5)
            {
                queryRow = 2;
            }
            else if (years > 5 && years <= 30)
            {
                queryRow = 3;
            }
            row.Cells["CurrencyBorrow"].Value = dayCount;
            row.Cells["RefSCreditPeriod"].Value = queryRow;
        }

        #endregion

        #region Обработчики событий UltraWinGrid

        protected override void OnDetailGridInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            base.OnDetailGridInitializeLayout(sender, e);

            var grid = (UltraGrid)sender;

            // The tab key is found by walking four parents up from the grid to its
            // UltraTabPageControl; the cast depends on that exact nesting of controls.
            var presentationKey = ((UltraTabPageControl)((UltraGrid)sender).Parent.Parent.Parent.Parent).Tab.Key;

            // For these detail keys a Sum total is shown at the bottom of the band. The Sum column
            // must exist, while CURRENCYSUM, COST and DayCount are totalled only when present.
            if (presentationKey == "fa3aea1c-e4eb-4fbf-9de4-934caa850749" || //F_A_FactDebtCredit
                presentationKey == "b8f32e48-4c65-4e1a-9b16-70bf57648734" || //F_F_PaymentOfDebts
                presentationKey == "0e4d071b-8961-44a5-abb8-9facf5f7703c" || //F_A_FactDebt
                presentationKey == "74f8b77c-84fa-4a49-96f2-8dd966128091" || //D_D_Planning
                presentationKey == "c6bb91cb-b301-4b0f-97e7-b4985985ead7" || //D_E_Planning
                presentationKey == "ae4a780e-c1a0-417c-a62a-ed163d2dbc11" || //F_B_Planning
                presentationKey == "b0e4e16d-0b63-4c63-b19c-13b520fe795b" || //F_C_Planning
                presentationKey == "a44e4af5-214e-44e3-b523-d30fcb09e500" || //F_F_Planning
                presentationKey == "389e43c5-dd23-45d6-bc00-73f9ef0eca71" || //D_F_Planning
                presentationKey == "f2bf5a02-6f76-4aa5-ae0f-0b4778072432" || //F_A_FactAttract
                presentationKey == "5e7be224-5eb5-47bb-bcd0-3df5d0726439" || //F_G_D_PlanningDebt
                presentationKey == "05597386-a326-45a5-9fab-6d3ed62e66a3" ||
                presentationKey == "3d9f981c-db4a-4cbf-8b62-bda21cb09014")
            {
                grid.DisplayLayout.Override.SummaryDisplayArea = SummaryDisplayAreas.Bottom;

                SummarySettings summarySetting;

                summarySetting = grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["Sum"]);

                // Shows group separators and two to three decimals, e.g. 1234567.5 appears as
                // "1,234,567.50".
                summarySetting.DisplayFormat = "{0:##,##0.00#}";
                summarySetting.Appearance.TextHAlign = HAlign.Right;

                if (grid.DisplayLayout.Bands[0].Columns.Exists("CURRENCYSUM"))
                {
                    summarySetting = grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["CURRENCYSUM"]);

                    summarySetting.DisplayFormat = "{0:##,##0.00#}";
                    summarySetting.Appearance.TextHAlign = HAlign.Right;
                }

                if (grid.DisplayLayout.Bands[0].Columns.Exists("COST"))
                {
                    summarySetting = grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["COST"]);

                    summarySetting.DisplayFormat = "{0:##,##0.00#}";
                    summarySetting.Appearance.TextHAlign = HAlign.Right;
                }

                if (grid.DisplayLayout.Bands[0].Columns.Exists("DayCount"))
                {
                    summarySetting = grid.DisplayLayout.Bands[0].Summaries.Add(SummaryType.Sum, grid.DisplayLayout.Bands[0].Columns["DayCount"]);

                    // Day counts are whole numbers, so their total has no decimals.
                    summarySetting.DisplayFormat = "{0:##,##0}";
                    summarySetting.Appearance.TextHAlign = HAlign.Right;
                }
                
            }

            if (presentationKey == "389e43c5-dd23-45d6-bc00-73f9ef0eca71" || //D_F_Planning
                presentationKey == "fa3aea1c-e4eb-4fbf-9de4-934caa850749" || //F_A_FactDebtCredit
                presentationKey == "b8f32e48-4c65-4e1a-9b16-70bf57648734" || //F_F_PaymentOfDebts
                presentationKey == "0e4d071b-8961-44a5-abb8-9facf5f7703c" || //F_A_FactDebt
                presentationKey == "74f8b77c-84fa-4a49-96f2-8dd966128091" || //D_D_Planning
                presentationKey == "c6bb91cb-b301-4b0f-97e7-b4985985ead7" || //D_E_Planning
                presentationKey == "ae4a780e-c1a0-417c-a62a-ed163d2dbc11" || //F_B_Planning
                presentationKey == "b0e4e16d-0b63-4c63-b19c-13b520fe795b" || //F_C_Planning
                presentationKey == "a44e4af5-214e-44e3-b523-d30fcb09e500" || //F_F_Planning
                presentationKey == "f2bf5a02-6f76-4aa5-ae0f-0b4778072432") //F_A_FactAttract
            {
                // The ExchangeRate column gets the edit-button style here; its button clicks are
                // handled in ugeDetail_OnClickCellButton, which opens the rate selection.
                UltraGridHelper.SetLikelyEditButtonColumnsStyle(grid.DisplayLayout.Bands[0].Columns["EXCHANGERATE"],0);
            }

            // This check uses the active detail object's key, not the tab key read above, to sort
            // that detail by FactDate ascending.
            if (activeDetailObject.ObjectKey == "0e4d071b-8961-44a5-abb8-9facf5f7703c")
            {
                e.Layout.Bands[0].Columns["FactDate"].SortIndicator = SortIndicator.Ascending;
            }
          
        }

        protected override void ugDetailData_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // Changes in rows that are not fully editable are ignored, so no derived value is
            // written into locked rows.
            if (e.Cell.Row.Activation != Activation.AllowEdit)
            {
                return;
            }

            #region Обработка продолжительности действия договоров

            UltraGridCell currCell = e.Cell;

            // For this one detail, changing either contract date recalculates DayCount
            // inclusively, e.g. 1st to 10th of a month gives 10. A value that fails to parse stays
            // MinValue and leaves DayCount as it was.
            if (activeDetailObject.ObjectKey == "b8f32e48-4c65-4e1a-9b16-70bf57648734")
            {
                if (String.Compare(currCell.Column.Key, "STARTDATE", true) == 0 || String.Compare(currCell.Column.Key, "ENDDATE", true) == 0)
                {
                    DateTime startDate = DateTime.MinValue;
                    DateTime endDate = DateTime.MinValue;

                    DateTime.TryParse(currCell.Row.Cells["STARTDATE"].Value.ToString(), out startDate);
                    DateTime.TryParse(currCell.Row.Cells["ENDDATE"].Value.ToString(), out endDate);

                    if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
                    {
                       currCell.Row.Cells["DayCount"].Value = (endDate - startDate).Days + 1;
                    }
                }
            }


            decimal valueOfСurrency = 0;
            decimal valueOfRate = 0;

            // In a foreign currency (RefOKV not -1), Sum becomes CurrencySum × ExchangeRate, e.g.
            // 1000 × 92.5 = 92500. An empty or zero amount or rate leaves Sum unchanged.
            if (String.Compare(e.Cell.Column.Key, "CURRENCYSUM", true) == 0 || String.Compare(e.Cell.Column.Key, "EXCHANGERATE", true) == 0)
            {
                if (!(e.Cell.Row.Cells["CurrencySum"].Value is DBNull))
                {
                    valueOfСurrency = Convert.ToDecimal(e.Cell.Row.Cells["CurrencySum"].Value);
                }

                if (!(e.Cell.Row.Cells["ExchangeRate"].Value is DBNull))
                {
                    valueOfRate = Convert.ToDecimal(e.Cell.Row.Cells["ExchangeRate"].Value);
                }

                if (!(e.Cell.Row.Cells["RefOKV"].Value is DBNull) && Convert.ToInt32(e.Cell.Row.Cells["RefOKV"].Value) != -1 && valueOfСurrency != 0 && valueOfRate != 0)
                {
                    e.Cell.Row.Cells["Sum"].Value = valueOfСurrency * valueOfRate;
                }
            }



            if (String.Compare(e.Cell.Column.Key, "REFOKV", true) == 0)
            {
                // Choosing a currency other than -1 shows the currency-difference command and
                // tries to fill ExchangeRate.
                if (!(e.Cell.Value is DBNull) && Convert.ToInt32(e.Cell.Value) != -1)
                {

                    CalculateCurrencyDiffVisible(true);

                    using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
                    {

                        // The rate fixed for today's date is tried first; a zero result falls back
                        // to the rate selection below.
                        string queryText = "select ExchangeRate from d_S_ExchangeRate where RefOKV = ? and DateFixing = ?";

                        decimal rate = Convert.ToDecimal(db.ExecQuery(queryText, QueryResultTypes.Scalar,
                                                                      new DbParameterDescriptor("RefOKV", e.Cell.Value),
                                                                      new DbParameterDescriptor("DateFixing", DateTime.Today)));

                        if (rate != 0)
                        {
                            e.Cell.Row.Cells["ExchangeRate"].Value = rate;
                        }
                        else
                        {
                            // The selection is offered only when at least one rate exists for the
                            // currency; with none, ExchangeRate is left as it was.
                            int countRow = Convert.ToInt32(db.ExecQuery("select Count(ID) from d_S_ExchangeRate where RefOKV = ?",
                                QueryResultTypes.Scalar, new DbParameterDescriptor("RefOKV", e.Cell.Value)));

                            if (countRow > 0)
                            {
                                object[] userData = new object[2];

                                // userData gets values in the order of the requested columns:
                                // index 0 is EXCHANGERATE and index 1 is IsPrognozExchRate.
                                if (GetExchangeRate(Convert.ToInt32(e.Cell.Value), new string[] { "EXCHANGERATE", "IsPrognozExchRate" }, ref userData))
                                {
                                    e.Cell.Row.Cells["IsPrognozExchRate"].Value = userData[1];
                                    e.Cell.Row.Cells["EXCHANGERATE"].Value = userData[0];

                                    // An empty CurrencySum is seeded from Sum so that the foreign
                                    // amount is not left blank.
                                    if (e.Cell.Row.Cells["CurrencySum"].Value is DBNull && !(e.Cell.Row.Cells["Sum"].Value is DBNull))
                                    {
                                        e.Cell.Row.Cells["CurrencySum"].Value = e.Cell.Row.Cells["Sum"].Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            #endregion
        }

        public override void AfterSetDetailVisible()
        {
            // Only details with versions get the version controls; others keep the base toolbars.
            if (!DetailHasVersions(ActiveDetailKey))
                return;

            UltraTab detailTab = vo.utcDetails.Tabs[ActiveDetailKey];

            UltraGridEx ugDetail = detailTab.TabPage.Controls[0] as UltraGridEx;

            if (ugDetail != null)
            {
                // The version button and the CalculationResults combo go on the detail grid's
                // third toolbar; every later lookup of the combo uses index 2 and this key.
                UltraToolbar utbRef = ugDetail.utmMain.Toolbars[2];

                CommandService.AttachToolbarTool<ButtonTool>(
                    new AddNewPercentCalculation(), utbRef).
                    SharedProps.AppearancesSmall.Appearance.Image = ru.Document_Add_icon;

                var comboTool = new ComboBoxTool("CalculationResults");
                comboTool.DropDownStyle = DropDownStyle.DropDown;
                comboTool.SharedProps.Width = 200;
                ugDetail.utmMain.Tools.AddRange(new ToolBase[] { comboTool });
                
                utbRef.Tools.AddTool("CalculationResults");
            }
        }

        public void SetCalculationList()
        {
            // Same setup as AfterSetDetailVisible, but it returns once the combo exists, so
            // calling it on every tab change adds the tools only once.
            if (!DetailHasVersions(ActiveDetailKey))
                return;

            UltraTab detailTab = vo.utcDetails.Tabs[ActiveDetailKey];

            UltraGridEx ugDetail = detailTab.TabPage.Controls[0] as UltraGridEx;

            if (ugDetail != null)
            {
                UltraToolbar utbRef = ugDetail.utmMain.Toolbars[2];
                if (utbRef.Tools.Exists("CalculationResults"))
                    return;

                CommandService.AttachToolbarTool<ButtonTool>(
                    new AddNewPercentCalculation(), utbRef).
                    SharedProps.AppearancesSmall.Appearance.Image = ru.Document_Add_icon;

                var comboTool = new ComboBoxTool("CalculationResults");
                comboTool.DropDownStyle = DropDownStyle.DropDown;
                comboTool.SharedProps.Width = 200;
                ugDetail.utmMain.Tools.AddRange(new ToolBase[] {comboTool});

                utbRef.Tools.AddTool("CalculationResults");
            }
        }

        public override void AddNewPlanCalculation()
        {
            string comment = string.Empty;
            DateTime startDate = DateTime.Now;

            // The dialog returns the comment and start date for a new version; nothing happens if
            // it is cancelled.
            if (frmNewCalculate.GetCaclculationParams(ref comment, ref startDate))
            {
                VersionParams vr = new VersionParams(startDate, comment);

                UltraGridEx ugDetail = GetDetailGridEx(ActiveDetailKey);

                UltraToolbar utbRef = ugDetail.utmMain.Toolbars[2];

                ComboBoxTool comboTool = (utbRef.Tools["CalculationResults"] as ComboBoxTool);

                // A version whose label is already in the list is selected rather than added
                // again. A new one is stored with its VersionParams as the item's data value,
                // which utmMain_ToolValueChanged reads back.
                string formText = String.Format(calcListDataFormat, comment, startDate.ToShortDateString());

                int newCalculationIndex = comboTool.ValueList.FindString(formText);

                if (newCalculationIndex >= 0)
                {
                    comboTool.SelectedIndex = newCalculationIndex;
                }
                else
                {
                    ValueListItem newItem = comboTool.ValueList.ValueListItems.Add(vr, formText);
                    comboTool.SelectedItem = newItem;
                }
            }
            
        }

        /// <summary>
        /// Обработчик события - Возможность менять данные по грид
        /// </summary>
        void uge_AfterCellUpdate(object sender, CellEventArgs e)
        {   
            // Handles cell edits in the master grid and skips rows that are not fully editable.
            if (e.Cell.Row.Activation != Activation.AllowEdit)
                return;

            decimal valueOfСurrency = 0;
            decimal valueOfRate = 0;

            // Same currency rule as in the detail grid: a foreign-currency row gets Sum =
            // CurrencySum × ExchangeRate when both are non-zero.
            if (String.Compare(e.Cell.Column.Key, "CURRENCYSUM", true) == 0 || String.Compare(e.Cell.Column.Key, "EXCHANGERATE", true) == 0)
            {
                if (!(e.Cell.Row.Cells["CurrencySum"].Value is DBNull))
                {
                    valueOfСurrency = Convert.ToDecimal(e.Cell.Row.Cells["CurrencySum"].Value);
                }

                if (!(e.Cell.Row.Cells["ExchangeRate"].Value is DBNull))
                {
                    valueOfRate = Convert.ToDecimal(e.Cell.Row.Cells["ExchangeRate"].Value);
                }

                if (!(e.Cell.Row.Cells["RefOKV"].Value is DBNull) && Convert.ToInt32(e.Cell.Row.Cells["RefOKV"].Value) != -1 && valueOfСurrency != 0 && valueOfRate != 0)
                {
                    e.Cell.Row.Cells["Sum"].Value = valueOfСurrency * valueOfRate;
                }
            }

            if (String.Compare(e.Cell.Column.Key, "REFOKV", true) == 0)
            {
                // Same exchange-rate lookup as in the detail grid: today's fixed rate first, then
                // the rate selection if any rate exists for the currency.
                if (!(e.Cell.Value is DBNull) && Convert.ToInt32(e.Cell.Value) != -1)
                {

                    CalculateCurrencyDiffVisible(true);

                    using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
                    {

                        string queryText = "select ExchangeRate from d_S_ExchangeRate where RefOKV = ? and DateFixing = ?";

                        decimal rate = Convert.ToDecimal(db.ExecQuery(queryText, QueryResultTypes.Scalar,
                                                                      new OleDbParameter("RefOKV", e.Cell.Value),
                                                                      new OleDbParameter("DateFixing", DateTime.Today)));

                        if (rate != 0)
                        {
                            e.Cell.Row.Cells["ExchangeRate"].Value = rate;
                        }
                        else
                        {
                            int countRow = Convert.ToInt32(db.ExecQuery("select Count(ID) from d_S_ExchangeRate where RefOKV = ?",
                                QueryResultTypes.Scalar, new OleDbParameter("RefOKV", e.Cell.Value)));

                            if (countRow > 0)
                            {
                                object[] userData = new object[2];

                                if (GetExchangeRate(Convert.ToInt32(e.Cell.Value), new string[] {"EXCHANGERATE", "IsPrognozExchRate"}, ref userData))
                                {
                                    e.Cell.Row.Cells["IsPrognozExchRate"].Value = userData[1];
                                    e.Cell.Row.Cells["EXCHANGERATE"].Value = userData[0];

                                    if (e.Cell.Row.Cells["CurrencySum"].Value is DBNull && !(e.Cell.Row.Cells["Sum"].Value is DBNull))
                                    {
                                        e.Cell.Row.Cells["CurrencySum"].Value = e.Cell.Row.Cells["Sum"].Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            UltraGridCell currCell = e.Cell;

            // Changing the start, end or renewal date reclassifies the period. RenewalDate wins
            // when it parses; an empty cell becomes an empty string through DBNull.ToString, fails
            // to parse and falls back to ENDDATE.
            if (String.Compare(currCell.Column.Key, "STARTDATE", true) == 0 || String.Compare(currCell.Column.Key, "ENDDATE", true) == 0 || String.Compare(currCell.Column.Key, "RenewalDate", true) == 0)
            {
                DateTime startDate = DateTime.MinValue;
                DateTime endDate = DateTime.MinValue;

                DateTime.TryParse(currCell.Row.Cells["STARTDATE"].Value.ToString(), out startDate);
                if (!DateTime.TryParse(currCell.Row.Cells["RenewalDate"].Value.ToString(), out endDate))
                    DateTime.TryParse(currCell.Row.Cells["ENDDATE"].Value.ToString(), out endDate);

                if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
                {
                    ChangePeriod(startDate, endDate, currCell.Row);
                }
            }


            // LateDate is the plain difference of the penalty dates, without the +1 used for
            // DayCount: 1st to 10th gives 9.
            if (String.Compare(e.Cell.Column.Key, "StartPenaltyDate", true) == 0
                || String.Compare(e.Cell.Column.Key, "EndPenaltyDate", true) == 0)
            {

                DateTime startPenaltyDate = DateTime.MinValue;
                DateTime endPenaltyDate = DateTime.MinValue;

                DateTime.TryParse(e.Cell.Row.Cells["StartPenaltyDate"].Value.ToString(), out startPenaltyDate);
                DateTime.TryParse(e.Cell.Row.Cells["EndPenaltyDate"].Value.ToString(), out endPenaltyDate);

                if (startPenaltyDate != DateTime.MinValue && endPenaltyDate != DateTime.MinValue)
                {
                    e.Cell.Row.Cells["LateDate"].Value = (endPenaltyDate - startPenaltyDate).Days;
                }
            }

            // Changing the plan status reapplies the contract-status handling at once, the same
            // way row initialization does.
            if (String.Compare(e.Cell.Column.Key, "RefSStatusPlan", true) == 0)
                SetContractStatus(e.Cell.Row);
        }

        protected override void ugeDetail_OnClickCellButton(object sender, CellEventArgs e)
        {
            // The key is mapped to its source column name before comparison, so the match does not
            // depend on how the grid renamed the column.
            if (String.Compare(UltraGridEx.GetSourceColumnName(e.Cell.Column.Key), "EXCHANGERATE", true) == 0)
            {
                if (e.Cell.Row.Cells["REFOKV"].Value is DBNull)
                    return;
                int currency = Convert.ToInt32(e.Cell.Row.Cells["REFOKV"].Value);

                object[] userData = new object[2];

                // The rate selection opens before the row's activation is checked, so on a locked
                // row its result is discarded.
                if (GetExchangeRate(currency, new string[] { "EXCHANGERATE", "IsPrognozExchRate" }, ref userData))
                {
                    if (e.Cell.Row.Activation != Activation.AllowEdit)
                        return;

                    e.Cell.Row.Cells["IsPrognozExchRate"].Value = userData[1];
                    e.Cell.Row.Cells["EXCHANGERATE"].Value = userData[0];

                    if (e.Cell.Row.Cells["CurrencySum"].Value is DBNull && !(e.Cell.Row.Cells["Sum"].Value is DBNull))
                    {
                        e.Cell.Row.Cells["CurrencySum"].Value = e.Cell.Row.Cells["Sum"].Value;
                    }
                }
            }
            else if (String.Compare(UltraGridEx.GetSourceColumnName(e.Cell.Column.Key), "RefColltrlObjects", true) == 0)
            {
                var modalClsManager = new ModalClsManager(Workplace);

                object retVal = null;
                DataTable tempDataTable = new DataTable();

                // Opens a modal classifier picker. On confirmation only the first returned row is
                // used, and its ID, name and cost are copied into the detail row.
                if (modalClsManager.ShowClsModal("61e45c14-66d9-4c1c-be62-31f55d2596a1", -1, CurrentDataSourceID, CurrentDataSourceYear, ref retVal, ref tempDataTable))
                {
                    e.Cell.Row.Cells["RefColltrlObjects"].Value = tempDataTable.Rows[0]["ID"];
                    e.Cell.Row.Cells["Name"].Value = tempDataTable.Rows[0]["Name"];
                    e.Cell.Row.Cells["Cost"].Value = tempDataTable.Rows[0]["Cost"];

                    // The note always carries the address and adds the area only when it is
                    // present.
                    e.Cell.Row.Cells["Note"].Value = (tempDataTable.Rows[0].IsNull("Area")
                                                          ? string.Format("По адресу {0}",
                                                                          tempDataTable.Rows[0]["Address"])
                                                          : string.Format("По адресу {0}, площадью {1}",
                                                                          tempDataTable.Rows[0]["Address"],
                                                                          tempDataTable.Rows[0]["Area"]));
                }
            }
            else
            {
                // All other cell buttons keep the base behaviour.
                base.ugeDetail_OnClickCellButton(sender, e);
            }
        }
        #endregion

        #region Обработчики событий UltraTabControl

        private void CreditIncomeUI_DetailsSelectedTabChanging(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangingEventArgs e)
        {
            if(e.Tab == null)
            { return; }

            if(e.Tab.TabPage.Controls.Count == 0)
            {
                return;
            }

            Control c = (Control) e.Tab.TabPage.Controls[0];
        }

        private void CreditIncomeUI_DetailsSelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
        {

            if(e.Tab.TabPage.Controls.Count == 0)
            {
                return;
            }

            Control c = (Control)e.Tab.TabPage.Controls[0];
        }
        
        protected override void InitializeDetailRow(object sender, InitializeRowEventArgs e)
        {
            if(e.Row.Cells.Exists("RefOKV"))
            {
                // Detail rows take their currency from the active master row, not from their own
                // data, and apply the same Sum/CurrencySum/ExchangeRate locking as the master
                // grid.
                UltraGridRow leadRow = UltraGridHelper.GetActiveRowCells(((BaseClsView)ViewCtrl).ugeCls.ugData);

                int currency = Convert.ToInt32(leadRow.Cells["RefOKV"].Value);

                e.Row.Cells["Sum"].Activation = currency != -1 ? Activation.Disabled : e.Row.Activation;
                e.Row.Cells["CurrencySum"].Activation = currency == -1 ? Activation.Disabled : e.Row.Activation;
                e.Row.Cells["ExchangeRate"].Activation = currency == -1 ? Activation.NoEdit : e.Row.Activation;
            }
        }

        #endregion

        #region Методы

        #region Поверки

        /// <summary>
        /// Метод проверки данных
        /// </summary>
        protected override bool ValidateDataTable(DataTable table, ref string errorString, GridColumnsStates states)
        {
            // Tables without RefOKV go straight to base validation.
            if (table.Columns.Contains("RefOKV"))
            {
                foreach (DataRow row in table.Rows)
                {
                    // Deleted rows are skipped because reading a field of a deleted DataRow throws
                    // DeletedRowInaccessibleException.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        int currency =  Convert.ToInt32(row["RefOKV"]);

                        // A foreign-currency row must have CurrencySum. The first offending row
                        // stops validation and its ID goes into the message; base checks run only
                        // when no row fails.
                        if(currency != -1 && row.IsNull("CurrencySum"))
                        {
                            errorString = String.Format("Поле 'Сумма договора в валюте' записи с ID = {0} не заполнено", row["ID"]);

                            return false;
                        }
                    }
                }
            }
            return base.ValidateDataTable(table, ref errorString, states);
        }


        #endregion

        public override FinSourcePlanningServer GetFinSourcePlanningServer()
        {
            // The server object follows the active master row: a foreign-currency server when
            // RefOKV is not -1, the plain incomes server otherwise.
            UltraGridRow leadRow = UltraGridHelper.GetActiveRowCells(((BaseClsView)ViewCtrl).ugeCls.ugData);

            int currency = Convert.ToInt32(leadRow.Cells["RefOKV"].Value);

            if (currency != -1)
            {
                return FinSourcePlanningServer.GetCurrencyPlaningIncomesServer();
            }
            else
            {
                return FinSourcePlanningServer.GetPlaningIncomesServer();
            }
        }

        protected override bool SaveDetailData(UltraGridEx gridEx)
        {
            // The result is the base save's result, unchanged.
            if(base.SaveDetailData(gridEx))
            {

                return true;
            }

            return false;
        }

        protected override string t_S_FactAttract
        {
            get { return "f2bf5a02-6f76-4aa5-ae0f-0b4778072432"; }
        }

        protected override string t_S_FactDebt
        {
            get { return "0e4d071b-8961-44a5-abb8-9facf5f7703c"; }
        }

        /// <summary>
        /// This key is the same detail key that HasFactAttractionData queries.
        /// </summary>
        protected override string a_S_FactAttract
        {
            get { return "16dcd75b-6fca-4a12-aad7-e942a35defa2"; }
        }

        protected override string a_S_FactDebt
        {
            get { return "ac92f6b5-3fb3-47ff-82f5-a31f0d0dd672"; }
        }


        private void CalculateCurrencyDiffVisible(bool visible)
        {
            // The command is found by key in the toolbars manager that owns the
            // "FinSourcePlanning" toolbar; the cast expects a ButtonTool.
            UltraToolbar tlbMain = ((BaseClsView)ViewCtrl).ugeCls.utmMain.Toolbars["FinSourcePlanning"];
            ButtonTool cmdCalculateCurrencyDiff = (ButtonTool) tlbMain.ToolbarsManager.Tools["CalculateCurrencyDiffCommand"];

            cmdCalculateCurrencyDiff.SharedProps.Visible = visible;
        }

        public override void CheckClassifierPermissions()
        {
            base.CheckClassifierPermissions();

            // Each right is checked first on FinSourcePlaning and, only if denied there, on
            // CreditIncomes, so either object can grant it.
            allowAddRecord = um.CheckPermissionForSystemObject("FinSourcePlaning", 27002, false);
            allowClearClassifier = um.CheckPermissionForSystemObject("FinSourcePlaning", 27005, false);
            allowDelRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", 27003, false);
            allowEditRecords = um.CheckPermissionForSystemObject("FinSourcePlaning", 27004, false);
            allowImportClassifier = um.CheckPermissionForSystemObject("FinSourcePlaning", 27006, false);

            if (!allowAddRecord)
                allowAddRecord = um.CheckPermissionForSystemObject("CreditIncomes", 28002, false);
            if (!allowClearClassifier)
                allowClearClassifier = um.CheckPermissionForSystemObject("CreditIncomes", 28005, false);
            if (!allowDelRecords)
                allowDelRecords = um.CheckPermissionForSystemObject("CreditIncomes", 28003, false);
            if (!allowEditRecords)
                allowEditRecords = um.CheckPermissionForSystemObject("CreditIncomes", 28004, false);
            if (!allowImportClassifier)
                allowImportClassifier = um.CheckPermissionForSystemObject("CreditIncomes", 28006, false);

            // The view becomes read-only when add, delete, edit and import are all denied; the
            // clear right does not count here.
            if ((!allowAddRecord) && (!allowDelRecords) && (!allowEditRecords) && (!allowImportClassifier))
            {
                viewOnly = true;
            }
            else
            {
                viewOnly = false;
            }
        }

        protected override void ugeCls_OnAfterRowActivate(object sender, EventArgs e)
        {
            base.ugeCls_OnAfterRowActivate(sender, e);

            UltraGridRow activeRow = UltraGridHelper.GetActiveRowCells(((BaseClsView)ViewCtrl).ugeCls.ugData);

            // A new, unsaved master row with an empty ID leaves the command's visibility as it
            // was.
            if (activeRow.Cells["ID"].Value is DBNull)
            { return; }

            DataRow dataRow = GetActiveDataRow();
            
            if (dataRow == null)
            { return; }

            // The currency-difference command is shown only for rows whose RefOKV is not -1.
            Boolean existsCurrency = (Convert.ToInt32(dataRow["RefOKV"]) == -1);

            CalculateCurrencyDiffVisible(!existsCurrency);
        }

        internal override bool HasFactAttractionData()
        {
            DataRow leadRow = GetActiveDataRow();
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // Reports whether the active master row has at least one row in that detail table.
                DataTable table =  Server.Utils.GetDetailTable(db, Convert.ToInt32(leadRow["ID"]), "16dcd75b-6fca-4a12-aad7-e942a35defa2");
            
                return !(table.Rows.Count == 0);
            }
        }
       
        protected override void LoadData(object sender, EventArgs e)
        {
            base.LoadData(sender, e);

            // This detail tab is hidden again after each load, because the base load may have
            // shown it.
            vo.utcDetails.Tabs["993e5a1c-3f6d-4a56-b2b1-7879e9ee4371"].Visible = false;

        }

        

        /// <summary>
        /// Rebuilds the version combo for a detail from the database and restores a selection. It
        /// stops early when there is no active master row or the combo was never added.
        /// </summary>
        protected override void RefreshDetailCalculationList(string detailKey)
        {
            DataRow activeParentRow = GetActiveDataRow();
            if (activeParentRow == null)
            {
                return;
            }
            UltraGridEx detailGrid = GetDetailGridEx(detailKey);

            UltraToolbar toolbar = detailGrid.utmMain.Toolbars[2];

            if (!toolbar.Tools.Exists("CalculationResults"))
            { return; }

            ComboBoxTool comboTool = (toolbar.Tools["CalculationResults"] as ComboBoxTool);

            comboTool.ValueList.ValueListItems.Clear();

            Dictionary<string, VersionParams> calculations = GetPercentsCalculations(activeParentRow);

            foreach (KeyValuePair<string, VersionParams> item in calculations)
            {
                comboTool.ValueList.ValueListItems.Add(item.Value, item.Key);
            }
            
            // The entry matching FormComment and FormDate is selected; without a match the last
            // entry is chosen, and with an empty list the index becomes -1, meaning no selection.
            int calcIndex = comboTool.ValueList.FindString(
                String.Format(calcListDataFormat, FormComment, FormDate.ToShortDateString()));
            
            comboTool.SelectedIndex =
                calcIndex == -1 ? comboTool.ValueList.ValueListItems.Count - 1 : calcIndex;
        }

        /// <summary>
        /// Collects the distinct versions (estimate date and comment) that the detail table holds
        /// for the given master row. Keys are the labels shown in the combo, and undated or
        /// uncommented rows share the "Без параметров" entry.
        /// </summary>
        private Dictionary<string, VersionParams> GetPercentsCalculations(DataRow activeParentRow)
        {
            Dictionary<string, VersionParams> retVal = new Dictionary<string, VersionParams>();

            IEntity entity = Workplace.ActiveScheme.RootPackage.FindEntityByName(ActiveDetailKey);

            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // The table name comes from the entity found by ActiveDetailKey, while the master
                // ID is passed as a parameter.
                DataTable table = (DataTable) db.ExecQuery(String.Format(
                    "select distinct EstimtDate, CalcComment from {0} where RefCreditInc = ? order by EstimtDate", entity.FullDBName),
                    QueryResultTypes.DataTable,
                    new DbParameterDescriptor("p0", activeParentRow["ID"]));

                // Only the first null-date row is given DateTime.MinValue, so the loop no longer
                // treats it as undated. With a comment it becomes an entry dated
                // DateTime.MinValue; without one it still goes to the shared undated entry.
                DataRow[] rows = table.Select("EstimtDate is null");
                if (rows != null && rows.Length > 0)
                {
                    rows[0]["EstimtDate"] = DateTime.MinValue;
                }

                foreach (DataRow row in table.Select(string.Empty, "EstimtDate Asc"))
                {
                    if (row.IsNull("EstimtDate") || row.IsNull("CalcComment"))
                    {
                        // Rows that reach this branch share one entry. Two versions whose comment
                        // and date format to the same text would still throw in Dictionary.Add.
                        retVal[@"Без параметров"] = new VersionParams(@"Без параметров");
                        continue;
                    }

                    DateTime cDate = Convert.ToDateTime(row["EstimtDate"]);
                    String comment = row["CalcComment"].ToString();

                    VersionParams vr = new VersionParams(cDate, comment);

                    retVal.Add(String.Format(calcListDataFormat, comment, cDate.ToShortDateString()), vr);
                }
            }

            return retVal;
        }

        protected override void DetailGridSetup(UltraGridEx ugeDetail)
        {
            base.DetailGridSetup(ugeDetail);
            // Each detail grid's toolbar value changes are routed here, which is how combo choices
            // reach utmMain_ToolValueChanged.
            ugeDetail.utmMain.ToolValueChanged += new ToolEventHandler(utmMain_ToolValueChanged);
        }

        private void utmMain_ToolValueChanged(object sender, ToolEventArgs e)
        {
            string tag = e.Tool.Key;

            switch (tag)
            {
                case "CalculationResults":
                    {
                        string detKey = activeDetailObject.ObjectKey;

                        ComboBoxTool comboTool = (e.Tool as ComboBoxTool);

                        // With no selected entry the stored filter is kept as it was, but the
                        // detail is still refreshed below.
                        if (comboTool.SelectedIndex != -1)
                        {
                            VersionParams vr =
                                (VersionParams) comboTool.ValueList.ValueListItems[comboTool.SelectedIndex].DataValue;

                            // An undated version filters on null date and comment and has no
                            // parameters, so new rows inserted under it get no preset values.
                            if (vr.CalculationDate.HasValue == false)
                            {
                                detailFilters[detKey] = " and EstimtDate is null and CalcComment is null";

                                detailFilterParams[detKey] = null;
                            

                                activeCalculationIndexes[detKey] = comboTool.SelectedIndex;
                            }
                            else
                            {
                                // The placeholders are filled in array order, date first and
                                // comment second. The parameter names match the detail columns
                                // that AfterDetailRowInsert presets.
                                detailFilters[detKey] = " and EstimtDate = ? and CalcComment = ?";

                                DbParameterDescriptor[] dbParams = new DbParameterDescriptor[2];

                                dbParams[0] = new DbParameterDescriptor("EstimtDate", vr.CalculationDate);
                                dbParams[1] = new DbParameterDescriptor("CalcComment", vr.CalculationComment);

                                detailFilterParams[detKey] = dbParams;
                            

                                activeCalculationIndexes[detKey] = comboTool.SelectedIndex;
                            }
                        }

                        // The flag is cleared while the detail reloads and sorts and is set back
                        // afterwards.
                        IsRefreshDetailCalculationList = false;

                        RefreshDetail();

                        SortDetailData();

                        IsRefreshDetailCalculationList = true;
                    }
                    break;
            }

        }

        protected override IDataUpdater GetDetailUpdater(IEntity activeDetailObject, object masterValue)
        {
            string detKey = activeDetailObject.ObjectKey;
            
            string queryFilter = detailFilters.ContainsKey(detKey) ? detailFilters[detKey] : string.Empty;
            
            DbParameterDescriptor[] userParams = detailFilterParams.ContainsKey(detKey) ? detailFilterParams[detKey] : null;


            // A negative master value gives the always-false filter "1 = 2", so the grid opens
            // with no rows.
            if (Convert.ToInt64(masterValue) >= 0)
            {
                if (string.IsNullOrEmpty(queryFilter))
                {
                    return activeDetailObject.GetDataUpdater(GetQueryFilter(masterValue), null, null);
                }
                else
                {
                    // With reference column R and master 15 the filter reads "(R = 15) and
                    // EstimtDate = ? and CalcComment = ?", and userParams supplies the two values.
                    return activeDetailObject.GetDataUpdater(GetQueryFilter(masterValue) + queryFilter, null, userParams);
                }
            }
            else
            {
                return activeDetailObject.GetDataUpdater("1 = 2", null, null);
                
            }
        }

        /// <summary>
        /// The reference column is taken from the active tab's key, not from a detail key argument,
        /// so it is correct only while the detail being loaded is the selected tab.
        /// </summary>
        private string GetQueryFilter(object masterValue)
        {
            return string.Format("({0} = {1})", DetailRefColumnNames[vo.utcDetails.ActiveTab.Key], masterValue);
        }

        public override void RefreshDetail(string detailKey)
        {
            if (DetailHasVersions(detailKey))
            {
                UltraTab detailTab = GetDetailTab(detailKey);

                // A versioned detail's tab is selected before the base refresh, so
                // vo.utcDetails.ActiveTab, which GetQueryFilter reads, points at this detail.
                detailTab.Selected = true;

                base.RefreshDetail(detailKey);
            }
            else
                base.RefreshDetail(detailKey);

            SortDetailData();
        }

        public void SortDetailData()
        {
            // Detail rows are shown sorted by Payment ascending when that column exists; it is
            // called again after each version change.
            if (ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns.Exists("Payment"))
            {
                ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns["Payment"].SortIndicator = SortIndicator.Ascending;
            }
        }

        protected override void utcDetails_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
        {
            if (e.Tab == null)
                return;

            // ActiveDetailKey has to be set first because SetCalculationList and the dictionary
            // lookups below read it.
            ActiveDetailKey = e.Tab.Key;

            SetCalculationList();

            base.utcDetails_SelectedTabChanged(sender, e);

            // On a tab's first visit its entries are registered as "no version", so later indexer
            // reads such as detailFilterParams[ActiveDetailKey] do not throw KeyNotFoundException.
            if (!activeCalculationIndexes.ContainsKey(ActiveDetailKey))
            {
                activeCalculationIndexes.Add(ActiveDetailKey, -1);
                detailFilters.Add(ActiveDetailKey, string.Empty);
                detailFilterParams.Add(ActiveDetailKey, null);
            }

            if (DetailHasVersions(ActiveDetailKey))
            {                
                UltraToolbar utbRef = (activeDetailGrid as UltraGridEx).utmMain.Toolbars[2];

                ComboBoxTool comboTool = (utbRef.Tools["CalculationResults"] as ComboBoxTool);

                if (comboTool.ValueList.ValueListItems.Count > 0)
                {
                    // The stored index is applied to both the tool and its value list; -1 clears
                    // the selection.
                    comboTool.SelectedIndex = activeCalculationIndexes[ActiveDetailKey];
                    comboTool.ValueList.SelectedIndex = activeCalculationIndexes[ActiveDetailKey];
                }
            }
        }

        protected override void ugeDetail_OnClearCurrentTable(object sender)
        {
            // The delete condition is the master filter plus the active version filter, so only
            // the shown version's rows for this master are removed. The stored parameters fill its
            // placeholders.
            string queryFilter =  String.Format("where {0}", GetQueryFilter(GetActiveDataRow()["ID"]));

            if (detailFilters.ContainsKey(ActiveDetailKey))
                queryFilter += detailFilters[ActiveDetailKey];

            // Nothing is deleted unless the user confirms, but the detail is refreshed either way.
            if (MessageBox.Show("Удалить все данные текущей таблицы?", "Удаление данных",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Workplace.OperationObj.Text = "Удаление данных текущей таблицы";
                Workplace.OperationObj.StartOperation();

                try
                {
                    using (IDatabase dataBase = Workplace.ActiveScheme.SchemeDWH.DB)
                    {
                        dataBase.ExecQuery(String.Format("delete from {0} {1}",
                                                         activeDetailObject.FullDBName, queryFilter),
                                           QueryResultTypes.NonQuery, detailFilterParams[ActiveDetailKey]);
                    }

                    dsDetail.Tables[0].BeginLoadData();

                    // Changes are accepted first, so each Delete only marks an unchanged row. The
                    // second AcceptChanges then drops them, and the local table does not send
                    // these rows to the server again.
                    dsDetail.Tables[0].AcceptChanges();
                    foreach (DataRow row in dsDetail.Tables[0].Rows)
                    {
                        row.Delete();
                    }
                    dsDetail.Tables[0].AcceptChanges();

                    dsDetail.Tables[0].EndLoadData();
                }
                finally
                {
                    // Runs even if the delete fails, so the change buttons are reset and the
                    // progress operation always ends.
                    activeDetailGrid.BurnChangesDataButtons(false);
                    Workplace.OperationObj.StopOperation();
                }
            }

            RefreshDetail(ActiveDetailKey);
        }

        protected override void AfterDetailRowInsert(object sender, UltraGridRow row)
        {
            base.AfterDetailRowInsert(sender, row);

            string detKey = activeDetailObject.ObjectKey;

            // Rows added under a dated version get its date and comment copied in by parameter
            // name, so they stay visible under the current filter. An undated version has null
            // parameters and leaves the cells empty.
            if (detailFilterParams[
                activeDetailObject.
                    ObjectKey] != null)
            {
                foreach (DbParameterDescriptor dbParam in detailFilterParams[detKey])
                {
                    row.Cells[dbParam.ParameterName].Value = dbParam.Value;
                }
            }
        }

        internal override bool HideDetail(string detailKey)
        {
            // Returns false only for the four listed keys and true for every other detail.
            if (detailKey == "389e43c5-dd23-45d6-bc00-73f9ef0eca71" ||
                detailKey == "fa3aea1c-e4eb-4fbf-9de4-934caa850749" ||
                detailKey == "b8f32e48-4c65-4e1a-9b16-70bf57648734" ||
                detailKey == "28385425-8d75-4558-ab5a-fd4c7576694a")
            {
                return false;
            }
            
            return true;
        }

        public override string GetCurrentPresentation(IEntity clsObject)
        {

            // A fixed presentation is used for this object while a variant is selected (RefVariant
            // above zero); otherwise the key comes from GetPresentationKey. Either way it is
            // stored in PresentationKey as well as returned.
            if ((RefVariant > 0) && (clsObject.ObjectKey == "d3a9668b-0a65-4a6a-bca6-090768c822d0"))
            {
                PresentationKey = "6f02e051-c83e-4835-9ca0-f3ad572b10fe";
            }
            else
            {
                PresentationKey = GetPresentationKey();
            }
            
            return PresentationKey;
        }

        internal override void HideCurrencyColumns(int currency)
        {
            // The three currency columns are hidden together when the currency is -1, and each
            // only if the active detail grid has it.
            if (ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns.Exists("CurrencySum"))
                ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns["CurrencySum"].Hidden = currency == -1;

            if (ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns.Exists("ExchangeRate"))
                ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns["ExchangeRate"].Hidden = currency == -1;

            if (ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns.Exists("IsPrognozExchRate"))
                ActiveDetailGrid.ugData.DisplayLayout.Bands[0].Columns["IsPrognozExchRate"].Hidden = currency == -1;
        }

        #endregion Методы

    }
}
