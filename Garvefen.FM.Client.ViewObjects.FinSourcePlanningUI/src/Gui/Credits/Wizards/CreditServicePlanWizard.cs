using System;
using System.Data;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Мастер плана обслуживания долга по кредиту: версия расчета и схема уплаты, срок,
    /// периодичность, дни окончания периода и выплаты, перенос с выходных, округление; по "Далее"
    /// со страницы параметров план считается сервером договора.
    /// </summary>
    public class CreditServicePlanWizard : AcquittancePercentsWizard
    {
        private readonly FinSourcePlanningServer server;
        private readonly Credit credit;

        public CreditServicePlanWizard(FinSourcePlanningServer server, Credit credit)
            : base(PayPeriodicity.Month)
        {
            this.server = server;
            this.credit = credit;
            // Версии плана погашения основного долга; выбрана последняя на сегодня.
            VersionParams current = server.GetMainDebtPlanVersion(credit.ID, DateTime.Today);
            foreach (DataRow version in server.GetMainDebtPlans(credit.ID).Rows)
            {
                VersionParams versionParams = new VersionParams(version.IsNull("EstimtDate") ? (DateTime?)null : Convert.ToDateTime(version["EstimtDate"]),
                    Convert.ToString(version["CalcComment"]));
                MainDebtVersions.Items.Add(versionParams, versionParams.ToString());
                if (versionParams.Equals(current))
                    MainDebtVersions.SelectedIndex = MainDebtVersions.Items.Count - 1;
            }
            cePercentSchemes.SelectedIndex = 0;
            InitializWizardData();
        }

        internal override void InitializWizardData()
        {
            InitializWizardData(new PercentCalculationParams());
        }

        /// <summary>
        /// Срок и признаки договора, день окончания периода и выплаты - последний день месяца; затем
        /// схема уплаты. Базовый мастер вызывает это и до того, как договор задан.
        /// </summary>
        internal override void InitializWizardData(PercentCalculationParams percentScheme)
        {
            if (credit == null)
                return;
            uceEndPeriodDay.SelectedIndex = 31;
            cbPaymentDate.SelectedIndex = 31;
            cbPretermDischarge.Checked = credit.PretermDischarge;
            percentScheme.StartDate = credit.StartDate;
            percentScheme.EndDate = credit.EndDate;
            percentScheme.FirstDayPayment = credit.ChargeFirstDay;
            SetCalculationParams(percentScheme);
        }

        internal override string CalculateAcquittanceMainPlan()
        {
            PercentCalculationParams calculationParams = GetCalculationParams();
            try
            {
                server.CalcDebtServicePlan(credit, FinSourcePlanningNavigation.BaseYear, calculationParams);
            }
            catch (FinSourcePlanningException e)
            {
                return e.Message;
            }
            FormDate = calculationParams.FormDate;
            FormComment = calculationParams.CalculationComment;
            return string.Format("План обслуживания долга сформирован: версия \"{0}\" от {1:d}.", FormComment, FormDate);
        }
    }
}
