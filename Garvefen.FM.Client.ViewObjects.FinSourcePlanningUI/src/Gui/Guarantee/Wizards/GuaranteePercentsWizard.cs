using System;
using System.Data;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.Wizards
{
    /// <summary>
    /// Мастер плана обслуживания долга гарантируемого договора активной гарантии: версия расчета и
    /// схема уплаты, срок договора, периодичность (другая - свои периоды), дни окончания периода и
    /// выплаты, перенос с выходных, округление; по "Далее" со страницы параметров план считается
    /// сервером валюты договора.
    /// </summary>
    public class GuaranteePercentsWizard : AcquittancePercentsWizard
    {
        private readonly DataRow guaranteeRow;
        private readonly DataRow contract;

        public GuaranteePercentsWizard(PayPeriodicity payPeriodicity)
            : base(payPeriodicity)
        {
            guaranteeRow = ((FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent).GetActiveDataRow();
            contract = GuaranteeServer.GetPrincipalContract(guaranteeRow);
            cePercentSchemes.SelectedIndex = 0;
            InitializWizardData();
        }

        internal override void InitializWizardData()
        {
            InitializWizardData(new PercentCalculationParams());
        }

        /// <summary>
        /// Срок гарантируемого договора, день окончания периода и выплаты - последний день месяца;
        /// затем схема уплаты. Базовый мастер вызывает это и до того, как договор найден.
        /// </summary>
        internal override void InitializWizardData(PercentCalculationParams percentScheme)
        {
            if (contract == null)
                return;
            uceEndPeriodDay.SelectedIndex = 31;
            cbPaymentDate.SelectedIndex = 31;
            percentScheme.StartDate = Convert.ToDateTime(contract["StartDate"]);
            percentScheme.EndDate = Convert.ToDateTime(contract["EndDate"]);
            SetCalculationParams(percentScheme);
        }

        internal override string CalculateAcquittanceMainPlan()
        {
            PercentCalculationParams calculationParams = GetCalculationParams();
            GuaranteeServer server = GuaranteeServer.GetGuaranteeServer(Convert.ToInt32(contract["RefOKV"]),
                FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
            server.CalcDebtServicePlan(new Server.Guarantees.Guarantee(guaranteeRow), calculationParams);
            FormDate = calculationParams.FormDate;
            FormComment = calculationParams.CalculationComment;
            FinSourcePlanningUI ui = WorkplaceSingleton.Workplace.ActiveContent as FinSourcePlanningUI;
            if (ui != null)
            {
                ui.FormDate = FormDate;
                ui.FormComment = FormComment;
            }
            return string.Format("План обслуживания долга сформирован: версия \"{0}\" от {1:d}.", FormComment, FormDate);
        }
    }
}
