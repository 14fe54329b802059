/*
 * Report command that turns one bond buyback calculation record into a two-column list of labelled
 * indicators. The record is chosen by the ParamMasterFilter report parameter. The indicators array
 * fixes which fields appear and in what order.
 */
using System.ComponentModel;
using System.Data;
using Garvefen.FM.Client.Reports.Common.Commands;

namespace Garvefen.FM.Client.Reports
{
    /// <summary>
    /// Расчет выкупа облигаций (запись f_S_BondBuyback с ID - параметром "ParamMasterFilter"):
    /// показатели расчета с их значениями.
    /// </summary>
    [Description("ReportMOCapitalRedemption")]
    public class ReportMOCapitalRedemptionCommand : CommonReportsCommand
    {
        /// <summary>Поля расчета и их наименования в отчете, в порядке строк отчета.</summary>
        private static readonly string[,] indicators =
        {
            { "Name", "Наименование расчета" }, { "CalcDate", "Дата расчета" },
            { "OfficialNumber", "Регистрационный номер выпуска" }, { "RedemptionDate", "Дата выкупа" },
            { "StartCpnDate", "Начало купонного периода" }, { "EndCpnDate", "Окончание купонного периода" },
            { "CouponRate", "Купонная ставка, %" }, { "Nom", "Номинал 1 облигации, руб." },
            { "Cpn", "Купон текущего периода на 1 облигацию, руб." }, { "AI", "НКД на 1 облигацию, руб." },
            { "YTM", "Эффективная доходность к погашению, %" }, { "CP", "Цена выкупа (без НКД), % от номинала" },
            { "CPRub", "Цена выкупа 1 облигации (без НКД), руб." }, { "DiffPCNom", "Разница между ценой выкупа и номиналом, руб." },
            { "CostServLn", "Итого расходы на обслуживание при выкупе 1 облигации, руб." },
            { "TotalCount", "Количество выкупаемых облигаций, шт." }, { "TotalSum", "Объем временно свободных средств, руб." },
            { "TotalNom", "Номинал выкупаемых облигаций, руб." }, { "TotalDiffPCNom", "Разница между ценой выкупа и номиналом, руб." },
            { "TotalAI", "НКД выкупаемых облигаций, руб." }, { "TotalCostServLn", "Расходы на обслуживание при выкупе, руб." },
            { "TotalCpn", "Купоны выкупаемых облигаций до погашения, руб." }, { "Economy", "Экономия, руб." }
        };

        public ReportMOCapitalRedemptionCommand()
        {
            caption = "Выкуп облигаций";
        }

        /// <summary>Отчет строится, если есть его шаблон.</summary>
        public override void Run()
        {
            if (CheckReportTemplate())
                base.Run();
        }

        protected override DataTable[] GetReportData()
        {
            // If no record matches, the result is a table with both columns and no rows, not an
            // error.
            DataTable calculation = Query("select * from f_S_BondBuyback where ID = ?", ReportParams["ParamMasterFilter"]);
            DataTable report = new DataTable();
            report.Columns.Add("Indicator", typeof(string));
            // Value is typed object because the fields mix text, dates and numbers; database nulls
            // are copied as DBNull.
            report.Columns.Add("Value", typeof(object));
            if (calculation.Rows.Count > 0)
            {
                // Adds one row per indicator in array order, 23 rows, all read from the first
                // record. Every field name in the first column must exist in the query result,
                // because the DataRow indexer throws ArgumentException for an unknown column.
                for (int i = 0; i < indicators.GetLength(0); i++)
                    report.Rows.Add(indicators[i, 1], calculation.Rows[0][indicators[i, 0]]);
            }
            return new DataTable[] { report };
        }
    }
}
