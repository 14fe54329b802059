/*
 * Report command that lists each organisation by its row with the latest RecordDate for its OGRN,
 * with INN, KPP, name and address, sorted by name.
 */
using System.ComponentModel;
using System.Data;
using Garvefen.FM.Client.Reports.Common.Commands;

namespace Garvefen.FM.Client.Reports.Commands
{
    /// <summary>
    /// Реестр юридических лиц: последняя запись ЕГРЮЛ каждой организации.
    /// </summary>
    [Description("ReportUFKEGRUL")]
    public class ReportUFKEGRULCommand : CommonReportsCommand
    {
        public ReportUFKEGRULCommand()
        {
            caption = "Реестр юридических лиц (ЕГРЮЛ)";
        }

        protected override DataTable[] GetReportData()
        {
            // Ties on the latest date give several rows for one OGRN, and rows with a null
            // RecordDate are never selected.
            return new DataTable[] { Query("select OGRN, INN, KPP, Name, Address, RecordDate from b_Org_EGRUL o " +
                "where RecordDate = (select max(RecordDate) from b_Org_EGRUL h where h.OGRN = o.OGRN) order by Name") };
        }
    }
}
