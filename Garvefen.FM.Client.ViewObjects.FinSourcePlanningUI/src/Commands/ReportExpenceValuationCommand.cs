using System.ComponentModel;
using System.Data;
using Garvefen.FM.Client.Reports.Common.Commands;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// Отчет по оценке расходов на обслуживание долга: результаты расчета открытого окна оценки
    /// (кредиты банков и бюджетные кредиты по валютам с итогами, курсы валют, общие итоги) в
    /// шаблоне отчетов с кодом "ReportExpenceValuation".
    /// </summary>
    [Description("ReportExpenceValuation")]
    public class ReportExpenceValuationCommand : CommonReportsCommand
    {
        private readonly ExpenseValuationUI valuation;

        internal ReportExpenceValuationCommand(ExpenseValuationUI valuation)
        {
            this.valuation = valuation;
            caption = "Отчет по оценке расходов на обслуживание долга";
        }

        /// <summary>Отчет строится, если есть его шаблон.</summary>
        public override void Run()
        {
            if (CheckReportTemplate())
                base.Run();
        }

        protected override DataTable[] GetReportData()
        {
            return valuation.GetReportData();
        }
    }
}
