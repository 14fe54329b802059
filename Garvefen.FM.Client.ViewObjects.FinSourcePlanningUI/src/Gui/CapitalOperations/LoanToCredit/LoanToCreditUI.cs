/*
 * Drives a WinForms calculator that plans buying back bonds of one issue with borrowed money. It
 * loads the chosen issue's coupon period, coupon sum, rate, remaining nominal and accrued interest
 * from the database. From these it derives yield or buy-back price, the credit rate or the credit
 * cost per bond, the number of bonds, the sums and the totals, and builds a month-by-month
 * interest plan for the credit. Initialize wires editor, radio-button and toolbar events, then
 * fills the issue and saved-calculation lists; toolbar clicks then drive new, calculate, save,
 * delete and report. The editors are the shared state: Calculate writes each stage into them and
 * re-reads them through GetCalculationParams, while IsLoadData keeps the conversion handlers quiet
 * during resets and loads. A saved calculation is keyed by name plus calculation date and stored
 * as one header row plus plan rows linked through RefReplaceIssFLn.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabControl;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.DataWarning;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Common;
using Garvefen.FM.Client.Reports.Common.Commands;
using Garvefen.FM.Client.Reports;
using Garvefen.FM.Client.Components;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredit
{
    /// <summary>
    /// Планирование операций с ценными бумагами
    /// </summary>
    public class LoanToCreditUI : BaseCapitalOperationsUI
    {
        /// <summary>
        /// The key goes to the base class unchanged; only the caption is set here, and every
        /// control is prepared later in Initialize.
        /// </summary>
        public LoanToCreditUI(string key)
            : base(key)
        {
            this.Caption = "Планирование операций с ценными бумагами";
        }

        /// <summary>
        /// Создает представление
        /// </summary>
        protected override void SetViewCtrl()
        {
            // Initialize casts fViewCtrl back to LoanToCreditView, so the view type created here
            // must match that cast.
            fViewCtrl = new LoanToCreditView();
            // The view gets a back reference to this object as its content.
            fViewCtrl.ViewContent = this;
        }

        #region Классовые переменные

        /// <summary>
        /// Представление
        /// </summary>
        public LoanToCreditView ViewObject { get; set; }

        /// <summary>
        /// Id редактируемого расчета
        /// </summary>
        long Id { get; set; }

        /// <summary>
        /// Id выпуска ценных бумаг
        /// </summary>
        long CapitalId { get; set; }

        /// <summary>
        /// Регистрационный номер выпуска ценных бумаг
        /// </summary>
        string CapitalOfficialNumber { get; set; }

        /// <summary>
        /// Id купона
        /// </summary>
        int PaimentId { get; set; }

        /// <summary>
        /// Дата начала купонного периода, к которому относится дата выкупа
        /// </summary>
        DateTime EndCoupunDate { get; set; }

        /// <summary>
        /// Класс для рассчетов
        /// </summary>
        LoanToCreditService CalculateService { get; set; }

        /// <summary>
        /// Таблица выпусков ценных бумаг
        /// </summary>
        DataTable Capitals { get; set; }

        /// <summary>
        /// Описанание фильтра на дату выкупа
        /// </summary>
        string RedemptionDateFilter { get; set; }

        /// <summary>
        /// Загружаются ли данные
        /// </summary>
        bool IsLoadData { get; set; }

        /// <summary>
        /// Комментарий расчета
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Дата расчета
        /// </summary>
        DateTime CalculationDate { get; set; }

        /// <summary>
        /// Начало периода действия ЦБ
        /// </summary>
        DateTime StartPeriod { get; set; }

        /// <summary>
        /// Окончание периода действия ЦБ
        /// </summary>
        DateTime EndPeriod { get; set; }

        /// <summary>
        /// Таблица планов обслаживания кредита
        /// </summary>
        DataTable CreditServicePlan { get; set; }

        #endregion Классовые переменные

        #region События

        /// <summary>
        /// Инициализирует представление
        /// </summary>
        public override void Initialize()
        {
            // ViewObject can be taken from fViewCtrl only after base.Initialize has run, since
            // every handler below reaches the controls through it.
            base.Initialize();
            ViewObject = (LoanToCreditView)fViewCtrl;

            //получаем класс для рассчетов
            CalculateService = new LoanToCreditService(Workplace.ActiveScheme);

            //устанавливаем дефолные параметры
            SetDefaultValues();

            //устанавливаем события
            ViewObject.ToolbarsManager.ToolClick += ToolbarsManager_ToolClick;
            // ToolValueChanged serves the RegNum and Calculations combo boxes: picking an issue
            // resets the form and reloads its dates, and picking a saved calculation loads it.
            ViewObject.ToolbarsManager.ToolValueChanged += new ToolEventHandler(ToolbarsManager_ToolValueChanged);
            // Changing the redemption date refreshes the allowed bond count and, outside loading,
            // re-reads all issue data for the new date.
            ViewObject.RedemptionDate.ValueChanged += RedemptionDate_ValueChanged;
            ViewObject.DateDischarge.ValueChanged += DateDischarge_ValueChanged;
            // A nominal change caps the rouble price at twice the nominal.
            ViewObject.Nom.ValueChanged += Nom_ValueChanged;
            // CP and CPRub convert into each other, but only while they are writable, which is the
            // rb1 mode.
            ViewObject.CP.ValueChanged += CP_ValueChanged;
            ViewObject.CPRub.ValueChanged += CPRub_ValueChanged;
            // Count has two ValueChanged handlers: this one re-checks the allowed maximum, and the
            // shared ValueChanged added below turns an emptied editor into 0.
            ViewObject.Count.ValueChanged += TotalCount_ValueChanged;
            ViewObject.Count.MouseEnterElement += Count_MouseEnterElement;
            ViewObject.Count.MouseLeave += Count_MouseLeave;

            //события таблицы погашения кредита
            ViewObject.CreditServisePlanGrid.InitializeLayout += CreditServisePlanGrid_InitializeLayout;
            // The grid's summary row would otherwise lose its right alignment when the total is
            // recalculated.
            ViewObject.CreditServisePlanGrid.SummaryValueChanged += CreditServisePlanGrid_SummaryValueChanged;

            // The order of these two entries is a contract: index 1 means the credit covers
            // nominal value, and index 0 means it covers market price plus AI. Calculate,
            // GetCalculationParams, SaveData and LoadData all use this index.
            List<string> creditAttractionSource = new List<string>(new[]
            {
                "на покрытие рыночной стоимости ценных бумаг и НКД", "на покрытие номинальной стоимости ценных бумаг"
            });

            ViewObject.CreditAttraction.DataSource = creditAttractionSource;
            ViewObject.CreditAttraction.BeforeDropDown += BeforeDropDown;
            // Row 0 is activated so that GetCalculationParams always finds an ActiveRow. Reading
            // ActiveRow.Index with no active row would throw.
            ViewObject.CreditAttraction.Rows[0].Activate();

            //устанавливаем значения radiobutton
            ViewObject.rb1.CheckedChanged += rb1_CheckedChanged;
            // Handlers are attached before Checked is set, so the read-only states of YTM, CP and
            // CPRub are applied during setup.
            ViewObject.rb1.Checked = true;
            ViewObject.rb3.CheckedChanged += rb3_CheckedChanged;
            // rb3 and rb4 share one handler, which checks which of the two is on.
            ViewObject.rb4.CheckedChanged += rb3_CheckedChanged;
            // rb3 starts on, so the bond count is derived rather than typed.
            ViewObject.rb3.Checked = true;
            ViewObject.IsCalcRate.CheckedChanged += IsCalcRate_CheckedChanged;
            // The credit rate starts as an input, and the credit cost is derived from it.
            ViewObject.IsCalcRate.Checked = false;
            ViewObject.IsCalcFrmRSum.CheckedChanged += IsCalcFrmRSum_CheckedChanged;
            ViewObject.l1.Click += l1_Click;
            // Clicking either label switches to rb4, the mode in which the count is typed.
            ViewObject.l2.Click += l1_Click;

            // These editors feed decimal conversions in GetCalculationParams, so an emptied editor
            // is turned back into 0 instead of leaving DBNull.
            ViewObject.CrdtRate.ValueChanged += ValueChanged;
            ViewObject.CostServCrdt.ValueChanged += ValueChanged;
            ViewObject.Count.ValueChanged += ValueChanged;
            ViewObject.CrdtSum.ValueChanged += ValueChanged;
            ViewObject.RepaymentSum.ValueChanged += ValueChanged;

            //ставим проверки на заполнение обязательных редакторов
            SetEditorCheck(ViewObject.CrdtSum);
            SetEditorCheck(ViewObject.RepaymentSum);
            SetEditorCheck(ViewObject.TotalNom);
            SetEditorCheck(ViewObject.TotalCpnInc);
            SetEditorCheck(ViewObject.TotalDiffPCNom);
            SetEditorCheck(ViewObject.TotalServCrdt);
            SetEditorCheck(ViewObject.TotalCostServ);
            SetEditorCheck(ViewObject.CostServCrdt);
            SetEditorCheck(ViewObject.YTM);
            SetEditorCheck(ViewObject.CrdtRate);
            
            // The tooltip explains the allowed redemption-date range once an issue with both
            // period dates is selected.
            ViewObject.RedemptionDate.MouseEnterElement += RedemptionDate_MouseEnterElement;
            ViewObject.RedemptionDate.MouseLeave += RedemptionDate_MouseLeave;

            // Setting false and then true makes CheckedChanged fire even if the box was already
            // checked, so the credit-sum and repayment-sum read-only states are applied.
            ViewObject.IsCalcFrmRSum.Checked = false;
            ViewObject.IsCalcFrmRSum.Checked = true;

            //Заполняем список регистрационных номеров
            FillRegNumData();

            //Заполняем список комментариев расчета
            SetCalculations();

            //устанавливаме даты
            SetRedemptionDate(true);

            //выпоняем проверку расчета
            bool enabled = CheckCalculatePermission();
            // Whether the Calculate button is usable comes from the permission check, and both its
            // look and its Enabled flag follow that result.
            BurnCalculationButton(enabled);
        }

        /// <summary>
        /// Инициализация графика погашения кредита
        /// </summary>
        void CreditServisePlanGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // The column keys used here must exist in CreditServicePlan. That table is always
            // filled from the plan entity, either empty or with rows, so the columns are present
            // before any plan is built.
            UltraGridLayout layout = e.Layout;
            layout.Override.AllowColMoving = AllowColMoving.NotAllowed;
            layout.Override.SummaryDisplayArea = SummaryDisplayAreas.TopFixed;

            // ID is only a generator key for storage, so it is hidden and not sortable.
            layout.Bands[0].Columns["ID"].SortIndicator = SortIndicator.None;
            layout.Bands[0].Columns["ID"].Hidden = true;

            layout.Bands[0].Columns["StartDate"].Header.Caption = "Дата начала периода";
            layout.Bands[0].Columns["StartDate"].Width = 120;
            // The dates are computed by FillCreditServisePlan and cannot be edited.
            layout.Bands[0].Columns["StartDate"].CellActivation = Activation.NoEdit;

            layout.Bands[0].Columns["EndDate"].Header.Caption = "Дата окончания периода";
            layout.Bands[0].Columns["EndDate"].Width = 120;
            layout.Bands[0].Columns["EndDate"].CellActivation = Activation.NoEdit;

            layout.Bands[0].Columns["Sum"].Header.Caption = "Сумма процентов по кредиту";
            layout.Bands[0].Columns["Sum"].Width = 150;
            layout.Bands[0].Columns["Sum"].CellMultiLine = DefaultableBoolean.False;
            layout.Bands[0].Columns["Sum"].MaskDataMode = MaskMode.Raw;
            layout.Bands[0].Columns["Sum"].MaskClipMode = MaskMode.Raw;
            layout.Bands[0].Columns["Sum"].MaskDisplayMode = MaskMode.IncludeLiterals;
            layout.Bands[0].Columns["Sum"].CellAppearance.TextHAlign = HAlign.Right;
            layout.Bands[0].Columns["Sum"].PadChar = '_';
            // The mask allows an optional minus, twelve integer digits in groups and two decimals.
            layout.Bands[0].Columns["Sum"].MaskInput = "-nnn,nnn,nnn,nnn.nn";
            // The interest sums come from the calculation, so the column is read-only as well.
            layout.Bands[0].Columns["Sum"].CellActivation = Activation.NoEdit;
            // InitializeLayout can run again each time DataSource is reassigned, which
            // SetDefaultValues, LoadData and FillCreditServisePlan all do. The Exists check keeps
            // a second summary with the same key from being added.
            if (!layout.Bands[0].Summaries.Exists("Sum"))
            {
                SummarySettings settings = layout.Bands[0].Summaries.Add("Sum", SummaryType.Sum, layout.Bands[0].Columns["Sum"]);
                // The total shows at least two and at most three decimals, so 4657.5 is shown as
                // 4,657.50, with separators taken from the current culture.
                settings.DisplayFormat = "{0:##,##0.00#}";
                settings.Appearance.TextHAlign = HAlign.Right;
            }
            layout.Bands[0].Columns["RefReplaceIssFLn"].Hidden = true;
        }

        /// <summary>
        /// Выравниваем итоги по строке сумма процентов кредита
        /// </summary>
        void CreditServisePlanGrid_SummaryValueChanged(object sender, SummaryValueChangedEventArgs e)
        {
            // Only the summary keyed "Sum", the one added in InitializeLayout, is realigned.
            if (e.SummaryValue.Key == "Sum")
            {
                e.SummaryValue.Appearance.TextHAlign = HAlign.Right;
            }
        }

        /// <summary>
        /// Заполняем страницу погашения кредита
        /// </summary>
        void FillCreditServisePlan()
        {
            // The plan uses the credit dates, rate and sum currently in the editors. With a zero
            // credit sum it returns before clearing, so the previous plan stays in the grid.
            LoanToCreditParams crdt = GetCalculationParams();
            if (crdt.CrdtSum == 0m)
            {
                return;
            }
            decimal calc = 0m;
            // Old rows are dropped so that each calculation rebuilds the whole plan.
            CreditServicePlan.Clear();

            // The plan entity is looked up only to draw a new ID from its generator for each row.
            IEntity en = Workplace.ActiveScheme.RootPackage.FindEntityByName("4810b086-68c1-48a4-a4f8-290d7e0692fb");

            // Interest starts the day after the credit start, and the first period ends on the
            // last day of that month. A credit starting on the 14th of a 31-day month gives a
            // first period from the 15th to the 31st.
            DateTime startDate = crdt.StartCrdtDate.AddDays(1);
            DateTime endDate = new DateTime(startDate.Year, startDate.Month, DateTime.DaysInMonth(startDate.Year, startDate.Month));

            decimal r = 0m;
            // Each loop pass adds one whole calendar month that ends before the credit end date.
            // If the credit ends within the first month, no pass runs and only the final row is
            // written.
            while (endDate < crdt.EndCrdtDate)
            {
                DataRow dr = CreditServicePlan.NewRow();
                dr["ID"] = en.GetGeneratorNextValue;
                dr["StartDate"] = startDate;
                dr["EndDate"] = endDate;
                // Interest is days × rate × sum / 100 / days in that year. For 17 days at 10% on
                // 1,000,000 in a 365-day year this gives 4,657.534…
                decimal calcValue = (decimal)((endDate - startDate).Days + 1) * crdt.CrdtRate * crdt.CrdtSum / 100 / (decimal)DaysInAYear(endDate.Year);
                // r collects the fractions lost to rounding each month, for example 0.004… from
                // the figure above, and this sum is added to the final row.
                r += calcValue - Math.Round(calcValue, 2, MidpointRounding.ToEven);
                calc += calcValue;
                // The shown monthly sum is rounded to kopecks, so 4,657.534… becomes 4,657.53.
                dr["Sum"] = Math.Round(calcValue, 2, MidpointRounding.AwayFromZero);
                CreditServicePlan.Rows.Add(dr);
                // The next period starts the day after the month just written and again ends on
                // that month's last day.
                startDate = endDate.AddDays(1);
                endDate = new DateTime(startDate.Year, startDate.Month, DateTime.DaysInMonth(startDate.Year, startDate.Month));
            }

            // The last row runs from the day after the final whole month up to the credit end
            // date, inclusive. It also takes the accumulated rounding remainder r, so the rounded
            // rows add up close to the unrounded total.
            DataRow drFinal = CreditServicePlan.NewRow();
            drFinal["ID"] = en.GetGeneratorNextValue;
            drFinal["StartDate"] = startDate;
            drFinal["EndDate"] = crdt.EndCrdtDate;
            decimal finalCalc = (decimal)((crdt.EndCrdtDate - startDate).Days + 1) * crdt.CrdtRate * crdt.CrdtSum / 100 / (decimal)DaysInAYear(endDate.Year);
            calc += finalCalc;
            drFinal["Sum"] = Math.Round(finalCalc + r, 2, MidpointRounding.AwayFromZero);
            CreditServicePlan.Rows.Add(drFinal);

            // Rebinding the grid runs InitializeLayout again.
            ViewObject.CreditServisePlanGrid.DataSource = CreditServicePlan;
        }

        /// <summary>
        /// Изменилось чило номинала - устанавливаем максимально допустимы размер цены выкупа
        /// </summary>
        void Nom_ValueChanged(object sender, EventArgs e)
        {
            // This handler only acts for numeric editors, and an empty value leaves the previous
            // cap in place.
            UltraNumericEditor editor = sender as UltraNumericEditor;
            if (editor == null)
            {
                return;
            }
            if (editor.Value == DBNull.Value || editor.Value == null)
            {
                return;
            }
            // The buy-back price in roubles may not exceed twice the nominal, so a nominal of 750
            // caps CPRub at 1,500.
            decimal max = Convert.ToDecimal(editor.Value) * 2;
            ViewObject.CPRub.MaxValue = max;
        }

        /// <summary>
        /// Устанавливаем нулевое значение если редактор пустой
        /// </summary>
        static void ValueChanged(object sender, EventArgs e)
        {
            // The handler is shared by several editors and works through sender, so it needs no
            // instance state.
            UltraNumericEditor editor = sender as UltraNumericEditor;
            if (editor == null)
            {
                return;
            }
            if (editor.Value == DBNull.Value || editor.Value == null)
            {
                // Convert.ToDecimal throws on DBNull.Value, so an emptied editor is set to 0
                // before GetCalculationParams reads it.
                editor.Value = 0;
            }
        }

        void l1_Click(object sender, EventArgs e)
        {
            // Shared by labels l1 and l2: clicking one switches the calculation to the typed-count
            // mode.
            ViewObject.rb4.Checked = true;
        }

        /// <summary>
        /// Установка условий для проведения рассчетов при изменении значений radioButton
        /// </summary>
        void IsCalcFrmRSum_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the repayment sum is the input and the credit sum is derived;
            // otherwise the roles swap. Calculate follows the same flag when it fills Count and
            // the two sums.
            if (ViewObject.IsCalcFrmRSum.Checked)
            {
                ViewObject.CrdtSum.ReadOnly = true;
                ViewObject.RepaymentSum.ReadOnly = false;
                // The default back colour is restored on the editor that becomes writable.
                ViewObject.RepaymentSum.Appearance.ResetBackColor();
            }
            else
            {
                ViewObject.RepaymentSum.ReadOnly = true;
                ViewObject.CrdtSum.ReadOnly = false;
                ViewObject.CrdtSum.Appearance.ResetBackColor();
            }
        }

        /// <summary>
        /// Установка условий для проведения рассчетов при изменении значений radioButton
        /// </summary>
        void IsCalcRate_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the credit cost per bond is the input and Calculate solves for the
            // rate. When unchecked, the rate is the input and the cost is computed.
            if (ViewObject.IsCalcRate.Checked)
            {
                ViewObject.CrdtRate.ReadOnly = true;
                ViewObject.CostServCrdt.ReadOnly = false;
                ViewObject.CostServCrdt.Appearance.ResetBackColor();
                // The cost per bond is pre-filled with CostServLn, the rounded coupon sum loaded
                // by SetRedemptionDate, as a starting value.
                ViewObject.CostServCrdt.Value = ViewObject.CostServLn.Value;
            }
            else
            {
                ViewObject.CrdtRate.ReadOnly = false;
                ViewObject.CrdtRate.Appearance.ResetBackColor();
                ViewObject.CostServCrdt.ReadOnly = true;
                // The cost is zeroed because Calculate fills it as AI + DiffPCNom + ServCrdt in
                // this mode.
                ViewObject.CostServCrdt.Value = 0;
            }
        }

        /// <summary>
        /// Установка условий для проведения рассчетов при изменении значений radioButton
        /// </summary>
        void rb3_CheckedChanged(object sender, EventArgs e)
        {
            // The choice of calculating from the repayment sum only matters when the count is
            // derived (rb3), so the box is disabled otherwise.
            ViewObject.IsCalcFrmRSum.Enabled = ViewObject.rb3.Checked;
            if (ViewObject.rb3.Checked)
            {
                // Under rb3, Count is a result. Only one of the two sums is writable, and
                // IsCalcFrmRSum picks which.
                ViewObject.Count.ReadOnly = true;

                if (ViewObject.IsCalcFrmRSum.Checked)
                {
                    ViewObject.RepaymentSum.ReadOnly = false;
                    ViewObject.RepaymentSum.Appearance.ResetBackColor();
                }
                else
                {
                    ViewObject.CrdtSum.ReadOnly = false;
                    ViewObject.CrdtSum.Appearance.ResetBackColor();
                }
            }
            // Under rb4, Count is typed, and both sums become results.
            if (ViewObject.rb4.Checked)
            {
                ViewObject.Count.ReadOnly = false;
                ViewObject.Count.Appearance.ResetBackColor();
                ViewObject.CrdtSum.ReadOnly = true;
                ViewObject.RepaymentSum.ReadOnly = true;
            }
        }

        /// <summary>
        /// Установка условий для проведения рассчетов при изменении значений radioButton
        /// </summary>
        void rb1_CheckedChanged(object sender, EventArgs e)
        {
            // rb1 means the price is typed and the yield is derived, matching the choice Calculate
            // makes at its start. Otherwise the yield is typed and both price editors are locked.
            if (ViewObject.rb1.Checked)
            {
                ViewObject.YTM.ReadOnly = true;

                ViewObject.CP.ReadOnly = false;
                ViewObject.CP.Appearance.ResetBackColor();
                ViewObject.CPRub.ReadOnly = false;
                ViewObject.CPRub.Appearance.ResetBackColor();
            }
            else
            {
                ViewObject.YTM.ReadOnly = false;
                ViewObject.YTM.Appearance.ResetBackColor();

                ViewObject.CP.ReadOnly = true;
                ViewObject.CPRub.ReadOnly = true;
            }
        }

        /// <summary>
        /// Скрывает заголовки колонок выпадающего списка "На покрытие"
        /// </summary>
        void BeforeDropDown(object sender, CancelEventArgs e)
        {
            // The drop-down has a single unnamed text column, so its header is hidden each time
            // before it opens.
            UltraCombo combo = (UltraCombo)sender;
            combo.DisplayLayout.Bands[0].ColHeadersVisible = false;
        }

        /// <summary>
        /// Устанавоивает дефолтные значения на панели калькулятора
        /// </summary>
        void SetDefaultValues()
        {
            // IsLoadData is raised so that the CP, CPRub and DateDischarge handlers skip their
            // recalculation while every editor is being reset.
            IsLoadData = true;
            // Id -1 marks the form as an unsaved calculation, and CreateReport runs only for Id >
            // 0.
            Id = -1;

            ViewObject.StartCpnDate.Value = null;
            // Setting today's date still fires RedemptionDate_ValueChanged, which updates
            // MaxCapitalsCount for the current CapitalId before it sees IsLoadData.
            ViewObject.RedemptionDate.Value = DateTime.Today;
            ViewObject.StartCrdtDate.Value = null;
            ViewObject.CouponRate.Value = 0;
            ViewObject.Nom.Value = 0;
            ViewObject.Cpn.Value = 0;
            ViewObject.AI.Value = 0;
            ViewObject.YTM.Value = 0;
            ViewObject.CP.Value = 0;
            ViewObject.CPRub.Value = 0;
            ViewObject.DiffPCNom.Value = 0;
            ViewObject.CrdtRate.Value = 0;
            ViewObject.ServCrdt.Value = 0;
            ViewObject.CostServLn.Value = 0;
            ViewObject.CostServCrdt.Value = 0;
            ViewObject.Count.Value = 0;
            ViewObject.CrdtSum.Value = 0;
            ViewObject.RepaymentSum.Value = 0;
            ViewObject.TotalNom.Value = 0;
            ViewObject.TotalCpnInc.Value = 0;
            ViewObject.TotalDiffPCNom.Value = 0;
            ViewObject.TotalServCrdt.Value = 0;
            ViewObject.TotalCostServ.Value = 0;

            // An empty plan table with the entity's columns is bound, so the grid layout finds
            // every column it configures.
            GetEmptyCreditDetailData();
            ViewObject.CreditServisePlanGrid.DataSource = CreditServicePlan;

            // IsLoadData is lowered again so that later user edits trigger the conversions.
            IsLoadData = false;
        }

        /// <summary>
        /// обработка событий нажатия на панели инструментов
        /// </summary>
        void ToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            // Each toolbar button is identified by its tool key, and keys not listed are ignored.
            string key = e.Tool.Key;
            bool success;
            switch (key)
            {
                case "NewCalculation":
                    // A new calculation resets the editors and warnings, deselects any saved
                    // calculation, then reloads the current issue's data and credit dates for
                    // today's date.
                    SetDefaultValues();
                    CleanWarnings();

                    ComboBoxTool refCapitalList = (ComboBoxTool)e.Tool.ToolbarsManager.Tools["Calculations"];
                    // SelectedIndex -1 shows that no saved calculation is being edited.
                    refCapitalList.SelectedIndex = -1;
                    SetRedemptionDate(true);
                    break;
                case "SaveCalculation":
                    // The save button is switched off only when the save really went through, so
                    // it stays usable after a cancelled name prompt or a validation refusal.
                    success = SaveData();
                    if (success)
                    {
                        BurnSaveDataButton(false);
                    }
                    break;
                case "DeleteCalculation":
                    ComboBoxTool calculationsBox = (ComboBoxTool)e.Tool.ToolbarsManager.Tools["Calculations"];
                    // With nothing selected there is no stored calculation to delete.
                    if (calculationsBox.SelectedIndex == -1)
                    {
                        break;
                    }
                    // CurrentCalculationCaption was set when the calculation was chosen in the
                    // Calculations box.
                    DialogResult dr = MessageBox.Show(string.Format("Удалить расчет '{0}'?", CurrentCalculationCaption), "Удаление расчета", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dr == DialogResult.Yes)
                    {
                        // Stored rows are deleted first, by the Name and CalculationDate of the
                        // loaded calculation, and only then is the list entry removed.
                        DeleteData();
                        DeleteCalculation();
                    }
                    break;
                case "Calculate":
                    // Issue data is re-read for the current redemption date, but with false the
                    // credit dates the user edited are kept.
                    SetRedemptionDate(false);
                    // Validation shows warnings on the faulty editors, and then the message below
                    // summarises them.
                    bool success1 = CalculationParamsValidation();
                    if (success1)
                    {
                        Calculate();
                        // The plan is built after Calculate, because it needs the credit sum and
                        // rate that Calculate may have just written.
                        FillCreditServisePlan();
                        BurnSaveDataButton(true);
                    }
                    else
                    {
                        MessageBox.Show("Не все параметры заполнены для расчета или заполнены не корректно", "Расчет", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    break;
                case "CreateReport":
                    // A report needs a stored header row, and only a loaded calculation sets Id
                    // above zero.
                    if (Id > 0)
                    {
                        ReportMOExchangeCapitalCreditCommand command = new ReportMOExchangeCapitalCreditCommand();
                        command.window = Workplace.WindowHandle;
                        command.operationObj = Workplace.OperationObj;
                        command.scheme = Workplace.ActiveScheme;
                        // The report is filtered to the header row with this Id.
                        command.SetReportParamValue("ParamMasterFilter", Id);
                        command.Run();
                    }
                    break;
            }
        }


        /// <summary>
        /// обработка событий изменения значения на панели инструментов
        /// </summary>
        void ToolbarsManager_ToolValueChanged(object sender, ToolEventArgs e)
        {
            // Both tools handled here are combo boxes, and they are read through the same cast.
            string key = e.Tool.Key;

            ComboBoxTool tool = (ComboBoxTool)e.Tool;
            // Any selection change clears the warnings shown for the previous data.
            CleanWarnings();

            switch (key)
            {
                case "RegNum":
                    // A new issue starts from a clean form, which also resets Id to -1.
                    SetDefaultValues();
                    // The combo's data value is the issue Id that GetRegNumList used as the
                    // dictionary key.
                    CapitalId = Convert.ToInt64(tool.ValueList.ValueListItems[tool.SelectedIndex].DataValue);
		    // The row must exist, because the combo was filled from this same Capitals table.
		    DataRow row = Capitals.Select(string.Format("ID = {0}", CapitalId))[0];
                    // Columns are read by position in the GetRegNumList query: 1 OfficialNumber, 2
                    // StartDate, 3 DateDischarge. Without both dates the issue data is not loaded,
                    // and the form keeps its defaults.
                    if (!row.IsNull(2) && !row.IsNull(3))
                    {
                        ViewObject.DateDischarge.Value = row[3];
                        CapitalOfficialNumber = row[1].ToString();
                        StartPeriod = Convert.ToDateTime(row[2]);
                        EndPeriod = Convert.ToDateTime(row[3]);

                        // The same range text is used by the redemption-date tooltip and matches
                        // the check in CalculationParamsValidation.
                        RedemptionDateFilter = string.Format("Дата выкупа должна входить в диапазон от {0} до {1} не включая границы интервала", Convert.ToDateTime(row[2]).ToShortDateString(), Convert.ToDateTime(row[3]).ToShortDateString());
                        // With true, the credit start becomes the redemption date and the credit
                        // end becomes the discharge date.
                        SetRedemptionDate(true);
                    }
                    break;
                case "Calculations":
                    // Clearing the Calculations selection only resets the form.
                    if (tool.SelectedIndex == -1)
                    {
                        SetDefaultValues();
                        break;
                    }
                    // The data value is the name-and-date key built by GetCalculationKey, while
                    // the display text is the caption used in the delete prompt.
                    string calculationKey = tool.ValueList.ValueListItems[tool.SelectedIndex].DataValue.ToString();
                    CurrentCalculationCaption = tool.ValueList.ValueListItems[tool.SelectedIndex].DisplayText;
                    LoadData(calculationKey);
                    break;
            }
        }

        /// <summary>
        /// Заполняем список выбора регистрационных номеров
        /// </summary>
        void FillRegNumData()
        {
            // The issue combo is filled once from GetRegNumList, which also caches the Capitals
            // table that the RegNum handler reads.
            ComboBoxTool refCapitalList =
                (ComboBoxTool)ViewObject.ToolbarsManager.Tools["RegNum"];
            Dictionary<long, string> list = GetRegNumList();
            foreach (KeyValuePair<long, string> item in list)
            {
                // Items are added in the query's OfficialNumber order, keyed by issue Id.
                refCapitalList.ValueList.ValueListItems.Add(item.Key, item.Value);
            }
            if (list.Count > 0)
            {
                // The first issue is preselected whenever the list has any.
                refCapitalList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Получает список регистрационных номеров
        /// </summary>
        Dictionary<long, string> GetRegNumList()
        {
            // The connection is disposed when the using block ends, after the rows have been
            // copied into the dictionary.
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                Dictionary<long, string> regNumList = new Dictionary<long, string>();
                Capitals = new DataTable();
                // Only issues with ExstraIssue = 0, RefVariant = 0 and a discharge date after
                // today are listed. The column order here is what the RegNum handler relies on
                // when it reads by index.
                Capitals = (DataTable)db.ExecQuery("select Id, OfficialNumber, StartDate, DateDischarge from f_S_Capital where ExstraIssue = 0 and RefVariant = 0 and DateDischarge > ? order by OfficialNumber",
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", DateTime.Today));
                foreach (DataRow row in Capitals.Rows)
                {
                    // Dictionary.Add throws if the same Id were returned twice.
                    regNumList.Add(Convert.ToInt64(row[0]), row[1].ToString());
                }

                return regNumList;
            }
        }

        /// <summary>
        /// Пересчитывает цену выкупа в рублях при изменении цены в процентах
        /// </summary>
        void CP_ValueChanged(object sender, EventArgs e)
        {
            // The conversion is skipped while the form is being reset or loaded, so stored values
            // are not overwritten.
            if (IsLoadData)
            {
                return;
            }
            // A read-only CP means the yield mode, where Calculate writes the prices itself.
            if (ViewObject.CP.ReadOnly)
            {
                return;
            }
            // An empty editor is set to 0, but the local cp still holds the empty value, so CPRub
            // is not recomputed on this pass.
            object cp = ViewObject.CP.Value;
            if (cp == DBNull.Value || cp == null)
            {
                ViewObject.CP.Value = 0;
            }
            object nom = ViewObject.Nom.Value;
            if (CheckValue(cp) && CheckValue(nom))
            {
                // CPRub = nominal × percent / 100, rounded to 2 places: a nominal of 1000 and
                // 98.5% give 985.00.
                ViewObject.CPRub.Value = Math.Round(Convert.ToDecimal(nom) * Convert.ToDecimal(cp) / 100, 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Пересчитывает цену выкупа в процентах при изменении цены в рублях
        /// </summary>
        void CPRub_ValueChanged(object sender, EventArgs e)
        {
            // Skipped during loading and in yield mode, for the same reasons as CP_ValueChanged.
            if (IsLoadData)
            {
                return;
            }
            if (ViewObject.CPRub.ReadOnly)
            {
                return;
            }
            LoanToCreditParams crdt = GetCalculationParams();
            // A zero nominal would divide by zero below, so nothing is converted.
            if (crdt.Nom == 0)
            {
                return;
            }
            object cprub = ViewObject.CPRub.Value;
            if (cprub == DBNull.Value || cprub == null)
            {
                // As in CP_ValueChanged, the local cprub still holds the empty value, so CP stays
                // unchanged on this pass.
                ViewObject.CPRub.Value = 0;
            }
            if (CheckValue(cprub))
            {
                // CP = price × 100 / nominal, rounded to 4 places: 985 on a nominal of 1000 gives
                // 98.5000.
                ViewObject.CP.Value = Math.Round(Convert.ToDecimal(cprub) * 100 / crdt.Nom, 4, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Устанавливает дату окончания кредита по дате погашения займа
        /// </summary>
        void DateDischarge_ValueChanged(object sender, EventArgs e)
        {
            // During loading the stored credit end date must survive, so it is not copied.
            if (IsLoadData)
            {
                return;
            }
            // The credit end always follows the issue's discharge date, and an empty value
            // converts to DateTime.MinValue.
            DateTime date = Convert.ToDateTime(ViewObject.DateDischarge.Value);
            ViewObject.EndCrdtDate.Value = date;
        }

        /// <summary>
        /// Обновляет количество размещенных ценных бумаг и даты при изменении даты выкупа
        /// </summary>
        void RedemptionDate_ValueChanged(object sender, EventArgs e)
        {
            // With no date, the allowed count is shown as 0, and the issue data is not re-read.
            if (ViewObject.RedemptionDate.Value == null || ViewObject.RedemptionDate.Value == DBNull.Value)
            {
                ViewObject.MaxCapitalsCount.Value = 0;
                return;
            }
            DateTime date = Convert.ToDateTime(ViewObject.RedemptionDate.Value);
            // A year before 1980 is treated as no date, the same threshold
            // CalculationParamsValidation uses.
            if (date.Year >= 1980)
            {
                long MaxCapitalsCount = CapitalOperationsServer.GetCapitalCount(CapitalId, date);
                ViewObject.MaxCapitalsCount.Value = MaxCapitalsCount;
            }
            // The allowed count is refreshed even while loading, but the issue data is re-read
            // only for user changes.
            if (IsLoadData)
            {
                return;
            }
            // A user-changed redemption date re-reads the issue data and resets both credit dates.
            SetRedemptionDate(true);
        }

        void TotalCount_ValueChanged(object sender, EventArgs e)
        {
            // The highlight is cleared first, so it only reflects the current value.
            BurnEditor(false, ViewObject.Count);
            // Only a derived count (rb3 mode) is checked here. A typed count is checked in
            // CalculationParamsValidation and by the tooltip.
            if (ViewObject.Count.ReadOnly)
            {
                LoanToCreditParams crdt = GetCalculationParams();
                if (crdt.Count > crdt.MaxCapitalsCount)
                {
                    BurnEditor(true, ViewObject.Count);
                }
            }
        }

        /// <summary>
        /// Устанавливаем дату стартпериода и дату выкупа
        /// </summary>
        void SetRedemptionDate(bool fillCreditDates)
        {
            // An empty redemption date converts to DateTime.MinValue, which no coupon period
            // matches.
            DateTime redemptionDate = Convert.ToDateTime(ViewObject.RedemptionDate.Value);

            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // The coupon period in force is the period with the latest StartDate not after the
                // redemption date.
                string query = @"select Id, EndDate, StartDate from t_S_CPPlanService where RefCap = ? and 
                    StartDate = (select max(StartDate) from t_S_CPPlanService where RefCap = ? and StartDate <= ?)";
                DataTable tmp = (DataTable)db.ExecQuery(query, QueryResultTypes.DataTable,
                    new DbParameterDescriptor("p0", CapitalId),
                    new DbParameterDescriptor("p1", CapitalId),
                    new DbParameterDescriptor("p2", redemptionDate));
                object startCpnDate = null;
                // If no period matches, PaimentId and EndCoupunDate keep their previous values,
                // and only StartCpnDate is cleared.
                if (tmp.Rows.Count > 0)
                {
                    if (!tmp.Rows[0].IsNull(0))
                    {
                        // The period row's Id is kept as PaimentId and later saved as NumCpn.
                        PaimentId = Convert.ToInt32(tmp.Rows[0][0]);
                    }
                    if (!tmp.Rows[0].IsNull(1))
                    {
                        // The period's EndDate is kept in EndCoupunDate and bounds the coupon sum
                        // below.
                        EndCoupunDate = Convert.ToDateTime(tmp.Rows[0][1]);

                        // Cpn is the sum of the journal's coupons charged on or after that period
                        // end date.
                        query = @"select sum(Coupon) from t_S_CPJournalPercent where RefCap = ? and ChargeDate >= ?";
                        object coupon = db.ExecQuery(query, QueryResultTypes.Scalar,
                            new DbParameterDescriptor("p0", CapitalId),
                            new DbParameterDescriptor("p1", EndCoupunDate));
                        if (coupon != null && coupon != DBNull.Value)
                        {
                            ViewObject.Cpn.Value = coupon;
                            // The same sum, rounded to 2 places, pre-fills CostServLn, which
                            // IsCalcRate copies into the credit cost.
                            ViewObject.CostServLn.Value = Math.Round(Convert.ToDecimal(coupon), 2, MidpointRounding.AwayFromZero);
                        }
                    }
                    if (!tmp.Rows[0].IsNull(2))
                    {
                        ViewObject.StartCpnDate.Value = Convert.ToDateTime(tmp.Rows[0][2]);
                        // startCpnDate is kept locally as well, because the AI formula below needs
                        // it.
                        startCpnDate = Convert.ToDateTime(tmp.Rows[0][2]);
                    }
                }
                else
                {
                    // A cleared StartCpnDate makes GetCalculationParams report year 1, so
                    // validation flags the missing coupon period.
                    ViewObject.StartCpnDate.Value = null;
                }

                // The coupon rate comes from the first journal charge on or after the redemption
                // date.
                query = @"select CreditPercent from t_S_CPJournalPercent where RefCap = ? and 
                    ChargeDate = (select min(ChargeDate) from t_S_CPJournalPercent where RefCap = ? and ChargeDate >= ?)";
                object percent = db.ExecQuery(query, QueryResultTypes.Scalar,
                    new DbParameterDescriptor("p0", CapitalId),
                    new DbParameterDescriptor("p1", CapitalId),
                    new DbParameterDescriptor("p2", redemptionDate));
                if (percent != null && percent != DBNull.Value)
                {
                    // Without such a charge the rate editor keeps its previous value.
                    ViewObject.CouponRate.Value = Math.Round(Convert.ToDecimal(percent), 2, MidpointRounding.AwayFromZero);
                }

                // PercentNom is summed over all repayment plan rows whose EndDate is on or before
                // the redemption date.
                query = @"select sum(PercentNom) from t_S_CPPlanDebt where RefCap = ? and 
                    EndDate in (select EndDate from t_S_CPPlanDebt where RefCap = ? and EndDate <= ?)";
                object discharge = db.ExecQuery(query, QueryResultTypes.Scalar,
                    new DbParameterDescriptor("p0", CapitalId),
                    new DbParameterDescriptor("p1", CapitalId),
                    new DbParameterDescriptor("p2", redemptionDate));
                object nom = null;
                if (discharge != null && discharge != DBNull.Value)
                {
                    // The remaining nominal is 1000 less the repaid percentage: repayments summing
                    // to 25 leave 1000 − 250 = 750.00.
                    nom = Math.Round(1000 - 1000 * Convert.ToDecimal(discharge) / 100, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // With no repayment yet, the full 1000 applies.
                    nom = 1000;
                }
                ViewObject.Nom.Value = Math.Round(Convert.ToDecimal(nom), 2, MidpointRounding.AwayFromZero);
                // The same twice-the-nominal cap as in Nom_ValueChanged is applied.
                ViewObject.CPRub.MaxValue = Convert.ToDecimal(nom) * 2;

                // Accrued interest needs both the coupon rate and the period start, and otherwise
                // it is 0, which makes Calculate return early.
                if (percent != null && percent != DBNull.Value && startCpnDate != null && startCpnDate != DBNull.Value)
                {
                    // AI = nominal × rate × days since period start / 365 / 100. A nominal of 1000
                    // at 8% after 91 days gives 19.9452…, shown as 19.95.
                    decimal ai = Convert.ToDecimal(nom) * Convert.ToDecimal(percent) * (redemptionDate - Convert.ToDateTime(startCpnDate)).Days / 365 / 100;
                    ViewObject.AI.Value = Math.Round(ai, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    ViewObject.AI.Value = 0;
                }

                // The allowed bond count is fetched from the server for the issue and date.
                if (redemptionDate.Year >= 1980)
                {
                    long MaxCapitalsCount = CapitalOperationsServer.GetCapitalCount(CapitalId, redemptionDate);
                    ViewObject.MaxCapitalsCount.Value = MaxCapitalsCount;
                }
            }

            // With false, an existing credit start is kept, and it is set only when still empty.
            if (fillCreditDates || ViewObject.StartCrdtDate.Value == null)
            {
                ViewObject.StartCrdtDate.Value = redemptionDate;
            }
            // The credit end is taken from the discharge date under the same rule.
            if (fillCreditDates || ViewObject.EndCrdtDate.Value == null)
            {
                DateTime date = Convert.ToDateTime(ViewObject.DateDischarge.Value);
                ViewObject.EndCrdtDate.Value = date;
            }
        }

        /// <summary>
        /// возвращает объект со всеми описанными параметрами расчета
        /// </summary>
        LoanToCreditParams GetCalculationParams()
        {
            // Every call builds a new snapshot from the editors' current values, so callers must
            // call again after writing to an editor to see the change.
            LoanToCreditParams output = new LoanToCreditParams();

            output.CalcDate = DateTime.Today;
            // Name is the stored calculation's name, set by LoadData or SaveData, and DeleteData
            // uses it.
            output.Name = Name;

            //общие параметры
            output.CapitalId = CapitalId;
            output.OfficialNumber = CapitalOfficialNumber;
            // A null StartCpnDate leaves the default year-1 value, which the < 1980 checks treat
            // as missing.
            if (ViewObject.StartCpnDate.Value != null)
            {
                output.StartCpnDate = Convert.ToDateTime(ViewObject.StartCpnDate.Value);
            }
            // Empty date editors convert to DateTime.MinValue, which also falls under the year
            // checks.
            output.RedemptionDate = Convert.ToDateTime(ViewObject.RedemptionDate.Value);
            output.PaimentId = PaimentId;
            output.EndCpnDate = EndCoupunDate;
            output.DateDischarge = Convert.ToDateTime(ViewObject.DateDischarge.Value);
            output.CouponRate = Convert.ToDecimal(ViewObject.CouponRate.Value);
            output.Cpn = Convert.ToDecimal(ViewObject.Cpn.Value);
            output.AI = Convert.ToDecimal(ViewObject.AI.Value);
            output.Nom = Convert.ToDecimal(ViewObject.Nom.Value);

            output.YTM = Convert.ToDecimal(ViewObject.YTM.Value);
            output.CPRub = Convert.ToDecimal(ViewObject.CPRub.Value);
            output.CP = Convert.ToDecimal(ViewObject.CP.Value);
            // A null DiffPCNom reads as 0.
            output.DiffPCNom = ViewObject.DiffPCNom.Value != null ? Convert.ToDecimal(ViewObject.DiffPCNom.Value) : 0;

            // The row index is 0 for market price plus AI and 1 for nominal cover, and it is
            // stored as IsCoverNom.
            output.CreditAttraction = Convert.ToInt32(ViewObject.CreditAttraction.ActiveRow.Index);
            output.StartCrdtDate = Convert.ToDateTime(ViewObject.StartCrdtDate.Value);
            output.EndCrdtDate = Convert.ToDateTime(ViewObject.EndCrdtDate.Value);
            output.CostServCrdt = Convert.ToDecimal(ViewObject.CostServCrdt.Value);
            output.IsCalcRate = ViewObject.IsCalcRate.Checked;
            output.CrdtRate = Convert.ToDecimal(ViewObject.CrdtRate.Value);
            output.ServCrdt = Convert.ToDecimal(ViewObject.ServCrdt.Value);
            output.CostServLn = Convert.ToDecimal(ViewObject.CostServLn.Value);
            output.IsCalcFrmRSum = ViewObject.IsCalcFrmRSum.Checked;
            output.Count = Convert.ToInt64(ViewObject.Count.Value);
            output.CrdtSum = Convert.ToDecimal(ViewObject.CrdtSum.Value);
            output.RepaymentSum = Convert.ToDecimal(ViewObject.RepaymentSum.Value);

            output.TotalNom = Convert.ToDecimal(ViewObject.TotalNom.Value);
            output.TotalCpnInc = Convert.ToDecimal(ViewObject.TotalCpnInc.Value);
            output.TotalDiffPCNom = Convert.ToDecimal(ViewObject.TotalDiffPCNom.Value);
            output.TotalServCrdt = Convert.ToDecimal(ViewObject.TotalServCrdt.Value);
            output.TotalCostServ = Convert.ToDecimal(ViewObject.TotalCostServ.Value);

            // MaxCapitalsCount is 0 when the editor is empty, which makes any positive count
            // exceed it.
            output.MaxCapitalsCount = ViewObject.MaxCapitalsCount.Value != null ? Convert.ToInt64(ViewObject.MaxCapitalsCount.Value) : 0;

            return output;
        }

        /// <summary>
        /// Выпоняет расчет
        /// </summary>
        bool Calculate()
        {
            // Calculate runs in stages, writing each result into the editors: price or yield,
            // DiffPCNom, credit rate or cost, ServCrdt, count and sums, then totals.
            object redemptionDate = ViewObject.RedemptionDate.Value;
            if (!CheckValue(redemptionDate))
            {
                return false;
            }

            //подготавливаемся к проведению расчетов
            LoanToCreditParams crdt = GetCalculationParams();
            // Without a coupon rate, nominal, coupon sum and accrued interest there is nothing to
            // derive, so it stops with false.
            if (crdt.CouponRate == 0 || crdt.Nom == 0 || crdt.Cpn == 0 || crdt.AI == 0)
            {
                return false;
            }

            // rb1 on means the price is typed and the yield is computed; otherwise the price is
            // computed from the typed yield.
            CalculatedValue calculatedParam = ViewObject.rb1.Checked ? CalculatedValue.YTM : CalculatedValue.CurrPrice;

            //проверяем корректность введенных данных для расчета
            object ai = ViewObject.AI.Value;
            object dateDischarge = ViewObject.DateDischarge.Value;
            object couponRate = ViewObject.CouponRate.Value;
            object cpn = ViewObject.Cpn.Value;
            object aiForCalc = ViewObject.AI.Value;
            object nom = ViewObject.Nom.Value;
            object YTM = ViewObject.YTM.Value;
            object cprub = ViewObject.CPRub.Value;

            if (CheckValue(ai) && CheckValue(dateDischarge) && CheckValue(couponRate) && CheckValue(cpn) && CheckValue(aiForCalc) && CheckValue(nom))
            {
                // && binds before ||: the yield mode needs a price, and the price mode needs a
                // yield.
                if (calculatedParam == CalculatedValue.YTM && CheckValue(cprub) || calculatedParam == CalculatedValue.CurrPrice && CheckValue(YTM))
                {
                    switch (calculatedParam)
                    {
                        case CalculatedValue.CurrPrice:
                            // The server returns a value from which AI is subtracted to give the
                            // price without accrued interest, kept to 3 places before display
                            // rounding.
                            cprub = Math.Round(CapitalOperationsServer.Calculate(crdt.RedemptionDate, CapitalId, crdt.YTM, calculatedParam) - crdt.AI, 3, MidpointRounding.AwayFromZero);
                            ViewObject.CPRub.Value = Math.Round(Convert.ToDecimal(cprub), 2, MidpointRounding.AwayFromZero);
                            // CP is the price as a percentage of nominal: 985.123 on 1000 gives
                            // 98.512.
                            ViewObject.CP.Value = Math.Round(Convert.ToDecimal(cprub) / crdt.Nom * 100, 3, MidpointRounding.AwayFromZero);
                            break;
                        case CalculatedValue.YTM:
                            // The price in roubles is rebuilt from CP, and AI is added back, so
                            // the server receives price plus AI in this direction too.
                            decimal p1 = Math.Round(crdt.Nom * crdt.CP / 100, 4, MidpointRounding.AwayFromZero);
                            YTM = CapitalOperationsServer.Calculate(Convert.ToDateTime(redemptionDate), CapitalId, p1 + crdt.AI, calculatedParam);
                            ViewObject.YTM.Value = Math.Round(Convert.ToDecimal(YTM), 4, MidpointRounding.AwayFromZero);
                            break;
                    }

                    // DiffPCNom = price − nominal: 985 − 1000 = −15.00. In the yield branch cprub
                    // is the price read from the editor before the switch.
                    ViewObject.DiffPCNom.Value = Math.Round(Convert.ToDecimal(cprub) - Convert.ToDecimal(nom), 2, MidpointRounding.AwayFromZero);

                    // The snapshot is re-read so that the price, yield and DiffPCNom just written
                    // are used.
                    crdt = GetCalculationParams();

                    // The credit base per bond is the nominal when index 1 is chosen, and
                    // otherwise the price plus AI.
                    decimal credAtr = ViewObject.CreditAttraction.SelectedRow.Index == 1 ? crdt.Nom : crdt.AI + crdt.CPRub;

                    DateTime fromD = crdt.StartCrdtDate;
                    DateTime toD = new DateTime(fromD.Year, 12, 31);

                    // In rate mode the credit is split into calendar-year pieces starting the day
                    // after the credit start, and each piece is a fraction of its year's length.
                    if (ViewObject.IsCalcRate.Checked)
                    {
                        fromD = crdt.StartCrdtDate.AddDays(1);
                        toD = new DateTime(fromD.Year, 12, 31);
                        decimal dif = 0m;
                        decimal days = 0;
                        // Two pieces of 92 days in a 365-day year and 183 days in a 366-day year
                        // give dif = 0.2521 + 0.5 = 0.7521.
                        while (toD < crdt.EndCrdtDate)
                        {
                            days = DaysInAYear(fromD.Year);
                            dif += decimal.Divide((toD - fromD).Days + 1, days);
                            fromD = toD.AddDays(1);
                            toD = new DateTime(fromD.Year, 12, 31);
                        }
                        days = DaysInAYear(fromD.Year);
                        dif += decimal.Divide((crdt.EndCrdtDate - fromD).Days + 1, days);
                        // This solves CostServCrdt = AI + DiffPCNom + base × rate × dif / 100 for
                        // the rate. A cost of 60 with AI 20 and DiffPCNom −10 leaves 50; 50 × 100
                        // / 1000 / 0.5 gives a rate of 10.
                        decimal k = (crdt.CostServCrdt - crdt.AI - crdt.DiffPCNom) * 100 / Math.Abs(credAtr) / dif;
                        ViewObject.CrdtRate.Value = Math.Round(k, 2, MidpointRounding.AwayFromZero);
                    }

                    // The snapshot is re-read so the rate just derived, or the typed one, is used.
                    crdt = GetCalculationParams();
                    decimal r = 0m;
                    fromD = crdt.StartCrdtDate.AddDays(1);
                    toD = new DateTime(fromD.Year, 12, 31);
                    while (toD < crdt.EndCrdtDate)
                    {
                        // Interest per bond is summed by calendar year: base × days × rate / year
                        // length / 100. A base of 1000 at 10% for half a year gives 50.
                        r += credAtr * ((toD - fromD).Days + 1) * crdt.CrdtRate / DaysInAYear(fromD.Year) / 100;
                        fromD = toD.AddDays(1);
                        toD = new DateTime(fromD.Year, 12, 31);
                    }
                    r += credAtr * ((crdt.EndCrdtDate - fromD).Days + 1) * crdt.CrdtRate / DaysInAYear(fromD.Year) / 100;

                    // ServCrdt is the per-bond credit interest. With the figures above the cost
                    // would be 20 − 10 + 50 = 60, matching the rate-mode example.
                    ViewObject.ServCrdt.Value = Math.Round(r, 2, MidpointRounding.AwayFromZero);

                    crdt = GetCalculationParams();
                    if (!ViewObject.IsCalcRate.Checked)
                    {
                        // In rate-input mode the per-bond cost is built from its three parts. In
                        // rate mode the typed cost is kept.
                        ViewObject.CostServCrdt.Value = Math.Round(crdt.AI + crdt.DiffPCNom + crdt.ServCrdt, 2, MidpointRounding.AwayFromZero);
                    }

                    crdt = GetCalculationParams();
                    if (ViewObject.rb3.Checked)
                    {
                        if (crdt.IsCalcFrmRSum)
                        {
                            // Only whole bonds can be bought from the repayment sum: 1,000,500 /
                            // (980 + 20) = 1000.5 becomes 1000.
                            ViewObject.Count.Value = Math.Truncate(crdt.RepaymentSum / (crdt.CPRub + crdt.AI));
                        }
                        else
                        {
                            if (crdt.CreditAttraction == 1)
                            {//"на покрытие номинальной стоимости"
                                // With nominal cover the count is credit sum / nominal: 500,000 /
                                // 1000 = 500.00.
                                ViewObject.Count.Value = Math.Round(crdt.CrdtSum / crdt.Nom, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {//на покрытие рыночной стоимости ценных бумаг и НКД
                                ViewObject.Count.Value = Math.Round(crdt.CrdtSum / (crdt.CPRub + crdt.AI), 2, MidpointRounding.AwayFromZero);
                            }
                        }

                        // The count just written is read back so that the other sum can be
                        // computed from it.
                        crdt = GetCalculationParams();
                        if (crdt.IsCalcFrmRSum)
                        {
                            if (crdt.CreditAttraction == 1)
                            {//"на покрытие номинальной стоимости"
                                ViewObject.CrdtSum.Value = Math.Round(crdt.Count * crdt.Nom, 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {//на покрытие рыночной стоимости ценных бумаг и НКД
                                ViewObject.CrdtSum.Value = Math.Round(crdt.Count * (crdt.CPRub + crdt.AI), 2, MidpointRounding.AwayFromZero);
                            }
                        }
                        else
                        {
                            // The repayment sum needed for the derived count is always priced at
                            // market price plus AI.
                            ViewObject.RepaymentSum.Value = Math.Round(crdt.Count * (crdt.CPRub + crdt.AI), 2, MidpointRounding.AwayFromZero);
                        }
                    }
                    // In typed-count mode both sums follow from the count, and only the credit sum
                    // depends on the cover choice.
                    if (ViewObject.rb4.Checked)
                    {
                        if (crdt.CreditAttraction == 1)
                        {//"на покрытие номинальной стоимости"
                            ViewObject.CrdtSum.Value = Math.Round(crdt.Count * crdt.Nom, 2, MidpointRounding.AwayFromZero);
                        }
                        else
                        {//на покрытие рыночной стоимости ценных бумаг и НКД
                            ViewObject.CrdtSum.Value = Math.Round(crdt.Count * (crdt.CPRub + crdt.AI), 2, MidpointRounding.AwayFromZero);
                        }
                        ViewObject.RepaymentSum.Value = Math.Round(crdt.Count * (crdt.CPRub + crdt.AI), 2, MidpointRounding.AwayFromZero);
                    }

                    // The totals are per-bond values multiplied by the count: a nominal of 750 and
                    // 1000 bonds give TotalNom 750,000.00.
                    crdt = GetCalculationParams();
                    ViewObject.TotalNom.Value = Math.Round(crdt.Nom * crdt.Count, 2, MidpointRounding.AwayFromZero);
                    ViewObject.TotalCpnInc.Value = Math.Round(crdt.AI * crdt.Count, 2, MidpointRounding.AwayFromZero);
                    ViewObject.TotalDiffPCNom.Value = Math.Round(crdt.DiffPCNom * crdt.Count, 2, MidpointRounding.AwayFromZero);
                    ViewObject.TotalServCrdt.Value = Math.Round(crdt.ServCrdt * crdt.Count, 2, MidpointRounding.AwayFromZero);
                    ViewObject.TotalCostServ.Value = Math.Round(crdt.CostServCrdt * crdt.Count, 2, MidpointRounding.AwayFromZero);

                    return true;
                }
            }
            // Missing inputs for the chosen mode leave every editor unchanged.
            return false;
        }

        /// <summary>
        /// Проверяет наличие значения
        /// </summary>
        bool CheckValue(object value)
        {
            // A value counts as filled unless it is null or DBNull.
            return value != null && value != DBNull.Value;
        }

        /// <summary>
        /// Наводимся мышкой на дату выкупа
        /// </summary>
        void RedemptionDate_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            // There is no tooltip until an issue with both period dates has been selected.
            if (string.IsNullOrEmpty(RedemptionDateFilter))
            {
                return;
            }
            ToolTip.ToolTipText = RedemptionDateFilter;
            // The tooltip appears just below the editor, at its bottom-left corner in screen
            // coordinates.
            Point location = ViewObject.RedemptionDate.PointToScreen(new Point(ViewObject.RedemptionDate.UIElement.Rect.Left, ViewObject.RedemptionDate.UIElement.Rect.Bottom));
            ToolTip.Show(location);
        }

        /// <summary>
        /// Убираем подсказку
        /// </summary>
        void RedemptionDate_MouseLeave(object sender, EventArgs e)
        {
            ToolTip.Hide();
        }

        /// <summary>
        /// Наводимся мышкой на количество выкупаемых ценных бумаг
        /// </summary>
        void Count_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            // The warning tooltip appears only when the count exceeds the allowed maximum.
            LoanToCreditParams calc = GetCalculationParams();
            if (calc.Count <= calc.MaxCapitalsCount)
            {
                return;
            }
            string message = string.Format("Количество выкупаемых ценных бумаг не должно быть больше количества размещенных ценных бумаг ({0})", calc.MaxCapitalsCount);
            ToolTip.ToolTipText = message;
            Point location = ViewObject.Count.PointToScreen(new Point(ViewObject.Count.UIElement.Rect.Left, ViewObject.Count.UIElement.Rect.Bottom));
            ToolTip.Show(location);
        }

        /// <summary>
        /// Убираем подсказку
        /// </summary>
        void Count_MouseLeave(object sender, EventArgs e)
        {
            ToolTip.Hide();
        }

        /// <summary>
        /// Класс для представления сохраненных расчетов
        /// </summary>
        class Calculation
        {
            /// <summary>
            /// Holds one row of the saved-calculations query, used only to build the Calculations
            /// list.
            /// </summary>
            internal Calculation(int id, DateTime calculationDate, string comment)
            {
                CalculationDate = calculationDate;
                Comment = comment;
                Id = id;
            }
            internal int Id { get; set; }
            internal DateTime CalculationDate { get; set; }
            internal string Comment { get; set; }
        }

        /// <summary>
        /// Получить список комментариев расчетов
        /// </summary>
        List<Calculation> GetCalculationsList()
        {
            // Saved calculations are read newest first and then by name.
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                List<Calculation> list = new List<Calculation>();
                string query = @"select Distinct CalcDate, Name, id from f_S_ReplaceIssForLn order by CalcDate desc, Name";
                DataTable tmp = (DataTable)db.ExecQuery(query, QueryResultTypes.DataTable);
                foreach (DataRow row in tmp.Rows)
                {
                    // Columns are read by position: 0 CalcDate, 1 Name, 2 id.
                    Calculation calc = new Calculation(Convert.ToInt32(row[2]), Convert.ToDateTime(row[0]), row[1].ToString());
                    list.Add(calc);
                }
                return list;
            }
        }

        /// <summary>
        /// Устанавливаем список сохраненных рассчетов
        /// </summary>
        void SetCalculations()
        {
            List<Calculation> calculations = GetCalculationsList();
            ComboBoxTool calculationList = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["Calculations"];
            // The list is rebuilt from scratch, so stale entries go.
            calculationList.ValueList.ValueListItems.Clear();
            foreach (Calculation item in calculations)
            {
                // The data value is the name-and-date key, and the text shows the name followed by
                // the date in parentheses, which GetCalculationSaveName later strips.
                calculationList.ValueList.ValueListItems.Add(GetCalculationKey(item.Comment, item.CalculationDate), string.Format("{0} ({1})", item.Comment, item.CalculationDate.ToShortDateString()));
            }
            if (calculationList.ValueList.ValueListItems.Count > 0)
            {
                // The newest calculation is preselected whenever any exist.
                calculationList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Устанавливаем выпуск ценных бумаг
        /// </summary>
        void SetCapital(long capitalId)
        {
            // The issue is found by its Id among the combo's items. The combo only holds issues
            // not yet discharged, so an older issue yields no item.
            ComboBoxTool refCapitalList = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["RegNum"];
            refCapitalList.SelectedItem = refCapitalList.ValueList.FindByDataValue(capitalId);
        }

        /// <summary>
        /// Загружает указанный расчет
        /// </summary>
        void LoadData(string calculationKey)
        {
            // The key is split back into name and date, and the stored header row with that name
            // and date is loaded.
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                string calculationName = string.Empty;
                DateTime calculationDate = DateTime.MinValue;
                GetCalculationUniqueParams(calculationKey, ref calculationDate, ref calculationName);

                // Only the first matching row is used when several share a name and date.
                DataTable current = (DataTable)db.ExecQuery(@"select * from f_S_ReplaceIssForLn where Name = ? and CalcDate = ?",
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", calculationName), new DbParameterDescriptor("p1", calculationDate));
                if (current.Rows.Count > 0)
                {
                    // While the fields are filled, the conversion handlers must not recompute them
                    // from half-loaded values.
                    IsLoadData = true;
                    DataRow row = current.Rows[0];
                    CapitalId = Convert.ToInt64(row["CapId"]);
                    // Choosing the issue resets the form (Id too), so the Id is taken after it.
                    SetCapital(CapitalId);
                    Id = Convert.ToInt64(row["Id"]);
                    PaimentId = Convert.ToInt32(row["NumCpn"]);
                    Name = row["Name"].ToString();
                    CalculationDate = Convert.ToDateTime(row["CalcDate"]);
                    ViewObject.StartCpnDate.Value = row["StartCpnDate"];
                    EndCoupunDate = Convert.ToDateTime(row["EndCpnDate"]);
                    ViewObject.RedemptionDate.Value = row["RedemptionDate"];
                    ViewObject.DateDischarge.Value = row["DateDischarge"];
                    ViewObject.CouponRate.Value = row["CouponRate"];
                    ViewObject.Cpn.Value = row["Cpn"];
                    ViewObject.AI.Value = row["AI"];
                    ViewObject.Nom.Value = row["Nom"];
                    ViewObject.CP.Value = row["CP"];
                    ViewObject.CPRub.Value = row["CPRub"];
                    ViewObject.DiffPCNom.Value = row["DiffPCNom"];
                    ViewObject.YTM.Value = row["YTM"];
                    ViewObject.StartCrdtDate.Value = row["StartCrdtDate"];
                    ViewObject.EndCrdtDate.Value = row["EndCrdtDate"];
                    ViewObject.CrdtRate.Value = row["CrdtRate"];
                    ViewObject.ServCrdt.Value = row["ServCrdt"];
                    ViewObject.CostServLn.Value = row["CostServLn"];
                    ViewObject.CostServCrdt.Value = row["CostServCrdt"];
                    // The stored IsCoverNom index selects the same cover option row.
                    ViewObject.CreditAttraction.Rows[Convert.ToInt32(row["IsCoverNom"])].Activate();
                    ViewObject.Count.Value = row["Count"];
                    ViewObject.CrdtSum.Value = row["CrdtSum"];
                    ViewObject.RepaymentSum.Value = row["RepaymentSum"];
                    ViewObject.TotalNom.Value = row["TotalNom"];
                    ViewObject.TotalCpnInc.Value = row["TotalCpnInc"];
                    ViewObject.TotalDiffPCNom.Value = row["TotalDiffPCNom"];
                    ViewObject.TotalServCrdt.Value = row["TotalServCrdt"];
                    ViewObject.TotalCostServ.Value = row["TotalCostServ"];
                    IsLoadData = false;

                    // Определяем детали
                    IEntity en = Workplace.ActiveScheme.RootPackage.FindEntityByName("4810b086-68c1-48a4-a4f8-290d7e0692fb");
                    // The plan rows are those linked to this header Id.
                    IDataUpdater du = en.GetDataUpdater(String.Format("RefReplaceIssFLn = {0}", Id));
                    try
                    {
                        DataTable dt = new DataTable();
                        du.Fill(ref dt);
                        // A copy is kept, so the plan no longer depends on the data updater that
                        // is disposed below.
                        CreditServicePlan = dt.Copy();
                    }
                    finally
                    {
                        if (du != null)
                        {
                            du.Dispose();
                        }
                    }

                    // устанавливаем данные
                    ViewObject.CreditServisePlanGrid.DataSource = CreditServicePlan;
                }
            }
        }

        /// <summary>
        /// Загружает пустые данные по деталям
        /// </summary>
        void GetEmptyCreditDetailData()
        {
            // The "1 = 2" filter returns the plan entity's columns without rows, giving an empty
            // table with the right shape.
            IEntity en = Workplace.ActiveScheme.RootPackage.FindEntityByName("4810b086-68c1-48a4-a4f8-290d7e0692fb");
            IDataUpdater du = en.GetDataUpdater("1 = 2");
            try
            {
                DataTable dt = new DataTable();
                du.Fill(ref dt);
                CreditServicePlan = dt.Copy();
            }
            finally
            {
                if (du != null)
                {
                    du.Dispose();
                }
            }
        }

        /// <summary>
        /// Получает и возвращает комментарий для сохранения расчета
        /// </summary>
        bool GetCalculationSaveName(ref string calculationName)
        {
            // The names of existing calculations are offered to the name form.
            List<string> comments = new List<string>();
            ComboBoxTool calculationList = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["Calculations"];

            foreach (ValueListItem item in calculationList.ValueList.ValueListItems)
            {
                // The display text is cut at the first "(" to drop the date suffix, so a name that
                // itself contains "(" is cut there too.
                comments.Add(item.DisplayText.Split('(')[0].Trim());
            }
            // False means the user cancelled, and SaveData then stops.
            return SelectCommentForm.ShowSaveCalcResultsForm(comments, ref calculationName);
        }

        /// <summary>
        /// Сохраняем данные
        /// </summary>
        bool SaveData()
        {
            // Editors flagged as invalid block saving outright.
            if (InvalidDataEditors.Count > 0)
            {
                MessageBox.Show("Сохранение расчета невозможно. Параметры расчета введены неверно", "Сохранение данных", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            string name = string.Empty;
            bool succes = GetCalculationSaveName(ref name);
            if (!succes)
            {
                return false;
            }

            // The operation indicator is stopped on both the success and the failure path.
            Workplace.OperationObj.Text = "Сохранение данных";
            Workplace.OperationObj.StartOperation();
            try
            {
                Name = name;
                CalculationDate = DateTime.Today;
                // Name and CalculationDate are set first, so DeleteData removes any calculation
                // already saved today under this name. A resave therefore replaces it instead of
                // adding a duplicate.
                DeleteData();

                LoanToCreditParams calculationParams = GetCalculationParams();

                IEntity en = Workplace.ActiveScheme.RootPackage.FindEntityByName("0b092da1-c0dc-4288-9ca1-f057bdebf1c9");
                long id = -1;
                // The header table is loaded empty with its columns, so the row written below is
                // the only one in it.
                IDataUpdater du = en.GetDataUpdater("1 = 2");
                try
                {
                    DataTable dt = new DataTable();
                    du.Fill(ref dt);

                    // GetRow looks for a row with the same date and name, and otherwise gives a
                    // new detached row.
                    DataRow newRow = GetRow(dt, name, calculationParams.CalcDate);

                    newRow.BeginEdit();

                    newRow["SourceID"] = FinSourcePlanningNavigation.Instance.CurrentSourceID;
                    // TaskID -1 is written because no task is linked.
                    newRow["TaskID"] = -1;

                    newRow["CapID"] = CapitalId;
                    newRow["CalcDate"] = calculationParams.CalcDate;
                    newRow["Name"] = name;
                    newRow["OfficialNumber"] = calculationParams.OfficialNumber;
                    newRow["NumCpn"] = calculationParams.PaimentId;
                    newRow["StartCpnDate"] = calculationParams.StartCpnDate;
                    newRow["EndCpnDate"] = calculationParams.EndCpnDate;
                    newRow["RedemptionDate"] = calculationParams.RedemptionDate;
                    newRow["DateDischarge"] = calculationParams.DateDischarge;
                    newRow["Cpn"] = calculationParams.Cpn;
                    newRow["AI"] = calculationParams.AI;
                    newRow["Nom"] = calculationParams.Nom;
                    newRow["CP"] = calculationParams.CP;
                    newRow["CPRub"] = calculationParams.CPRub;
                    newRow["DiffPCNom"] = calculationParams.DiffPCNom;
                    newRow["YTM"] = calculationParams.YTM;
                    newRow["CouponRate"] = calculationParams.CouponRate;
                    newRow["StartCrdtDate"] = calculationParams.StartCrdtDate;
                    newRow["EndCrdtDate"] = calculationParams.EndCrdtDate;
                    newRow["IsCalcRate"] = calculationParams.IsCalcRate;
                    newRow["CrdtRate"] = calculationParams.CrdtRate;
                    newRow["ServCrdt"] = calculationParams.ServCrdt;
                    newRow["CostServLn"] = calculationParams.CostServLn;
                    newRow["CostServCrdt"] = calculationParams.CostServCrdt;
                    newRow["IsCoverNom"] = calculationParams.CreditAttraction;
                    newRow["Count"] = calculationParams.Count;
                    newRow["CrdtSum"] = calculationParams.CrdtSum;
                    newRow["RepaymentSum"] = calculationParams.RepaymentSum;
                    newRow["TotalNom"] = calculationParams.TotalNom;
                    newRow["TotalCpnInc"] = calculationParams.TotalCpnInc;
                    newRow["TotalDiffPCNom"] = calculationParams.TotalDiffPCNom;
                    newRow["TotalServCrdt"] = calculationParams.TotalServCrdt;
                    newRow["TotalCostServ"] = calculationParams.TotalCostServ;

                    newRow.EndEdit();
                    // A new row is added to the table only once, since a found row already belongs
                    // to it.
                    if (newRow.RowState == DataRowState.Added || newRow.RowState == DataRowState.Detached)
                    {
                        dt.Rows.Add(newRow);
                    }
                    // After Update the header row carries the stored ID, which is read back from
                    // the first row.
                    du.Update(ref dt);
                    dt.AcceptChanges();

                    id = Convert.ToInt64(dt.Rows[0]["ID"]);
                    Name = name;
                }
                finally
                {
                    if (du != null)
                    {
                        du.Dispose();
                    }
                }

                using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
                {
                    // Any plan rows already linked to the new header ID are removed before the
                    // current plan is written.
                    db.ExecQuery(string.Format("delete from t_S_ReIssForLnServ where RefReplaceIssFLn = {0}",
                    id), QueryResultTypes.NonQuery);
                }

                IEntity enPlan = Workplace.ActiveScheme.RootPackage.FindEntityByName("4810b086-68c1-48a4-a4f8-290d7e0692fb");
                IDataUpdater duPlan = enPlan.GetDataUpdater(String.Format("RefReplaceIssFLn = {0}", id));
                try
                {
                    // Сохраняем детали                    
                    foreach (DataRow dr in CreditServicePlan.Rows)
                    {
                        // A row read from a stored calculation is written as a new row, so that
                        // calculation keeps its own plan.
                        if (dr.RowState == DataRowState.Unchanged)
                        {
                            dr.SetAdded();
                            dr["ID"] = enPlan.GetGeneratorNextValue;
                        }
                        // Every plan row is relinked to the header just saved.
                        dr["RefReplaceIssFLn"] = id;
                    }
                    DataTable toSaveDt = CreditServicePlan.Copy();
                    // The plan is written through a copy, and that copy becomes the bound plan
                    // afterwards.
                    duPlan.Update(ref toSaveDt);
                    // устанавливаем данные
                    CreditServicePlan = toSaveDt.Copy();
                }
                finally
                {
                    if (duPlan != null)
                    {
                        duPlan.Dispose();
                    }
                }

                // The list entry is added or reused and then selected.
                AddCalculation(name, calculationParams.CalcDate);

                Workplace.OperationObj.StopOperation();

                return true;
            }
            catch(Exception)
            {
                // On failure the indicator is stopped and the exception is passed on unchanged.
                Workplace.OperationObj.StopOperation();
                throw;
            }
        }

        /// <summary>
        /// Возвращает существующую запись если существует, если нет новую запись
        /// </summary>
        DataRow GetRow(DataTable dtData, string calculationName, DateTime calculationDate)
        {
            // Single quotes are doubled for the DataTable.Select expression, so a name such as
            // it's becomes it''s.
            string escapedName = calculationName == null ? null : calculationName.Replace("'", "''");
            DataRow[] existRow = dtData.Select(string.Format("CalcDate = '{0}' and Name = '{1}'", calculationDate, escapedName));
            if (existRow.Length > 0)
            {
                return existRow[0];
            }
            return dtData.NewRow();
        }


        /// <summary>
        /// Удаляет существующие данные
        /// </summary>
        void DeleteData()
        {
            // The stored calculation is identified by CalculationDate and Name, the values set by
            // LoadData or SaveData.
            Workplace.OperationObj.Text = "Удаление данных";
            Workplace.OperationObj.StartOperation();
            try
            {
                LoanToCreditParams calculationParams = GetCalculationParams();
                using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
                {
                    // Plan rows are deleted before their header rows, children before parent,
                    // matched through the headers' IDs.
                    db.ExecQuery("delete from t_S_ReIssForLnServ where RefReplaceIssFLn in (select ID from f_S_ReplaceIssForLn where CalcDate = ? and Name = ?)",
                        QueryResultTypes.NonQuery,
                        new DbParameterDescriptor("p0", CalculationDate),
                        new DbParameterDescriptor("p1", calculationParams.Name));
                    db.ExecQuery("delete from f_S_ReplaceIssForLn where CalcDate = ? and Name = ?",
                                      QueryResultTypes.NonQuery,
                                      new DbParameterDescriptor("p0", CalculationDate),
                                      new DbParameterDescriptor("p1", calculationParams.Name));
                }
                Workplace.OperationObj.StopOperation();
            }
            catch
            {
                Workplace.OperationObj.StopOperation();
                throw;
            }
        }

        /// <summary>
        /// Удаляет расчет
        /// </summary>
        void DeleteCalculation()
        {
            // The selected entry is removed from the list only; DeleteData has already removed the
            // stored rows.
            ComboBoxTool cb = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["Calculations"];
            if (cb.SelectedItem != null)
            {
                cb.ValueList.ValueListItems.Remove(cb.SelectedItem);
            }
            if (cb.ValueList.ValueListItems.Count > 0)
            {
                // Another calculation is selected when one remains.
                cb.SelectedIndex = 0;
            }
            else
            {
                // With the list empty, the form returns to a new calculation for the current
                // issue.
                cb.SelectedIndex = -1;
                SetDefaultValues();
                SetRedemptionDate(true);
            }
        }

        /// <summary>
        /// Добавляет рассчет в котлекцию элементов
        /// </summary>
        void AddCalculation(string calculationName, DateTime calculationDate)
        {
            // Saving under an existing name and date reuses that list entry instead of adding a
            // second one.
            ComboBoxTool cb = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["Calculations"];
            string key = GetCalculationKey(calculationName, calculationDate);
            ValueListItem item = cb.ValueList.FindByDataValue(key);
            if (item == null)
            {
                // The item has the same key and text format as those built in SetCalculations.
                item = cb.ValueList.ValueListItems.Add(key, string.Format("{0} ({1})", calculationName, calculationDate.ToShortDateString()));
            }
            cb.SelectedItem = item;
        }

        /// <summary>
        /// Формирует строку-ключ, который отображает уникальность расчета
        /// </summary>
        string GetCalculationKey(string calculationName, DateTime calculationDate)
        {
            // Two calculations with the same name on the same day share one key, so they map to
            // one list entry.
            return string.Format("{0}_{1}", calculationName, calculationDate.ToShortDateString());
        }

        /// <summary>
        /// Выключает / включает кнопку сохранения расчета в зависимости от передаваемого значения
        /// </summary>
        void BurnSaveDataButton(bool burn)
        {
            // True makes the save button available, and false greys it out.
            InfragisticsHelper.BurnTool(ViewObject.ToolbarsManager.Tools["SaveCalculation"], burn);
        }

        /// <summary>
        /// Выключает / включает кнопку расчета в зависимости от передаваемого значения
        /// </summary>
        void BurnCalculationButton(bool burn)
        {
            InfragisticsHelper.BurnTool(ViewObject.ToolbarsManager.Tools["Calculate"], burn);
            // Besides its look, the Calculate tool's Enabled flag is set, so it cannot be clicked
            // when off.
            ViewObject.ToolbarsManager.Tools["Calculate"].SharedProps.Enabled = burn;
        }

        /// <summary>
        /// Проверяет параметры расчета и выдает сообщения в случае проблем
        /// </summary>
        bool CalculationParamsValidation()
        {
            // Warnings are collected in WarningList, each attached to its editor, and the result
            // is true only when none were added.
            CleanWarnings();
            LoanToCreditParams calcParams = GetCalculationParams();

            // A year before 1980 marks an empty date, since empty editors convert to
            // DateTime.MinValue.
            if (calcParams.RedemptionDate.Year < 1980)
            {
                WarningList.Add(ViewObject.RedemptionDate.Name, new DataWarningNotifier(ViewObject.RedemptionDate, "Не заполнена дата выкупа"));
            }
            // A missing coupon-period start means the redemption date fell into no coupon period
            // of the issue.
            if (calcParams.StartCpnDate.Year < 1980)
            {
                string message = string.Format("Дата выкупа не попадает ни в один купонный период облигационного займа '{0}'.{1}Проверьте правильность заполнения даты выкупа или детали «План выплаты дохода» в интерфейсе 'Ценные бумаги'", CapitalOfficialNumber, Environment.NewLine);
                WarningList.Add(ViewObject.StartCpnDate.Name, new DataWarningNotifier(ViewObject.StartCpnDate, message));
            }
            if (calcParams.DateDischarge.Year < 1980)
            {
                WarningList.Add(ViewObject.DateDischarge.Name, new DataWarningNotifier(ViewObject.DateDischarge, "Не заполнена дата погашения займа"));
            }
            // The coupon-rate warning is raised only when a coupon period was found, so the period
            // warning is not doubled.
            if (calcParams.StartCpnDate.Year >= 1980 && calcParams.CouponRate == 0)
            {
                string message = string.Format("В «Журнале ставок процентов облигационного займа '{0}' не найдено ставки купонного дохода для данного купонного периода. {1}Проверьте правильность заполнения детали в интерфейсе 'Ценные бумаги'", CapitalOfficialNumber, Environment.NewLine);
                WarningList.Add(ViewObject.CouponRate.Name, new DataWarningNotifier(ViewObject.CouponRate, message));
            }
            // A zero nominal points at the issue's repayment plan data.
            if (calcParams.Nom == 0)
            {
                string message = string.Format("Проверьте правильность заполнения детали «План погашения номинальной стоимости» облигационного займа {0} в интерфейсе 'Ценные бумаги'. {1}Возможно деталь не заполнена или не заполнено значения поле 'Процент погашения номинальной стоимости' в записях детали", CapitalOfficialNumber, Environment.NewLine);
                WarningList.Add(ViewObject.Nom.Name, new DataWarningNotifier(ViewObject.Nom, message));
            }
            // A zero yield is flagged when rb2 or rbRub is checked.
            if (ViewObject.rb2.Checked || ViewObject.rbRub.Checked)
            {
                if (calcParams.YTM == 0)
                {
                    WarningList.Add(ViewObject.YTM.Name, new DataWarningNotifier(ViewObject.YTM, "Не заполнена эффективная доходность к погашению"));
                }
            }
            // In price-input mode both price editors are flagged together.
            if (ViewObject.rb1.Checked && calcParams.CP == 0)
            {
                WarningList.Add(ViewObject.CP.Name, new DataWarningNotifier(ViewObject.CP, "Не заполнена цена выкупа (без НКД), % от номинала"));
                WarningList.Add(ViewObject.CPRub.Name, new DataWarningNotifier(ViewObject.CPRub, "Не заполнена цена выкупа на 1 облигацию (без НКД)"));
            }
            // The cost or the rate is required, depending on which of the two is the input.
            if (ViewObject.IsCalcRate.Checked)
            {
                if (calcParams.CostServCrdt == 0)
                {
                    WarningList.Add(ViewObject.CostServCrdt.Name, new DataWarningNotifier(ViewObject.CostServCrdt, "Не заполнен кредит расхода на обслуживании 1 облигации"));
                }
            }
            else
            {
                if (calcParams.CrdtRate == 0)
                {
                    WarningList.Add(ViewObject.CrdtRate.Name, new DataWarningNotifier(ViewObject.CrdtRate, "Не заполнена ставка по кредиту"));
                }
            }
            // The sum, count and date-range checks apply only while the second tab is active.
            if (ViewObject.TabControl.ActiveTab == ViewObject.TabControl.Tabs[1])
            {
                if (ViewObject.rb3.Checked)
                {
                    if (ViewObject.IsCalcFrmRSum.Checked)
                    {
                        if (calcParams.RepaymentSum == 0)
                        {
                            WarningList.Add(ViewObject.RepaymentSum.Name, new DataWarningNotifier(ViewObject.RepaymentSum, "Не заполнены денежные средства на выкуп"));
                        }
                    }
                    else
                    {
                        if (calcParams.CrdtSum == 0)
                        {
                            WarningList.Add(ViewObject.CrdtSum.Name, new DataWarningNotifier(ViewObject.CrdtSum, "Не заполнен размер кредита"));
                        }
                    }
                }
                else
                {
                    if (calcParams.Count == 0)
                    {
                        WarningList.Add(ViewObject.Count.Name, new DataWarningNotifier(ViewObject.Count, "Не заполнено количество выкупаемых облигаций"));
                    }
                }
                // The allowed count is fetched again for the current redemption date, rather than
                // read from the editor.
                long capitalCount = CapitalOperationsServer.GetCapitalCount(CapitalId, calcParams.RedemptionDate);
                if (ViewObject.rb4.Checked && capitalCount < calcParams.Count)
                {
                    string message = string.Format("Количество выкупаемых ценных бумаг не должно быть больше количества размещенных ценных бумаг ({0})", capitalCount);
                    WarningList.Add(ViewObject.Count.Name, new DataWarningNotifier(ViewObject.Count, message));
                }
                // A zero placed count points at the issue's placement and repayment data.
                if (capitalCount == 0)
                {
                    string message = @"Проверьте правильность заполнения поля 'Количество ценных бумаг' в деталях 'Итоги размещения' и 'Факт погашения номинальной стоимости'";
                    WarningList.Add(ViewObject.MaxCapitalsCount.Name, new DataWarningNotifier(ViewObject.MaxCapitalsCount, message));
                }
                // Both bounds are excluded: a redemption date equal to StartPeriod or EndPeriod is
                // rejected.
                if (calcParams.RedemptionDate >= EndPeriod || calcParams.RedemptionDate <= StartPeriod)
                {
                    WarningList.Add(ViewObject.RedemptionDate.Name, new DataWarningNotifier(ViewObject.RedemptionDate, string.Format("Дата выкупа должна входить в диапазон от {0} до {1} не включая границы интервала", StartPeriod.ToShortDateString(), EndPeriod.ToShortDateString())));
                }
            }

            CheckMaxEditorValue(ViewObject.CrdtSum);
            CheckMaxEditorValue(ViewObject.RepaymentSum);
            // The per-bond credit cost is limited to 1000.
            CheckMaxEditorValue(ViewObject.CostServCrdt, 1000);
            // The yield is limited to 99.9999.
            CheckMaxEditorValue(ViewObject.YTM, Convert.ToDecimal(99.9999));
            if (!ViewObject.IsCalcRate.Checked)
            {
                // The rate limit of 100 applies only when the rate is typed, since a derived rate
                // is not checked.
                CheckMaxEditorValue(ViewObject.CrdtRate, Convert.ToDecimal(100));
            }

            return WarningList.Count == 0;
        }
        #endregion События
    }
}
