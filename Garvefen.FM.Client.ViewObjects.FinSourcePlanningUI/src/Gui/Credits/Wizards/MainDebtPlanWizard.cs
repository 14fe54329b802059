/*
 * Dialog that collects parameters for a credit's main debt repayment plan. The dates default to
 * the credit's start and end, the periodicity to monthly, the pay day to 0 and the version name to
 * a fixed text. Accept packs the fields into Params, which callers read after the dialog returns
 * OK.
 */
using System;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Мастер плана погашения основного долга: срок, периодичность и день платежа, версия расчета.
    /// </summary>
    public class MainDebtPlanWizard : CreditParamsForm
    {
        private readonly DateTimePicker startDate, endDate, formDate;
        private readonly ComboBox periodicity;
        private readonly TextBox payDay, name;
        private readonly bool hasFacts;

        public MainDebtPlanWizard(Credit credit, bool hasAttractionFacts)
            : base("Мастер плана погашения основного долга")
        {
            hasFacts = hasAttractionFacts;
            startDate = AddDate("StartDate", "Начало", credit.StartDate);
            endDate = AddDate("EndDate", "Окончание", credit.EndDate);
            periodicity = AddChoice("PayPeriodicity", "Периодичность", new[] { PayPeriodicity.Month, PayPeriodicity.Quarter,
                PayPeriodicity.HalfYear, PayPeriodicity.Year, PayPeriodicity.Single }, PayPeriodicity.Month);
            payDay = AddText("PayDay", "День платежа (0 - последний)", 0);
            formDate = AddDate("FormDate", "Дата формирования", DateTime.Today);
            name = AddText("CalculationName", "Название расчета", "План погашения");
        }

        /// <summary>
        /// Stays null until Accept succeeds, so a cancelled dialog leaves it unset.
        /// </summary>
        public MainDebtPaiPlanParams Params { get; private set; }

        protected override void Accept()
        {
            // BaseYear is read from navigation at the moment of accepting, and all dates drop
            // their time of day. A non-integer pay day throws FormatException inside the
            // initializer before Params is assigned, so no partial object is kept.
            Params = new MainDebtPaiPlanParams
            {
                BaseYear = FinSourcePlanningNavigation.BaseYear,
                StartDate = startDate.Value.Date,
                EndDate = endDate.Value.Date,
                PayPeriodicity = (PayPeriodicity)periodicity.SelectedItem,
                PayDay = Number<int>(payDay, "День платежа"),
                HasAttractionFacts = hasFacts,
                FormDate = formDate.Value.Date,
                CalculationName = name.Text
            };
        }
    }
}
