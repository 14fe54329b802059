/*
 * Report command that builds one table of variant 0 guarantees, showing the amount executed up to
 * today and the remaining obligation, ordered by start date and number.
 */
using System;
using System.ComponentModel;
using System.Data;
using Garvefen.FM.Client.Reports.Common.Commands;

namespace Garvefen.FM.Client.Reports
{
    /// <summary>
    /// Государственные гарантии текущих договоров: сумма гарантии, исполнено по ней на сегодня,
    /// остаток обязательств, гарантируемый договор.
    /// </summary>
    [Description("GovernmentGuaranteeReport")]
    public class GovernmentGuaranteeReportCommand : CommonReportsCommand
    {
        public GovernmentGuaranteeReportCommand()
        {
            caption = "Государственные гарантии";
        }

        /// <summary>Отчет строится, если есть его шаблон.</summary>
        public override void Run()
        {
            if (CheckReportTemplate())
                base.Run();
        }

        protected override DataTable[] GetReportData()
        {
            // Executed sums payments dated up to today and is coalesced to 0. A guarantee of 1000
            // with payments of 300 and 200 gives Executed 500 and Remainder 500, and one with no
            // payments keeps Remainder equal to Sum. Principal is the smallest principal contract
            // number, null when there is none.
            return new DataTable[] { Query("select Num, StartDate, Sum, Executed, Sum - Executed as Remainder, Principal from (select g.Num, g.StartDate, g.Sum, " +
                "coalesce((select sum(f.Sum) from t_S_FactAttractGrnt f where f.RefGrnt = g.ID and f.FactDate <= ?), 0) as Executed, " +
                "(select min(p.Num) from t_S_PrincipalContrGrnt p where p.RefGrnt = g.ID) as Principal " +
                "from f_S_Guarantissued g where g.RefVariant = 0) t order by StartDate, Num", DateTime.Today) };
        }
    }
}
