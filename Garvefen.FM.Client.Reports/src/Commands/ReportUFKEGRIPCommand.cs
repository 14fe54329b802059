/*
 * Report command that lists each individual entrepreneur once, by the row with the latest record
 * date for its OGRNIP, sorted by name.
 */
using System.ComponentModel;
using System.Data;
using Garvefen.FM.Client.Reports.Common.Commands;

namespace Garvefen.FM.Client.Reports.Commands
{
    /// <summary>
    /// Реестр индивидуальных предпринимателей: последняя запись ЕГРИП каждого предпринимателя.
    /// </summary>
    [Description("ReportUFKEGRIP")]
    public class ReportUFKEGRIPCommand : CommonReportsCommand
    {
        public ReportUFKEGRIPCommand()
        {
            caption = "Реестр индивидуальных предпринимателей (ЕГРИП)";
        }

        protected override DataTable[] GetReportData()
        {
            // Two rows sharing the latest date for one OGRNIP both appear, and rows with a null
            // RecordDate never match.
            return new DataTable[] { Query("select OGRNIP, INN, Name, Address, RecordDate from b_IP_EGRIP o " +
                "where RecordDate = (select max(RecordDate) from b_IP_EGRIP h where h.OGRNIP = o.OGRNIP) order by Name") };
        }
    }
}
