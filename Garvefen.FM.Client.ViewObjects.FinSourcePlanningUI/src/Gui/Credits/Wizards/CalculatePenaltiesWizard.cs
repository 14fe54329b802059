/*
 * Dialog that charges a penalty on an overdue credit payment, either on the main debt or on
 * interest as chosen by isMainDebt. The constructor loads the credit and its existing penalty rows
 * from the server to suggest the next payment number and the credit's daily rate. Accept, run by
 * the base form on "Готово", computes the penalty and passes it, together with the currency rate,
 * to server.AddPenalty.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Мастер начисления пени: просроченная сумма, срок платежа и дата оплаты, ставка пени в
    /// день; пеня (сумма × дни просрочки × ставка / 100) добавляется записью начисления пени.
    /// </summary>
    public class CalculatePenaltiesWizard : CreditParamsForm
    {
        private readonly FinSourcePlanningServer server;
        private readonly Credit credit;
        private readonly int baseYear;
        private readonly bool isMainDebt;
        private readonly DateTimePicker paymentDate, factDate;
        private readonly TextBox payment, sum, rate;

        public CalculatePenaltiesWizard(FinSourcePlanningServer server, DataRow row, int baseYear, bool isMainDebt)
            : base(isMainDebt ? "Мастер начисления пени по основному долгу" : "Мастер начисления пени по процентам")
        {
            this.server = server;
            credit = server.GetCredit(row);
            this.baseYear = baseYear;
            this.isMainDebt = isMainDebt;
            DataTable penalties = isMainDebt ? server.GetDebtPenaltyTable(credit.ID) : server.GetPercentPenaltyTable(credit.ID);
            // The suggested number is the count of existing penalty rows plus one, so 3 rows give
            // 4. The user may change it.
            payment = AddText("Payment", "Номер платежа", penalties.Rows.Count + 1);
            paymentDate = AddDate("PaymentDate", "Срок платежа", DateTime.Today);
            factDate = AddDate("FactDate", "Дата оплаты", DateTime.Today);
            sum = AddText("Sum", "Просроченная сумма", 0);
            rate = AddText("PenaltyRate", "Ставка пени, % в день", isMainDebt ? credit.PenaltyDebtRate : credit.PenaltyPercentRate);
        }

        protected override void Accept()
        {
            decimal overdue = Number<decimal>(sum, "Просроченная сумма");
            decimal penaltyRate = Number<decimal>(rate, "Ставка пени");
            // Counts whole days with the time of day dropped. Paying on the due date gives 0,
            // which is rejected below and keeps the dialog open.
            int daysLate = (factDate.Value.Date - paymentDate.Value.Date).Days;
            if (daysLate <= 0)
                throw new FormatException("Дата оплаты должна быть позже срока платежа.");
            decimal coef = penaltyRate / 100;
            // Example: 10000 overdue for 10 days at 0.1 % a day gives coef 0.001 and penalty 10000
            // × 10 × 0.001 = 100.00. Midpoints round away from zero.
            decimal penalty = Math.Round(overdue * daysLate * coef, 2, MidpointRounding.AwayFromZero);
            // RefOKV -1 uses rate 1; otherwise the rate comes from Utils.GetLastCurrencyExchange
            // for the payment date. A penalty of 100.00 at rate 90.5 gives a converted amount of
            // 9050.00, and the unconverted penalty is passed as well.
            decimal exchangeRate = credit.RefOKV == -1 ? 1 : Utils.GetLastCurrencyExchange(factDate.Value.Date, credit.RefOKV);
            server.AddPenalty(credit, isMainDebt, paymentDate.Value.Date, baseYear, Number<int>(payment, "Номер платежа"),
                Math.Round(penalty * exchangeRate, 2), penalty, daysLate, coef, penaltyRate, exchangeRate, credit.RefOKV);
        }
    }
}
