/*
 * Shows and edits a monthly income plan for one income code across territories. Initialize lays
 * out the parameter row and wires its buttons and the grid's refresh, save and export events.
 * LoadData collects the parameters into planParams, fetches planData from the service and sets
 * which columns are visible and editable. An edit to an amount triggers a recount of the parent
 * rows through ColumnChanged. Save, month copy, block/unblock and transfer each call the service
 * and then reload, so the grid always shows the server state.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Server;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI
{
    /// <summary>
    /// Прогноз доходов КБС и МО на год: помесячный план по коду дохода и территориям с правкой,
    /// копированием и блокировкой месяцев и передачей прогноза варианта в план года
    /// </summary>
    public class IncomesYearPlanUI : ForecastUI
    {
        private IncomesYearPlanService service;
        /// <summary>
        /// Stays null until LoadData gets past its income-code check. Save, copy, block and unblock
        /// reuse the parameters of the last load, not the current control values.
        /// </summary>
        private IncomesYearPlanParams planParams;
        private DataTable planData;
        /// <summary>
        /// Re-entry guard for planData_ColumnChanged. Zeroing parent cells and summing inside the
        /// handler raise ColumnChanged again, and this flag makes those nested calls return at
        /// once.
        /// </summary>
        private bool recomputing;
        private NumericUpDown nmYear;
        private ComboBox cbMunicipal;
        private ComboBox cbBudgetLevel;
        private Label lbIncomesCode;
        private NumericUpDown nmMonth;
        private NumericUpDown nmKvsr;
        private CheckBox cbShowResults;
        private NumericUpDown nmSourceMonth;
        private NumericUpDown nmDestMonth;
        private NumericUpDown nmVariant;
        /// <summary>
        /// Set together with incomesCode only by SelectIncomesCode. LoadData refuses to run while
        /// incomesCode is empty.
        /// </summary>
        private long incomesSource;
        private string incomesCode;

        public IncomesYearPlanUI(string key)
            : base(key, "Прогноз доходов КБС и МО на год")
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            service = new IncomesYearPlanService(Workplace.ActiveScheme);
            nmYear = View.AddNumber("nmYear", "Год", DateTime.Today.Year, 1990, 2100);
            cbMunicipal = View.AddChoice("cbMunicipal", "Разрез",
                new Choice(Municipal.MrGoSettlement, "МР, ГО и поселения"), new Choice(Municipal.Only, "Только МО"));
            cbBudgetLevel = View.AddChoice("cbBudgetLevel", "Бюджет",
                new Choice(BudgetLevel.ConsSubjectBudget, "Консолидированный бюджет субъекта"),
                new Choice(BudgetLevel.RegionBudget, "Областной бюджет"), new Choice(BudgetLevel.LocalBudget, "Местные бюджеты"));
            View.AddButton("btnIncomesCode", "Код дохода...", delegate { SelectIncomesCode(); });
            lbIncomesCode = View.AddLabel(string.Empty);
            lbIncomesCode.Name = "lbIncomesCode";
            lbIncomesCode.AutoSize = false;
            lbIncomesCode.Width = 220;
            // The lower bounds are the "all" values named in the captions, so nothing below them
            // can be entered.
            nmMonth = View.AddNumber("nmMonth", "Месяц (0 - все)", 0, 0, 12);
            nmKvsr = View.AddNumber("nmKvsr", "КВСР (-1 - все)", -1, -1, int.MaxValue);
            cbShowResults = View.AddCheck("cbShowResults", "Только итоги МО", false);
            View.AddButton("btnShow", "Показать", delegate { LoadData(); });
            // nmSourceMonth is both the copy source and the month that gets blocked or unblocked.
            // nmDestMonth is used only by the copy.
            nmSourceMonth = View.AddNumber("nmSourceMonth", "Месяц", 1, 1, 12);
            nmDestMonth = View.AddNumber("nmDestMonth", "на месяц", 2, 1, 12);
            // Month actions run through RunOnMonth, which does nothing while no plan is loaded and
            // reloads afterwards. The lambdas read the spinners only when the button is clicked.
            View.AddButton("btnCopyMonth", "Копировать месяц", delegate { RunOnMonth(() => service.CopyMonthData(planParams, (int)nmSourceMonth.Value, (int)nmDestMonth.Value)); });
            View.AddButton("btnBlockMonth", "Заблокировать месяц", delegate { RunOnMonth(() => service.BlockMonth(planParams, (int)nmSourceMonth.Value, true)); });
            View.AddButton("btnUnblockMonth", "Разблокировать месяц", delegate { RunOnMonth(() => service.BlockMonth(planParams, (int)nmSourceMonth.Value, false)); });
            nmVariant = View.AddNumber("nmVariant", "Вариант прогноза", 0, -10, int.MaxValue);
            View.AddButton("btnVariant", "...", delegate { SelectVariant(nmVariant, (int)nmYear.Value); });
            View.AddButton("btnTransfert", "Передать в план года", delegate { TransfertData(); });
            // Refresh always reports success. Save reports what SaveData returns, which is always
            // true.
            View.ugeData.OnRefreshData += delegate { LoadData(); return true; };
            View.ugeData.OnSaveChanges += delegate { return SaveData(); };
            View.ugeData.OnSaveToExcel += ExportToExcel;
        }

        /// <summary>
        /// Источник "ФО / 29 / Проект бюджета" года
        /// </summary>
        private int GetSourceId()
        {
            return new PriorForecastService(Workplace.ActiveScheme).GetSourceId((int)nmYear.Value);
        }

        private void SelectIncomesCode()
        {
            // The list offered depends on the year currently entered. A null row leaves the
            // previous code, source and label untouched.
            DataRow row = SelectIncomesSource(GetSourceId());
            if (row == null)
                return;
            incomesSource = Convert.ToInt64(row["ID"]);
            incomesCode = Convert.ToString(row["CodeStr"]);
            lbIncomesCode.Text = string.Format("{0} {1}", incomesCode, row["Name"]);
        }

        /// <summary>
        /// Показывает план по параметрам; итоги пересчитываются при каждой правке
        /// </summary>
        private void LoadData()
        {
            if (string.IsNullOrEmpty(incomesCode))
            {
                MessageBox.Show(Workplace.WindowHandle, "Выберите код дохода.", Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            planParams = new IncomesYearPlanParams();
            planParams.Year = (int)nmYear.Value;
            planParams.SourceId = GetSourceId();
            planParams.Municipal = (Municipal)Selected(cbMunicipal);
            planParams.BudgetLevel = (BudgetLevel)Selected(cbBudgetLevel);
            planParams.IncomesSource = incomesSource;
            planParams.IncomesCode = incomesCode;
            planParams.Month = (int)nmMonth.Value;
            planParams.Kvsr = (long)nmKvsr.Value;
            planParams.ShowResults = cbShowResults.Checked;
            planData = service.GetIncomesData(planParams);
            planData.ColumnChanged += planData_ColumnChanged;
            View.ugeData.DataSource = planData;
            // The band's columns are available only after DataSource is set, so the column setup
            // has to follow the binding.
            UltraGridBand band = View.ugeData.ugData.DisplayLayout.Bands[0];
            foreach (UltraGridColumn column in band.Columns)
            {
                // && binds tighter than ||. A column is hidden when it is neither a label column
                // nor an underscore (month) column, or when it ends in Result or IsBlocked. For
                // example, "ID" and "3_IsBlocked" are hidden, while "3_KBS" stays visible with "3"
                // put before its header caption.
                if (column.Key != "Num" && column.Key != "TerritoryTypeName" && column.Key != "RegionName" && !column.Key.Contains("_")
                    || column.Key.EndsWith("Result") || column.Key.EndsWith("IsBlocked"))
                    column.Hidden = true;
                else if (column.Key.Contains("_"))
                    column.Header.Caption = string.Format("{0} {1}", column.Key.Split('_')[0], column.Header.Caption);
                // Only underscore columns are editable, and not those ending in KBS; "3_KBS" stays
                // read-only. The loop below then locks single cells: it looks up the
                // "{month}_IsBlocked" cell of each row and expects such a column for every month
                // prefix.
                column.CellActivation = column.Key.Contains("_") && !column.Key.EndsWith("KBS") ? Activation.AllowEdit : Activation.NoEdit;
                // Месяц, заблокированный для строки ({месяц}_IsBlocked), в ней не правится
                if (column.Key.Contains("_"))
                    foreach (UltraGridRow row in View.ugeData.ugData.Rows.Where(r => true.Equals(r.Cells[column.Key.Split('_')[0] + "_IsBlocked"].Value)))
                        row.Cells[column.Key].Activation = Activation.NoEdit;
            }
            // These three columns must be in every fetched table. Their captions are set after the
            // loop because the loop leaves their headers as they are.
            band.Columns["Num"].Header.Caption = "№";
            band.Columns["TerritoryTypeName"].Header.Caption = "Тип территории";
            band.Columns["RegionName"].Header.Caption = "Территория";
        }

        /// <summary>
        /// Правка суммы территории пересчитывает КБС и итоговые строки
        /// </summary>
        private void planData_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Only decimal cells of non-result rows start a recount. Convert.ToBoolean reads
            // IsResult directly, so it must hold a boolean in every row.
            if (recomputing || e.Column.DataType != typeof(decimal) || Convert.ToBoolean(e.Row["IsResult"]))
                return;
            // The flag is set before any cell is written, so the writes below do not re-enter this
            // handler. The finally block clears it even when summing throws; otherwise every later
            // edit would be ignored.
            recomputing = true;
            try
            {
                // Итоговые строки собираются из вложенных заново
                foreach (DataRow parent in planData.Rows.Cast<DataRow>().Where(r => !r.IsNull("RegionID") &&
                    planData.Select(string.Format("RegionParentId = {0}", r["RegionID"])).Length > 0))
                    foreach (DataColumn column in planData.Columns)
                        if (column.DataType == typeof(decimal))
                            parent[column] = 0;
                // A row counts as a parent when some row's RegionParentId equals its RegionID. Its
                // decimal cells were zeroed just above, so they hold no earlier totals when
                // SetParentSum runs.
                service.SetParentSum(ref planData);
            }
            finally
            {
                recomputing = false;
            }
        }

        private bool SaveData()
        {
            // Reloading re-fetches the table, attaches ColumnChanged to the new one and reapplies
            // the per-month edit locks.
            service.SaveData(planData, planParams);
            LoadData();
            return true;
        }

        /// <summary>
        /// Действие над месяцем показанного плана; затем план перечитывается
        /// </summary>
        private void RunOnMonth(Action action)
        {
            if (planParams == null)
                return;
            action();
            LoadData();
        }

        private void TransfertData()
        {
            // Transfer needs no loaded plan: it uses the variant and year spinners directly. The
            // grid is refreshed only if a plan is already shown.
            service.TransfertData((long)nmVariant.Value, (int)nmYear.Value);
            if (planParams != null)
                LoadData();
        }
    }
}
