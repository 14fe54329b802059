/*
 * Builds report tables of credit or guarantee records for regions two levels below a given region,
 * filtered by variant, and appends a totals row. The two public credit methods differ only in the
 * RefTypeCredit value in their SQL template, and both hand it to a shared private method. That
 * method and the guarantee method follow the same path. They find the entities by fixed keys,
 * format table names, the variant and a region subquery into SQL, and run it into a DataTable.
 * They then renumber the first column 1..n and sum the money columns, counting DBNull as zero.
 * Finally they add a totals row copied from the first row and carrying the sums. An empty result
 * is returned without a totals row.
 */
using System;
using System.Data;
using CommonServiceLocator;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Extensions;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook
{
    public class DebtBookDataService
    {
        /// <summary>
        /// Source of entity metadata and of the DWH connection for every query here.
        /// </summary>
        private IScheme scheme;

        /// <summary>
        /// Конструктор
        /// </summary>
        public DebtBookDataService()
            : this(ServiceLocator.Current.GetInstance<IScheme>())
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="scheme">Схема</param>
        public DebtBookDataService(IScheme scheme)
        {
            this.scheme = scheme;
        }

        /// <summary>
        /// Выбор путём SQL запроса значений бюджетов поселений
        /// </summary>
        /// <param name="refRegion">Объект Регионы</param>
        /// <param name="refVariant">Объект Тип</param>
        /// <returns>Таблица с Детальной информацией для SP</returns>
        public System.Data.DataTable GetBudgetSettlementsCreditData(int refRegion, int refVariant)
        {
            // The template's placeholders are filled later: {0} the credit table, {1} the region
            // table, {2} the variant and {3} the region subquery. RefTypeCredit = 1 picks this set
            // of records.
            return this.GetCreditSettlementsData(
                "select credit.ID, region.Name, credit.Attract, credit.Discharge, credit.PlanService, credit.FactService, credit.CapitalDebt, credit.ServiceDebt, credit.StaleDebt " +
                "from {0} credit, {1} region " +
                "where credit.RefRegion = region.ID and credit.RefTypeCredit = 1 and credit.RefVariant = {2} and RefRegion IN ({3})",
                refRegion,
                refVariant);
        }

        /// <summary>
        /// Выбор путём SQL запроса значений бюджетов организаций
        /// </summary>
        /// <param name="refRegion">Объект Регионы</param>
        /// <param name="refVariant">Объект Тип</param>
        /// <returns>Таблица с Детальной информацией для SP</returns>
        public DataTable GetOrganizationSettlementsCreditData(int refRegion, int refVariant)
        {
            // Identical to the settlement template except for RefTypeCredit = 0.
            return this.GetCreditSettlementsData(
                "select credit.ID, region.Name, credit.Attract, credit.Discharge, credit.PlanService, credit.FactService, credit.CapitalDebt, credit.ServiceDebt, credit.StaleDebt " +
                "from {0} credit, {1} region " +
                "where credit.RefRegion = region.ID and credit.RefTypeCredit = 0 and credit.RefVariant = {2} and RefRegion IN ({3})",
                refRegion,
                refVariant);
        }

        /// <summary>
        /// Выбор путём SQL запроса значений бюджетов организаций
        /// </summary>
        /// <param name="creditQuery">Запрос для осуществления выбора из таблиц</param>
        /// <param name="refRegion">Объект Регионы</param>
        /// <param name="refVariant">Объект Тип</param>
        /// <returns>Таблица с Детальной информацией для SP</returns> 
        private DataTable GetCreditSettlementsData(string creditQuery, int refRegion, int refVariant)
        {
            // Entities are found by fixed key strings, and each one's FullDBName is placed into
            // the SQL text as a table name.
            var tableCredit = this.scheme.RootPackage.FindEntityByName("6822bed9-eaa1-464b-b3e7-03468e4c201d");
            var tableRegions = this.scheme.RootPackage.FindEntityByName("383f887a-3ebb-4dba-8abb-560b5777436f");

            // получим нижний уровень классификатора по регионам
            string queryRegion = string.Format(@"select id from {0} where ParentID IN (select id from {0} where ParentID = {1})",
                tableRegions.FullDBName,
                refRegion);
            // The subquery matches only grandchildren of refRegion. For example, if region 5 has
            // child 10 and grandchild 20, only rows with RefRegion 20 are selected, not those for
            // 5 or 10.
            using (var db = this.scheme.SchemeDWH.DB)
            {
                // The cast expects ExecQuery to return a DataTable for the DataTable result type.
                var table = (DataTable)db.ExecQuery(
                    string.Format(
                        creditQuery,
                        tableCredit.FullDBName,
                        tableRegions.FullDBName,
                        refVariant,
                        queryRegion),
                    QueryResultTypes.DataTable);
                // Returning here means callers get zero rows, not a lone totals row of zeros.
                if (table.Rows.Count == 0)
                {
                    return table;
                }

                decimal attractSum = 0;
                decimal dischangeSum = 0;
                decimal planServiceSum = 0;
                decimal factServiceSum = 0;
                decimal capitalDebtSum = 0;
                decimal serviceDebtSum = 0;
                decimal staleDebtSum = 0;

                int i = 1;
                // Columns loaded from the query may be read-only or non-nullable. Loosening them
                // lets the ID column be overwritten with row numbers and the totals row be filled
                // in.
                foreach (DataColumn column in table.Columns)
                {
                    column.AllowDBNull = true;
                    column.ReadOnly = false;
                }

                foreach (DataRow row in table.Rows)
                {
                    // Column 0, the ID, is replaced by a running number, so the returned table
                    // holds positions 1..n rather than database IDs.
                    row[0] = i++;
                    // A DBNull value adds nothing. For example, Attract values 100, null and 50
                    // sum to 150.
                    attractSum += row["Attract"] is DBNull ? 0 : Convert.ToDecimal(row["Attract"]);
                    dischangeSum += row["Discharge"] is DBNull ? 0 : Convert.ToDecimal(row["Discharge"]);
                    planServiceSum += row["PlanService"] is DBNull ? 0 : Convert.ToDecimal(row["PlanService"]);
                    factServiceSum += row["FactService"] is DBNull ? 0 : Convert.ToDecimal(row["FactService"]);
                    capitalDebtSum += row["CapitalDebt"] is DBNull ? 0 : Convert.ToDecimal(row["CapitalDebt"]);
                    serviceDebtSum += row["ServiceDebt"] is DBNull ? 0 : Convert.ToDecimal(row["ServiceDebt"]);
                    staleDebtSum += row["StaleDebt"] is DBNull ? 0 : Convert.ToDecimal(row["StaleDebt"]);
                }

                // Columns that are not summed, such as Name, carry the first row's values into the
                // totals row.
                var totalsRow = table.NewRow();
                totalsRow.ItemArray = table.Rows[0].ItemArray;
                totalsRow["Attract"] = attractSum;
                totalsRow["Discharge"] = dischangeSum;
                totalsRow["PlanService"] = planServiceSum;
                totalsRow["FactService"] = factServiceSum;
                totalsRow["CapitalDebt"] = capitalDebtSum;
                totalsRow["ServiceDebt"] = serviceDebtSum;
                totalsRow["StaleDebt"] = staleDebtSum;
                // After the loop, i is the row count plus one, so with 3 data rows the totals row
                // is numbered 4.
                totalsRow[0] = i;

                // The row is added after summing, so it never counts toward its own totals.
                table.Rows.Add(totalsRow);

                return table;
            }
        }

        /// <summary>
        /// Выбор путём SQL запроса значений гарантированных сделок
        /// </summary>
        /// <param name="refRegion">Объект Регионы</param>
        /// <param name="refVariant">Объект Тип</param>
        /// <returns>Таблица с Детальной информацией для SP</returns>
        public DataTable GetGuaranteeSettlementsData(int refRegion, int refVariant)
        {
            // Same pipeline as the credit data, but over the guarantee table with its own column
            // set and no credit-type filter.
            var tableGuarantee = this.scheme.RootPackage.FindEntityByName("6192bf13-cdee-4e29-a12c-45a7c4622512");
            var tableRegions = this.scheme.RootPackage.FindEntityByName("383f887a-3ebb-4dba-8abb-560b5777436f");

            // получим нижний уровень классификатора по регионам
            string queryRegion = string.Format(@"select id from {0} where ParentID IN (select id from {0} where ParentID = {1})",
                tableRegions.FullDBName,
                refRegion);
            using (var db = this.scheme.SchemeDWH.DB)
            {
                var table = (DataTable)db.ExecQuery(
                    string.Format("select guarantee.ID, region.Name, guarantee.UpDebt, guarantee.UpService, guarantee.DownDebt, guarantee.DownService, guarantee.DownGarant, guarantee.TotalDebt, guarantee.CapitalDebt, guarantee.ServiceDebt, guarantee.StalePrincipalDebt, guarantee.StaleGarantDebt " +
                    "from {0} guarantee, {1} region " +
                    "where guarantee.RefRegion = region.ID and guarantee.RefVariant = {2} and RefRegion IN ({3})",
                    tableGuarantee.FullDBName,
                    tableRegions.FullDBName,
                    refVariant,
                    queryRegion),
                    QueryResultTypes.DataTable);
                // An empty result goes back without a totals row.
                if (table.Rows.Count == 0)
                {
                    return table;
                }

                // BeginLoadData suspends notifications, index maintenance and constraints while
                // rows are renumbered and the totals row is added.
                table.BeginLoadData();

                decimal upDebtSum = 0;
                decimal upServiceSum = 0;
                decimal downDebtSum = 0;
                decimal downServiceSum = 0;
                decimal capitalDebtSum = 0;
                decimal staleDebtSum = 0;
                decimal staleGarantDebtSum = 0;
                decimal downGarantSum = 0;
                decimal totalDebtSum = 0;
                decimal serviceDebtSum = 0;

                int i = 1;
                foreach (DataColumn column in table.Columns)
                {
                    column.AllowDBNull = true;
                    column.ReadOnly = false;
                }

                foreach (DataRow row in table.Rows)
                {
                    // Overwrites the ID with positions 1..n, as in the credit method.
                    row[0] = i++;
                    upDebtSum += row["UpDebt"] is DBNull ? 0 : Convert.ToDecimal(row["UpDebt"]);
                    upServiceSum += row["UpService"] is DBNull ? 0 : Convert.ToDecimal(row["UpService"]);
                    downDebtSum += row["DownDebt"] is DBNull ? 0 : Convert.ToDecimal(row["DownDebt"]);
                    downServiceSum += row["DownService"] is DBNull ? 0 : Convert.ToDecimal(row["DownService"]);
                    capitalDebtSum += row["CapitalDebt"] is DBNull ? 0 : Convert.ToDecimal(row["CapitalDebt"]);
                    // The StalePrincipalDebt column is summed into staleDebtSum and written back
                    // to the same column below.
                    staleDebtSum += row["StalePrincipalDebt"] is DBNull ? 0 : Convert.ToDecimal(row["StalePrincipalDebt"]);
                    staleGarantDebtSum += row["StaleGarantDebt"] is DBNull ? 0 : Convert.ToDecimal(row["StaleGarantDebt"]);
                    downGarantSum += row["DownGarant"] is DBNull ? 0 : Convert.ToDecimal(row["DownGarant"]);
                    // TotalDebt is summed like any other column, not worked out from the other
                    // sums.
                    totalDebtSum += row["TotalDebt"] is DBNull ? 0 : Convert.ToDecimal(row["TotalDebt"]);
                    serviceDebtSum += row["ServiceDebt"] is DBNull ? 0 : Convert.ToDecimal(row["ServiceDebt"]);
                }

                var totalsRow = table.NewRow();
                // Name and any other column not summed keep the first row's values.
                totalsRow.ItemArray = table.Rows[0].ItemArray;
                totalsRow["UpDebt"] = upDebtSum;
                totalsRow["UpService"] = upServiceSum;
                totalsRow["DownDebt"] = downDebtSum;
                totalsRow["DownService"] = downServiceSum;
                totalsRow["CapitalDebt"] = capitalDebtSum;
                totalsRow["StalePrincipalDebt"] = staleDebtSum;
                totalsRow["StaleGarantDebt"] = staleGarantDebtSum;
                totalsRow["DownGarant"] = downGarantSum;
                totalsRow["TotalDebt"] = totalDebtSum;
                totalsRow["ServiceDebt"] = serviceDebtSum;
                // Numbered one past the last data row.
                totalsRow[0] = i;

                table.Rows.Add(totalsRow);

                return table;
            }
        }
    }
}
