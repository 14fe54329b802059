/*
 * Dialogs that charge a penalty on an overdue payment under a guarantee; the two small subclasses
 * fix the main debt or interest variant. The constructor reads the principal contract for its
 * currency and penalty rate, and counts the existing penalty rows to suggest the next payment
 * number. Accept computes the penalty the same way as the credit version and hands it to the
 * server chosen by the contract currency. Unlike the credit version, it passes no base year.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.Wizards
{
    /// <summary>
    /// Мастер начисления пени по гарантируемому договору гарантии: просроченная сумма, срок
    /// платежа и дата оплаты, ставка пени в день (ставка договора); пеня (сумма × дни просрочки ×
    /// ставка / 100) добавляется записью начисления пени гарантии.
    /// </summary>
    public abstract class GuaranteePenaltyWizard : CreditParamsForm
    {
        private readonly DataRow guaranteeRow;
        /// <summary>
        /// The contract's currency. A value of -1 takes exchange rate 1 and changes the caption of
        /// the overdue sum.
        /// </summary>
        private readonly int refOKV;
        private readonly bool isMainDebt;
        private readonly DateTimePicker paymentDate, factDate;
        private readonly TextBox payment, sum, rate;

        protected GuaranteePenaltyWizard(DataRow guaranteeRow, bool isMainDebt)
            : base(isMainDebt ? "Мастер начисления пени по основному долгу" : "Мастер начисления пени по процентам")
        {
            this.guaranteeRow = guaranteeRow;
            this.isMainDebt = isMainDebt;
            DataRow contract = GuaranteeServer.GetPrincipalContract(guaranteeRow);
            refOKV = Convert.ToInt32(contract["RefOKV"]);
            // The next payment number is the penalty row count plus one, so 2 rows suggest 3.
            DataTable penalties = Server.GetPenaltyTable(Convert.ToInt32(guaranteeRow["ID"]), isMainDebt);
            payment = AddText("Payment", "Номер платежа", penalties.Rows.Count + 1);
            paymentDate = AddDate("PaymentDate", "Срок платежа", DateTime.Today);
            factDate = AddDate("FactDate", "Дата оплаты", DateTime.Today);
            sum = AddText("Sum", refOKV == -1 ? "Просроченная сумма" : "Просроченная сумма в валюте", 0);
            // The default daily rate is the contract's debt or percent penalty column, chosen by
            // isMainDebt.
            rate = AddText("PenaltyRate", "Ставка пени, % в день", contract[isMainDebt ? "PenaltyDebtRate" : "PenaltyPercentRate"]);
        }

        /// <summary>
        /// Looked up anew on every access from refOKV and the active scheme; both the constructor
        /// and Accept use it.
        /// </summary>
        private GuaranteeServer Server
        {
            get { return GuaranteeServer.GetGuaranteeServer(refOKV, FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme); }
        }

        protected override void Accept()
        {
            decimal overdue = Number<decimal>(sum, "Просроченная сумма");
            decimal penaltyRate = Number<decimal>(rate, "Ставка пени");
            // Counts whole calendar days. The same date gives 0, which is rejected and keeps the
            // dialog open.
            int daysLate = (factDate.Value.Date - paymentDate.Value.Date).Days;
            if (daysLate <= 0)
                throw new FormatException("Дата оплаты должна быть позже срока платежа.");
            decimal coef = penaltyRate / 100;
            // Example: 5000 overdue for 4 days at 0.5 % a day gives coef 0.005 and penalty 5000 ×
            // 4 × 0.005 = 100.00.
            decimal penalty = Math.Round(overdue * daysLate * coef, 2, MidpointRounding.AwayFromZero);
            // The first amount passed is the penalty times this rate, rounded to two places. With
            // -1 it equals the penalty.
            decimal exchangeRate = refOKV == -1 ? 1 : Utils.GetLastCurrencyExchange(factDate.Value.Date, refOKV);
            Server.AddPenalty(new Server.Guarantees.Guarantee(guaranteeRow), isMainDebt, paymentDate.Value.Date,
                Number<int>(payment, "Номер платежа"), Math.Round(penalty * exchangeRate, 2), penalty, daysLate, coef, penaltyRate,
                exchangeRate, refOKV);
        }
    }

    /// <summary>Мастер начисления пени по основному долгу гарантируемого договора.</summary>
    public class GuaranteeDebtPenaltyWizard : GuaranteePenaltyWizard
    {
        public GuaranteeDebtPenaltyWizard(DataRow guaranteeRow)
            : base(guaranteeRow, true)
        {
        }
    }

    /// <summary>Мастер начисления пени по процентам гарантируемого договора.</summary>
    public class GuaranteePercentPenaltyWizard : GuaranteePenaltyWizard
    {
        public GuaranteePercentPenaltyWizard(DataRow guaranteeRow)
            : base(guaranteeRow, false)
        {
        }
    }
}
