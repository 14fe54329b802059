/*
 * Dialog that builds the main debt repayment plan for a guarantee's principal contract. The start
 * and end defaults come from the contract row returned by GuaranteeServer.GetPrincipalContract. On
 * "Готово", Accept checks the period, picks the server for the contract's currency in the active
 * scheme and calls CalcMainDebtPlan, so the plan is computed before the dialog closes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee
{
    /// <summary>
    /// Мастер плана погашения основного долга гарантируемого договора: срок, периодичность и день
    /// платежа; по "Готово" план считается сервером валюты договора.
    /// </summary>
    public class GuaranteeMainPlanWizard : CreditParamsForm
    {
        private readonly DataRow guaranteeRow;
        private readonly DataRow contract;
        private readonly DateTimePicker startDate, endDate;
        private readonly ComboBox periodicity;
        private readonly TextBox payDay;

        public GuaranteeMainPlanWizard(DataRow guaranteeRow)
            : base("Мастер плана погашения основного долга")
        {
            this.guaranteeRow = guaranteeRow;
            contract = GuaranteeServer.GetPrincipalContract(guaranteeRow);
            startDate = AddDate("StartDate", "Начало", Convert.ToDateTime(contract["StartDate"]));
            endDate = AddDate("EndDate", "Окончание", Convert.ToDateTime(contract["EndDate"]));
            periodicity = AddChoice("PayPeriodicity", "Периодичность", new[] { PayPeriodicity.Month, PayPeriodicity.Quarter,
                PayPeriodicity.HalfYear, PayPeriodicity.Year, PayPeriodicity.Single }, PayPeriodicity.Month);
            payDay = AddText("PayDay", "День платежа (0 - последний)", 0);
        }

        protected override void Accept()
        {
            // Equal dates pass; only an end earlier than the start is rejected.
            if (endDate.Value.Date < startDate.Value.Date)
                throw new FormatException("Окончание раньше начала.");
            GuaranteeServer server = GuaranteeServer.GetGuaranteeServer(Convert.ToInt32(contract["RefOKV"]),
                FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
            // Arguments are evaluated before the call, so a bad pay day raises FormatException and
            // CalcMainDebtPlan never runs.
            server.CalcMainDebtPlan(new Server.Guarantees.Guarantee(guaranteeRow), startDate.Value.Date, endDate.Value.Date,
                (PayPeriodicity)periodicity.SelectedItem, Number<int>(payDay, "День платежа"), null);
        }
    }
}
