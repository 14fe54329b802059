/*
 * Report command that builds one table of received credits, with amounts attracted and repaid up
 * to today and the resulting debt.
 */
using System;
using System.ComponentModel;
using System.Data;
using Garvefen.FM.Client.Reports.Common.Commands;

namespace Garvefen.FM.Client.Reports.Commands
{
    /// <summary>
    /// Фактическая задолженность по кредитам полученным на сегодня: привлечено минус погашено.
    /// </summary>
    [Description("ReportIFFactDebts")]
    public class ReportIFFactDebtsCommand : CommonReportsCommand
    {
        public ReportIFFactDebtsCommand()
        {
            caption = "Фактическая задолженность по кредитам";
        }

        protected override DataTable[] GetReportData()
        {
            // Both sums are coalesced to 0, so 500 attracted and 200 repaid give Debt 300, and a
            // credit with no payments shows 0. Today is passed twice, once for each ? placeholder.
            return new DataTable[] { Query("select Num, ContractDate, Sum, Attracted, Repaid, Attracted - Repaid as Debt from (select c.Num, c.ContractDate, c.Sum, " +
                "coalesce((select sum(a.Sum) from t_S_FactAttractCI a where a.RefCreditInc = c.ID and a.FactDate <= ?), 0) as Attracted, " +
                "coalesce((select sum(d.Sum) from t_S_FactDebtCI d where d.RefCreditInc = c.ID and d.FactDate <= ?), 0) as Repaid " +
                "from f_S_Creditincome c) t order by ContractDate, Num", DateTime.Today, DateTime.Today) };
        }
    }
}
