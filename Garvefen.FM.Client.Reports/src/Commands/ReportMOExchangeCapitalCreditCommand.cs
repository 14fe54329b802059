using System.ComponentModel;
using System.Data;
using Garvefen.FM.Client.Reports.Common.Commands;

namespace Garvefen.FM.Client.Reports
{
    /// <summary>
    /// Расчет замены облигационного займа кредитом (параметр "ParamMasterFilter" - ID расчета):
    /// его основные показатели и план обслуживания кредита по месяцам.
    /// </summary>
    [Description("ReportMOExchangeCapitalCredit")]
    public class ReportMOExchangeCapitalCreditCommand : CommonReportsCommand
    {
        public ReportMOExchangeCapitalCreditCommand()
        {
            caption = "Замена облигационного займа кредитом";
        }

        /// <summary>Отчет строится, если есть его шаблон.</summary>
        public override void Run()
        {
            if (CheckReportTemplate())
                base.Run();
        }

        protected override DataTable[] GetReportData()
        {
            object id = ReportParams["ParamMasterFilter"];
            return new DataTable[]
            {
                Query("select OfficialNumber, Name, CalcDate, RedemptionDate, CP, YTM, Count, CrdtSum, CrdtRate, EndCrdtDate, TotalServCrdt, TotalCostServ " +
                    "from f_S_ReplaceIssForLn where ID = ?", id),
                Query("select StartDate, EndDate, Sum from t_S_ReIssForLnServ where RefReplaceIssFLn = ? order by StartDate", id)
            };
        }
    }
}
