/*
 * Provides small parameter forms for a securities issue row. Each form parses its text boxes in
 * Accept, checks the values and passes them with the row to the matching CapitalServer method.
 * Those methods then replace the coupon journal or the nominal repayment plan, or add a tranche.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Capital
{
    /// <summary>
    /// Мастер журнала ставок процентов выпуска: купонная ставка и длина купонного периода.
    /// </summary>
    public class PercentsWizard : CreditParamsForm
    {
        private readonly DataRow capital;
        private readonly TextBox rate, months;

        public PercentsWizard(DataRow row)
            : base("Мастер журнала ставок процентов")
        {
            capital = row;
            rate = AddText("CouponRate", "Купонная ставка, % годовых", 0);
            months = AddText("CouponMonths", "Купонный период, месяцев", 6);
        }

        protected override void Accept()
        {
            decimal couponRate = Number<decimal>(rate, "Купонная ставка");
            int couponMonths = Number<int>(months, "Купонный период");
            // Zero or negative months would keep FillPercents from advancing past the first
            // period.
            if (couponMonths <= 0)
                throw new FormatException("Купонный период должен быть больше нуля.");
            new CapitalServer().FillPercents(capital, couponRate, couponMonths);
        }
    }

    /// <summary>
    /// Мастер плана погашения номинальной стоимости: число равных выплат и месяцев между ними
    /// (последняя - в дату погашения).
    /// </summary>
    public class NominalValueRepaymentPlanWizard : CreditParamsForm
    {
        private readonly DataRow capital;
        private readonly TextBox count, months;

        public NominalValueRepaymentPlanWizard(DataRow row)
            : base("Мастер плана погашения номинальной стоимости")
        {
            capital = row;
            count = AddText("PaymentsCount", "Число выплат", 1);
            months = AddText("PaymentMonths", "Месяцев между выплатами", 12);
        }

        protected override void Accept()
        {
            int paymentsCount = Number<int>(count, "Число выплат");
            int paymentMonths = Number<int>(months, "Месяцев между выплатами");
            // A count of zero would divide by zero when shares are computed; zero months is
            // allowed and puts every payment on the maturity date.
            if (paymentsCount <= 0 || paymentMonths < 0)
                throw new FormatException("Число выплат должно быть больше нуля.");
            new CapitalServer().FillNominalRepaymentPlan(capital, paymentsCount, paymentMonths);
        }
    }

    /// <summary>
    /// Мастер транша выпуска: дата и количество размещаемых бумаг.
    /// </summary>
    public class CapitalTranshCreateWizard : CreditParamsForm
    {
        private readonly CapitalServer server;
        private readonly DataRow capital;
        private readonly DateTimePicker date;
        private readonly TextBox quantity;

        public CapitalTranshCreateWizard(CapitalServer server, DataRow row)
            : base("Мастер траншей")
        {
            this.server = server;
            capital = row;
            date = AddDate("StartDate", "Дата транша", DateTime.Today);
            // The default quantity is the issue's Count value from the row.
            quantity = AddText("Quantity", "Количество", row["Count"]);
        }

        protected override void Accept()
        {
            // The time part of the picked date is dropped before the tranche is stored.
            server.AddTransh(capital, date.Value.Date, Number<long>(quantity, "Количество"));
        }
    }
}
