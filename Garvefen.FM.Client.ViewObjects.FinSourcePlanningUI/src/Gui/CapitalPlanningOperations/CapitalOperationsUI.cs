/*
 * Drives the loan placement screen. Initialize wires the toolbar, price and choice handlers, fills
 * the list of issues for the current variant and starts with YTM as the value to derive. Picking
 * an issue loads its start date and nominal. The checked radio button marks which of coupon rate,
 * yield or price is derived, and that editor becomes read-only. The Calculate button validates
 * inputs into WarningList and, only when no warning was added, calls CapitalOperationsServer and
 * writes back the rounded result.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.DataWarning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalPlanningOperations
{
    /// <summary>
    /// Планирование размещения займа: для выпуска ценных бумаг текущего варианта по его плану
    /// выплаты купонов и погашения номинала рассчитывается отмеченный показатель (ставка купона,
    /// доходность к погашению, цена размещения в рублях или в процентах от номинала) по остальным.
    /// </summary>
    public class CapitalOperationsUI : BaseCapitalOperationsUI
    {
        public CapitalOperationsUI(string key)
            : base(key)
        {
            Caption = "Размещение займа";
        }

        protected override void SetViewCtrl()
        {
            // Initialize later casts fViewCtrl to CapitalOperationsView, so the object created
            // here must be of that type.
            fViewCtrl = new CapitalOperationsView();
        }

        /// <summary>
        /// Null until Initialize assigns it.
        /// </summary>
        public CapitalOperationsView ViewObject { get; private set; }

        /// <summary>Id выбранного выпуска (-1 - не выбран).</summary>
        private long CapitalId { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            ViewObject = (CapitalOperationsView)fViewCtrl;
            ViewObject.ToolbarsManager.ToolClick += ToolbarsManager_ToolClick;
            ViewObject.ToolbarsManager.ToolValueChanged += ToolbarsManager_ToolValueChanged;
            ViewObject.CurrPriceRur.ValueChanged += CurrPriceRur_ValueChanged;
            ViewObject.CurrPricePercent.ValueChanged += CurrPricePercent_ValueChanged;
            // The choice handlers are subscribed before rbYTM is checked below. Checking it
            // therefore runs Choice_CheckedChanged and makes YTM read-only from the start.
            foreach (RadioButton choice in Choices)
                choice.CheckedChanged += Choice_CheckedChanged;
            foreach (UltraNumericEditor editor in new[] { ViewObject.CouponR, ViewObject.YTM, ViewObject.CurrPriceRur, ViewObject.CurrPricePercent })
                SetEditorCheck(editor);
            ViewObject.rbYTM.Checked = true;

            // Set before the list is filled. It stays -1, and validation reports that no issue is
            // selected, until the OfficialNumber handler stores a chosen ID.
            CapitalId = -1;
            FillRegNumData();
            ViewObject.ToolbarsManager.Tools["Calculate"].SharedProps.Enabled = CheckCalculatePermission();
        }

        private RadioButton[] Choices
        {
            // Returns a new array on each call, in the order coupon, yield, rouble price, percent
            // price.
            get { return new[] { ViewObject.rbCouponR, ViewObject.rbYTM, ViewObject.rbCurrPriceRur, ViewObject.rbCurrPricePercent }; }
        }

        /// <summary>Рассчитываемый показатель.</summary>
        private CalculatedValue Calculated
        {
            // Relies on one button being checked, which Initialize ensures by checking rbYTM, and
            // on each Tag holding a CalculatedValue.
            get { return (CalculatedValue)Choices.First(c => c.Checked).Tag; }
        }

        /// <summary>Рассчитываемый показатель только для чтения, остальные вводятся.</summary>
        private void Choice_CheckedChanged(object sender, EventArgs e)
        {
            // Warnings are cleared because they refer to the previous choice.
            CleanWarnings();
            // The handler runs for both the button losing the check and the one gaining it. Each
            // run recomputes from all states, so both runs end the same.
            ViewObject.CouponR.ReadOnly = ViewObject.rbCouponR.Checked;
            ViewObject.YTM.ReadOnly = ViewObject.rbYTM.Checked;
            // Цена в рублях и в процентах - одна цена: рассчитываются обе.
            bool price = ViewObject.rbCurrPriceRur.Checked || ViewObject.rbCurrPricePercent.Checked;
            ViewObject.CurrPriceRur.ReadOnly = price;
            ViewObject.CurrPricePercent.ReadOnly = price;
        }

        /// <summary>Выпуски текущего варианта с датами размещения и погашения.</summary>
        private void FillRegNumData()
        {
            ComboBoxTool tool = (ComboBoxTool)ViewObject.ToolbarsManager.Tools["OfficialNumber"];
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // Issues lacking either StartDate or DateDischarge never reach the list.
                DataTable capitals = (DataTable)db.ExecQuery(
                    "select ID, OfficialNumber from f_S_Capital where RefVariant = ? and StartDate is not null and DateDischarge is not null order by OfficialNumber",
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", FinSourcePlanningNavigation.Instance.CurrentVariantID));
                foreach (DataRow row in capitals.Rows)
                    tool.ValueList.ValueListItems.Add(Convert.ToInt64(row["ID"]), Convert.ToString(row["OfficialNumber"]));
            }
            // Selects the first issue when any exists; with an empty list, CapitalId stays -1.
            if (tool.ValueList.ValueListItems.Count > 0)
                tool.SelectedIndex = 0;
        }

        private void ToolbarsManager_ToolValueChanged(object sender, ToolEventArgs e)
        {
            if (e.Tool.Key != "OfficialNumber")
                return;
            CleanWarnings();
            ComboBoxTool tool = (ComboBoxTool)e.Tool;
            // A null value maps to -1, and nothing is loaded.
            CapitalId = tool.Value == null ? -1 : Convert.ToInt64(tool.Value);
            if (CapitalId < 0)
                return;
            using (IDatabase db = Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // Rows[0] requires the selected ID to exist in f_S_Capital.
                DataRow capital = ((DataTable)db.ExecQuery("select StartDate, Nominal from f_S_Capital where ID = ?",
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", CapitalId))).Rows[0];
                ViewObject.StartDate.Value = capital["StartDate"];
                // A null Nominal shows as 0, which validation then reports.
                ViewObject.Nom.Value = capital.IsNull("Nominal") ? 0 : capital["Nominal"];
            }
        }

        private void ToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            if (e.Tool.Key != "Calculate")
                return;
            // Warnings stay on the editors; the message box only says that something is missing.
            if (!CalculationParamsValidation())
            {
                MessageBox.Show("Не все параметры заполнены для расчета или заполнены не корректно", "Расчет", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            Calculate();
        }

        private decimal Value(UltraNumericEditor editor)
        {
            // Convert.ToDecimal returns 0 for a null value, so an empty editor reads as 0.
            return Convert.ToDecimal(editor.Value);
        }

        /// <summary>Цена в рублях и в процентах от номинала - одна цена: введенная пересчитывается в другую.</summary>
        private void CurrPriceRur_ValueChanged(object sender, EventArgs e)
        {
            // The converting flag stops each handler's write from re-entering the other. Read-only
            // price editors are skipped because Calculate writes both prices itself. A zero Nom
            // would divide by zero. Example: Nom 1000 and 985 roubles give 98.5%.
            if (converting || ViewObject.CurrPriceRur.ReadOnly || Value(ViewObject.Nom) == 0)
                return;
            converting = true;
            ViewObject.CurrPricePercent.Value = Math.Round(Value(ViewObject.CurrPriceRur) * 100 / Value(ViewObject.Nom), 4, MidpointRounding.AwayFromZero);
            converting = false;
        }

        private void CurrPricePercent_ValueChanged(object sender, EventArgs e)
        {
            // There is no Nom guard here, because a zero Nom multiplies to 0 instead of failing.
            // Example: 98.5% with Nom 500 gives 492.50.
            if (converting || ViewObject.CurrPricePercent.ReadOnly)
                return;
            converting = true;
            ViewObject.CurrPriceRur.Value = Math.Round(Value(ViewObject.CurrPricePercent) * Value(ViewObject.Nom) / 100, 2, MidpointRounding.AwayFromZero);
            converting = false;
        }

        private bool converting;

        private bool CalculationParamsValidation()
        {
            CleanWarnings();
            // With no issue selected, only this one warning is set, on StartDate, and the method
            // returns at once.
            if (CapitalId < 0)
            {
                WarningList.Add(ViewObject.StartDate.Name, new DataWarningNotifier(ViewObject.StartDate, "Не выбран выпуск ценных бумаг"));
                return false;
            }
            // The remaining checks accumulate. For example, deriving YTM requires CouponR > 0 and
            // CurrPriceRur > 0, while YTM itself is not checked.
            if (Value(ViewObject.Nom) == 0)
                WarningList.Add(ViewObject.Nom.Name, new DataWarningNotifier(ViewObject.Nom, "Не заполнен номинал выпуска в интерфейсе 'Ценные бумаги'"));
            if (Calculated != CalculatedValue.CouponR && Value(ViewObject.CouponR) <= 0)
                WarningList.Add(ViewObject.CouponR.Name, new DataWarningNotifier(ViewObject.CouponR, "Не заполнена ставка купона"));
            if (Calculated != CalculatedValue.YTM && Value(ViewObject.YTM) <= 0)
                WarningList.Add(ViewObject.YTM.Name, new DataWarningNotifier(ViewObject.YTM, "Не заполнена доходность к погашению"));
            if ((Calculated == CalculatedValue.CouponR || Calculated == CalculatedValue.YTM) && Value(ViewObject.CurrPriceRur) <= 0)
                WarningList.Add(ViewObject.CurrPriceRur.Name, new DataWarningNotifier(ViewObject.CurrPriceRur, "Не заполнена цена размещения"));
            // The percent price is also passed to CheckMaxEditorValue with 200.
            CheckMaxEditorValue(ViewObject.CurrPricePercent, 200);
            // Returns true only if no check added a warning.
            return WarningList.Count == 0;
        }

        /// <summary>
        /// Расчет отмеченного показателя по остальным. Сервер считает цену облигации номиналом
        /// 1000 руб.: цена в процентах от номинала переводится в рубли по номиналу выпуска.
        /// </summary>
        private void Calculate()
        {
            DateTime date = Convert.ToDateTime(ViewObject.StartDate.Value);
            // Converts the percent price to the 1000-per-bond scale: 98.5% becomes 985.
            decimal price = Value(ViewObject.CurrPricePercent) * 10;
            switch (Calculated)
            {
                case CalculatedValue.CouponR:
                    ViewObject.CouponR.Value = Math.Round(CapitalOperationsServer.CalculateCouponRate(date, CapitalId, Value(ViewObject.YTM), price), 4, MidpointRounding.AwayFromZero);
                    break;
                case CalculatedValue.YTM:
                    ViewObject.YTM.Value = Math.Round(CapitalOperationsServer.Calculate(date, CapitalId, Value(ViewObject.CouponR), price, CapitalOperations.CalculatedValue.YTM), 4, MidpointRounding.AwayFromZero);
                    break;
                default:
                    // The server result is on the same scale, so dividing by 10 gives percent. For
                    // example, 1003.5 becomes 100.35%, and with Nom 500 that is 501.75 roubles.
                    decimal percent = CapitalOperationsServer.Calculate(date, CapitalId, Value(ViewObject.CouponR), Value(ViewObject.YTM), CapitalOperations.CalculatedValue.CurrPrice) / 10;
                    // Both price editors are read-only in this mode, so their ValueChanged
                    // handlers exit without converting again.
                    ViewObject.CurrPricePercent.Value = Math.Round(percent, 4, MidpointRounding.AwayFromZero);
                    ViewObject.CurrPriceRur.Value = Math.Round(percent * Value(ViewObject.Nom) / 100, 2, MidpointRounding.AwayFromZero);
                    break;
            }
        }
    }
}
