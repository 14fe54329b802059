using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.Wizards
{
    /// <summary>
    /// Мастер плана обслуживания долга гарантируемого договора активной гарантии: срок,
    /// периодичность (другая - периоды ежемесячно), дни окончания периода и выплаты, перенос с
    /// выходных, версия расчета; по "Готово" план считается сервером валюты договора.
    /// </summary>
    public class GuaranteePercentsWizard : CreditParamsForm
    {
        private readonly DataRow guaranteeRow;
        private readonly DataRow contract;
        private readonly DateTimePicker startDate, endDate, formDate;
        private readonly ComboBox periodicity, correction;
        private readonly TextBox endPeriodDay, paymentDay, comment;
        private readonly CheckBox firstDay;

        public GuaranteePercentsWizard(PayPeriodicity payPeriodicity)
            : base("Мастер плана обслуживания долга")
        {
            guaranteeRow = ((FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent).GetActiveDataRow();
            contract = GuaranteeServer.GetPrincipalContract(guaranteeRow);
            PayPeriodicity[] periodicities = { PayPeriodicity.Month, PayPeriodicity.Quarter, PayPeriodicity.HalfYear,
                PayPeriodicity.Year, PayPeriodicity.Single };
            startDate = AddDate("StartDate", "Начало", Convert.ToDateTime(contract["StartDate"]));
            endDate = AddDate("EndDate", "Окончание", Convert.ToDateTime(contract["EndDate"]));
            periodicity = AddChoice("PayPeriodicity", "Периодичность", periodicities,
                Array.IndexOf(periodicities, payPeriodicity) >= 0 ? payPeriodicity : PayPeriodicity.Month);
            endPeriodDay = AddText("EndPeriodDay", "День окончания периода", 31);
            paymentDay = AddText("PaymentDay", "День выплаты", 31);
            correction = AddChoice("PaymentDayCorrection", "Выплата в выходной", Enum.GetValues(typeof(DayCorrection)), DayCorrection.NoCorrection);
            firstDay = AddField("FirstDayPayment", "Проценты с дня привлечения", new CheckBox());
            formDate = AddDate("FormDate", "Дата формирования", DateTime.Today);
            comment = AddText("CalculationComment", "Название расчета", "План обслуживания");
        }

        protected override void Accept()
        {
            if (endDate.Value.Date < startDate.Value.Date)
                throw new FormatException("Окончание раньше начала.");
            PercentCalculationParams calculationParams = new PercentCalculationParams
            {
                StartDate = startDate.Value.Date,
                EndDate = endDate.Value.Date,
                PaymentsPeriodicity = (PayPeriodicity)periodicity.SelectedItem,
                EndPeriodDay = Number<int>(endPeriodDay, "День окончания периода"),
                PaymentDay = Number<int>(paymentDay, "День выплаты"),
                PaymentDayCorrection = (DayCorrection)correction.SelectedItem,
                FirstDayPayment = firstDay.Checked,
                FormDate = formDate.Value.Date,
                CalculationComment = comment.Text
            };
            GuaranteeServer server = GuaranteeServer.GetGuaranteeServer(Convert.ToInt32(contract["RefOKV"]),
                FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
            server.CalcDebtServicePlan(new Server.Guarantees.Guarantee(guaranteeRow), calculationParams);
            FinSourcePlanningUI ui = WorkplaceSingleton.Workplace.ActiveContent as FinSourcePlanningUI;
            if (ui != null)
            {
                ui.FormDate = calculationParams.FormDate;
                ui.FormComment = calculationParams.CalculationComment;
            }
        }
    }
}
