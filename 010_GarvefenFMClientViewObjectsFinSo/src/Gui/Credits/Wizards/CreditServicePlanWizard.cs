using System;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Мастер плана обслуживания долга по кредиту: срок, периодичность, дни окончания периода и
    /// выплаты, перенос с выходных, округление, версия расчета.
    /// </summary>
    public class CreditServicePlanWizard : CreditParamsForm
    {
        private readonly DateTimePicker startDate, endDate, formDate;
        private readonly ComboBox periodicity, correction, restRound;
        private readonly TextBox endPeriodDay, paymentDay, comment;
        private readonly CheckBox firstDay, split, allPercents;

        public CreditServicePlanWizard(Credit credit)
            : base("Мастер плана обслуживания долга")
        {
            startDate = AddDate("StartDate", "Начало", credit.StartDate);
            endDate = AddDate("EndDate", "Окончание", credit.EndDate);
            periodicity = AddChoice("PayPeriodicity", "Периодичность", new[] { PayPeriodicity.Month, PayPeriodicity.Quarter,
                PayPeriodicity.HalfYear, PayPeriodicity.Year, PayPeriodicity.Single }, PayPeriodicity.Month);
            endPeriodDay = AddText("EndPeriodDay", "День окончания периода", 31);
            paymentDay = AddText("PaymentDay", "День выплаты", 31);
            correction = AddChoice("PaymentDayCorrection", "Выплата в выходной", Enum.GetValues(typeof(DayCorrection)), DayCorrection.NoCorrection);
            restRound = AddChoice("RestRound", "Остаток округления", Enum.GetValues(typeof(PercentRestRound)), PercentRestRound.No);
            firstDay = AddField("FirstDayPayment", "Проценты с дня привлечения", new CheckBox { Checked = credit.ChargeFirstDay });
            split = AddField("SplitPercentPeriods", "Делить периоды", new CheckBox());
            allPercents = AddField("UseAllPercents", "Все ставки журнала", new CheckBox());
            formDate = AddDate("FormDate", "Дата формирования", DateTime.Today);
            comment = AddText("CalculationComment", "Название расчета", "План обслуживания");
        }

        public PercentCalculationParams Params { get; private set; }

        protected override void Accept()
        {
            Params = new PercentCalculationParams
            {
                StartDate = startDate.Value.Date,
                EndDate = endDate.Value.Date,
                PaymentsPeriodicity = (PayPeriodicity)periodicity.SelectedItem,
                EndPeriodDay = Number<int>(endPeriodDay, "День окончания периода"),
                PaymentDay = Number<int>(paymentDay, "День выплаты"),
                PaymentDayCorrection = (DayCorrection)correction.SelectedItem,
                RestRound = (PercentRestRound)restRound.SelectedItem,
                FirstDayPayment = firstDay.Checked,
                SplitPercentPeriods = split.Checked,
                UseAllPercents = allPercents.Checked,
                FormDate = formDate.Value.Date,
                CalculationComment = comment.Text
            };
        }
    }
}
