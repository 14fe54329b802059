using System;
using System.ComponentModel;
using System.Data;
using Garvefen.FM.Client.Reports.Common.Commands;

namespace Garvefen.FM.Client.Reports.Commands
{
    /// <summary>
    /// Просроченная задолженность по кредитам полученным: погашения по плану со сроком до сегодня
    /// минус погашенное фактически, по договорам, где эта разность больше нуля.
    /// </summary>
    [Description("ReportIFExpireDebts")]
    public class ReportIFExpireDebtsCommand : CommonReportsCommand
    {
        public ReportIFExpireDebtsCommand()
        {
            caption = "Просроченная задолженность по кредитам";
        }

        protected override DataTable[] GetReportData()
        {
            return new DataTable[] { Query("select Num, ContractDate, Sum, PlanRepaid, Repaid, PlanRepaid - Repaid as Expired from (select c.Num, c.ContractDate, c.Sum, " +
                "coalesce((select sum(p.Sum) from t_S_PlanDebtCI p where p.RefCreditInc = c.ID and p.EndDate < ?), 0) as PlanRepaid, " +
                "coalesce((select sum(d.Sum) from t_S_FactDebtCI d where d.RefCreditInc = c.ID and d.FactDate < ?), 0) as Repaid " +
                "from f_S_Creditincome c) t where PlanRepaid > Repaid order by ContractDate, Num", DateTime.Today, DateTime.Today) };
        }
    }
}
