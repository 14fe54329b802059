/*
 * Builds a monthly table of planned income amounts for one income code, laid out by region and
 * budget level, and writes the user's edits back to f_D_FOPlanIncDivide. GetIncomesData loads the
 * income-code hierarchy into the shared KdData set and walks the region tree depth-first, adding
 * rows for the regions it keeps plus grouping and total rows. It then rolls child amounts into
 * parent rows, appends a month-report row and, if asked, drops detail rows. SaveData turns edited
 * cells into inserts, updates or deletes, scaling amounts by 1000. CopyMonthData and BlockMonth
 * walk KdData, so they need an earlier GetIncomesData call. TransfertData moves a variant's
 * forecasts into January plan values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common;
using Garvefen.FM.Common;
using System.Linq;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Server
{
    /// <summary>
    /// Сервис прогноза доходов КБС и МО на год
    /// </summary>
    public class IncomesYearPlanService
    {
        /// <summary>
        /// Source of every database handle; each public method opens its own through SchemeDWH.DB
        /// and disposes it when it finishes.
        /// </summary>
        private IScheme scheme;

        /// <summary>
        /// Данные по источникам доходов
        /// </summary>
        private DataSet KdData { get; set; }

        public IncomesYearPlanService(IScheme scheme)
        {
            this.scheme = scheme;
        }

        /// <summary>
        /// Получение данных для таблицы из бд
        /// </summary>
        /// <param name="incomesYearPlanParams"></param>
        /// <returns></returns>
        public DataTable GetIncomesData(IncomesYearPlanParams incomesYearPlanParams)
        {
            // One handle serves the whole load. The order of steps matters. GetData2 replaces the
            // table and fills the region rows. SetResults then adds child amounts into parent and
            // total rows. GetMesOtch appends its report row only after that, so the row is not
            // summed into any total. Last, DeleteRegionsSum may swap in a filtered copy.
            using (var db = scheme.SchemeDWH.DB)
            {
                // Only a placeholder: GetData2 receives it by ref and assigns a freshly built
                // table from GetEmptyTable.
                var emptyTable = new DataTable();
                // заполнение таблицы
                GetData2(incomesYearPlanParams, db, ref emptyTable);
                SetResults(ref emptyTable);
                GetMesOtch(db, incomesYearPlanParams, ref emptyTable);
                DeleteRegionsSum(ref emptyTable, incomesYearPlanParams);
                // Marks every row unchanged, so the loaded amounts become the Original version.
                // SaveData relies on this: GetChanges then returns only the cells edited
                // afterwards, and SaveRowChanges compares each edited cell with its Original
                // value.
                emptyTable.AcceptChanges();
                return emptyTable;
            }
        }

        /// <summary>
        /// Получении территориального разреза
        /// </summary>
        /// <param name="sourceId">Идентификатор источника данных</param>
        /// <returns></returns>
        public DataTable GetRegions(int sourceId)
        {
            using (var db = scheme.SchemeDWH.DB)
            {
                // Reads the regions of one data source with their territorial partition type,
                // leaving out negative ids. TerTypeId drives how AddNewDataRow places each region,
                // and ParentId links the rows into the tree that GetData2 walks.
                var regionsQuery = @"select region.id, region.code, region.name, region.parentId, region.CodeLine, region.SourceId,
                    terType.id as TerTypeId, terType.Name as TerTypeName
                    from d_Regions_Plan region, fx_FX_TerritorialPartitionType terType where
                    region.RefTerr = terType.Id and region.SourceID = ? and region.ID >= 0 order by region.CodeLine";

                // The result is cast with as, so a result of any other type comes back as null.
                DataTable dtRegions = db.ExecQuery(regionsQuery, QueryResultTypes.DataTable,
                    new DbParameterDescriptor("p0", sourceId)) as DataTable;

                return dtRegions;
            }
        }

        /// <summary>
        /// Получение иерархии источников доходов
        /// </summary>
        /// <param name="db"></param>
        /// <param name="incomesYearPlanParams"></param>
        private void GetKdPlanIncomes(IDatabase db, IncomesYearPlanParams incomesYearPlanParams)
        {
            // Replaced on each load. CopyMonthData and BlockMonth later read this same set, so
            // they act on the hierarchy of the data source loaded last.
            KdData = new DataSet();

            // Holds only id and parentId of each income code, which is all the relation and the
            // subtree walks need.
            var kdPlanQuery = "select id, parentId from d_KD_PlanIncomes where SourceId = ? and id >= 0";
            var dtKd = db.ExecQuery(kdPlanQuery, QueryResultTypes.DataTable,
                new DbParameterDescriptor("p0", incomesYearPlanParams.SourceId)) as DataTable;

            KdData.Tables.Add(dtKd);
            // Links each income code through its ID to the codes whose ParentID points at it, and
            // creates no constraints. GetChildSum, CopyMonthData and BlockMonth follow it through
            // GetChildRows to reach every descendant.
            var dr = new DataRelation("rel", dtKd.Columns["ID"], dtKd.Columns["ParentID"], false);
            KdData.Relations.Add(dr);
        }

        /// <summary>
        /// Получение данных по месячному отчету
        /// </summary>
        /// <param name="db"></param>
        /// <param name="incomesYearPlanParams"></param>
        /// <param name="dtData"></param>
        private void GetMesOtch(IDatabase db, IncomesYearPlanParams incomesYearPlanParams, ref DataTable dtData)
        {
            // Builds one extra row from the monthly report for the chosen income code string, with
            // amounts in the same month columns as the plan rows. It is marked as a result row, so
            // SaveData never writes it back. It has no RegionID or RegionParentId, so SetResults
            // neither sums into it nor from it.
            var resRow = dtData.NewRow();
            resRow["RegionName"] = "Годовые назначения по МесОтч";
            resRow["IsResult"] = true;
            // Taken from the row count at this point. For example, 40 rows give id 41, which lies
            // above every id AddNewDataRow handed out (0 to 39).
            resRow["ID"] = dtData.Rows.Count + 1;
            resRow["TerritoryType"] = ConsTerritoryType.MonthRep;
            // Month 0 means the whole year, so months 1 to 12 are processed; any other value
            // limits the loop to that one month, e.g. Month 5 gives only i = 5. GetEmptyTable and
            // AddNewDataRow use the same rule, so the month columns line up.
            int month = incomesYearPlanParams.Month == 0 ? 1 : incomesYearPlanParams.Month;
            var lastMonth = incomesYearPlanParams.Month == 0 ? 12 : incomesYearPlanParams.Month;
            for (int i = month; i <= lastMonth; i++)
            {
                // Day key of the month, built as the year, then the two-digit month, then 00. For
                // example, year YYYY and month 3 give YYYY0300.
                var yearDayUNV = string.Format("{0}{1}00", incomesYearPlanParams.Year, i.ToString().PadLeft(2, '0'));
                // Picks the annual assignment figures from that month's report. The data source is
                // found by data code 2, year, month and supplier code, and regions are limited to
                // document type 3. The income code is matched by its string code, not by the plan
                // hierarchy id.
                var factQuery = @"select YearPlanReport, RefBdgtLevels from f_F_MonthRepIncomes where 
                    SourceID = (select id from DataSources where DataCode = 2 and Year = ? and Month = ? and SUPPLIERCODE = ? and Deleted = 0) and
                    RefRegions in (select id from d_Regions_MonthRep where RefDocType = 3) and
                    RefKD in (select id from d_KD_MonthRep where CodeStr = ?) and
                    RefYearDayUNV = ?";
                var factMonth = db.ExecQuery(factQuery, QueryResultTypes.DataTable,
                    new DbParameterDescriptor("p0", incomesYearPlanParams.Year),
                    new DbParameterDescriptor("p1", i),
                    new DbParameterDescriptor("p2", "ФО"),
                    new DbParameterDescriptor("p3", incomesYearPlanParams.IncomesCode),
                    new DbParameterDescriptor("p4", yearDayUNV)) as DataTable;

                // An empty result also lands here; then no rows match the level filters and every
                // sum stays 0.
                if (factMonth != null)
                {
                    DataRow[] factRows = null;
                    decimal fact, cons;
                    switch (incomesYearPlanParams.BudgetLevel)
                    {
                        case BudgetLevel.RegionBudget:
                            fact = 0;
                            // Only rows of budget level 3 feed the OB column. Null amounts are
                            // skipped, and the sum is shown in thousands: 2 500 000 becomes 2500.
                            factRows = factMonth.Select(string.Format("RefBdgtLevels = {0}", 3));
                            foreach (var factRow in factRows)
                            {
                                if (!factRow.IsNull("YearPlanReport"))
                                {
                                    fact += Convert.ToDecimal(factRow["YearPlanReport"]);
                                }
                            }
                            resRow[string.Format("{0}_OB", i)] = fact / 1000;
                            break;
                        case BudgetLevel.LocalBudget:
                            fact = 0;
                            // Local budgets are levels 4, 5 and 6, shown in the municipal column
                            // as in the consolidated case below.
                            factRows = factMonth.Select(string.Format("RefBdgtLevels = {0} or RefBdgtLevels = {1} or RefBdgtLevels = {2}", 4, 5, 6));
                            foreach (var factRow in factRows)
                            {
                                if (!factRow.IsNull("YearPlanReport"))
                                {
                                    fact += Convert.ToDecimal(factRow["YearPlanReport"]);
                                }
                            }
                            resRow[string.Format("{0}_KMB", i)] = fact / 1000;
                            break;
                        // Fills OB from level 3 and KMB from levels 4 to 6, then KBS as their sum.
                        // For example, OB 1 200 000 and KMB 800 000 show as 1200, 800 and 2000.
                        case BudgetLevel.ConsSubjectBudget:
                            cons = 0;
                            fact = 0;
                            factRows = factMonth.Select(string.Format("RefBdgtLevels = {0}", 3));
                            foreach (var factRow in factRows)
                            {
                                if (!factRow.IsNull("YearPlanReport"))
                                {
                                    fact += Convert.ToDecimal(factRow["YearPlanReport"]);
                                }
                            }
                            resRow[string.Format("{0}_OB", i)] = fact / 1000;
                            // Keeps the OB total before fact is reused for the municipal levels.
                            cons = fact;
                            fact = 0;
                            factRows = factMonth.Select(string.Format("RefBdgtLevels = {0} or RefBdgtLevels = {1} or RefBdgtLevels = {2}", 4, 5, 6));
                            foreach (var factRow in factRows)
                            {
                                if (!factRow.IsNull("YearPlanReport"))
                                {
                                    fact += Convert.ToDecimal(factRow["YearPlanReport"]);
                                }
                            }
                            resRow[string.Format("{0}_KMB", i)] = fact / 1000;
                            cons += fact;
                            resRow[string.Format("{0}_KBS", i)] = cons / 1000;
                            break;
                    }
                }
                else
                {
                    // No report table at all: the month still gets explicit zeros, so the row has
                    // no null amounts.
                    switch (incomesYearPlanParams.BudgetLevel)
                    {
                        case BudgetLevel.RegionBudget:
                            resRow[string.Format("{0}_OB", i)] = 0;
                            break;
                        case BudgetLevel.LocalBudget:
                            resRow[string.Format("{0}_KMB", i)] = 0;
                            break;
                        case BudgetLevel.ConsSubjectBudget:
                            resRow[string.Format("{0}_OB", i)] = 0;
                            resRow[string.Format("{0}_KMB", i)] = 0;
                            resRow[string.Format("{0}_KBS", i)] = 0;
                            break;
                    }
                }
            }
            // Added after the loop, so the row holds all months at once.
            dtData.Rows.Add(resRow);
        }

        /// <summary>
        /// Builds the region rows. It loads every plan fact of the selected income code for the
        /// year, the direct child codes and the region tree, then fills a new table through the
        /// recursive overload, starting below the root region. Rows whose parent is the root are
        /// made top-level afterwards, so SetResults treats them as roots.
        /// </summary>
        private void GetData2(IncomesYearPlanParams incomesYearPlanParams, IDatabase db,
            ref DataTable emptyData)
        {
            // забираем все факты по коду дохода и году
            string yearDayUNV = string.Format("{0}__00", incomesYearPlanParams.Year);
            var paramsList = new List<DbParameterDescriptor>();
            // Reads variant -2 only, and RefKD is compared with IncomesSource, the hierarchy id.
            // The LIKE pattern is the year, two single-character wildcards and 00, so YYYY__00
            // matches every month key from YYYY0100 to YYYY1200.
            string factQuery = @"select YearPlan, RefYearDayUNV, RefRegions, RefBudLevel, RefKD, RefKVSR, IsBlocked from f_D_FOPlanIncDivide where 
                RefVariant = -2 and RefKD = ? and RefYearDayUNV like ?";
            paramsList.Add(new DbParameterDescriptor("p0", incomesYearPlanParams.IncomesSource));
            paramsList.Add(new DbParameterDescriptor("p1", yearDayUNV));
            // A KVSR filter is added only for positive values; 0 or less reads records of every
            // KVSR.
            if (incomesYearPlanParams.Kvsr > 0)
            {
                factQuery += " and RefKVSR = ?";
                paramsList.Add(new DbParameterDescriptor("p2", incomesYearPlanParams.Kvsr));
            }
            DataTable factData = db.ExecQuery(factQuery, QueryResultTypes.DataTable, paramsList.ToArray()) as DataTable;
            // Must run before kdRows are selected, because it rebuilds KdData.
            GetKdPlanIncomes(db, incomesYearPlanParams);
            // Only the direct children of the selected income code; GetChildSum reaches deeper
            // levels itself through the relation.
            DataRow[] kdRows = KdData.Tables[0].Select(string.Format("ParentID = {0}", incomesYearPlanParams.IncomesSource));
            DataTable regionData = GetRegions(incomesYearPlanParams.SourceId);
            // The column set depends on Month and BudgetLevel; the result replaces the caller's
            // placeholder table.
            emptyData = GetEmptyTable(incomesYearPlanParams);
            emptyData.BeginLoadData();
            // The region list must contain a row with no parent, and the first such row is taken
            // as the root; indexing [0] throws when there is none. The root itself gets no table
            // row, only its descendants do.
            DataRow rowParent = regionData.Select("ParentId is null")[0];
            object refAllRegions = rowParent["ID"];
            // num numbers the rows of types 4 and 7, and id is the row id. Both are passed by ref,
            // so they keep counting across the whole recursion and give ids 0, 1, 2 in insertion
            // order.
            var num = 1;
            var id = 0;
            GetData2(db, incomesYearPlanParams, rowParent, factData, kdRows, ref emptyData, ref num, ref id);
            // The filter text holds the root ID value directly; matching rows get a null parent,
            // so SetResults starts from them.
            foreach (var dataRow in emptyData.Select(string.Format("RegionParentId = {0}", refAllRegions)))
            {
                dataRow["RegionParentId"] = DBNull.Value;
            }
            emptyData.EndLoadData();
        }

        /// <summary>
        /// Depth-first walk. For each child of the given region, ordered by Code, the child's own
        /// row is added before the rows of its descendants. Every kept region is therefore followed
        /// by its subtree in the output table.
        /// </summary>
        private void GetData2(IDatabase db, IncomesYearPlanParams incomesYearPlanParams, DataRow parentRegionRow,
            DataTable factData, DataRow[] kdRows, ref DataTable dtData, ref int num, ref int id)
        {
            // Code ascending sets the order of siblings, and with it the numbering of types 4 and
            // 7.
            foreach (DataRow childRow in parentRegionRow.Table.Select(
                string.Format("ParentId = {0}", parentRegionRow["ID"]), "Code asc"))
            {
                AddNewDataRow(db, incomesYearPlanParams, childRow, kdRows, factData, ref dtData, ref num, ref id);
                GetData2(db, incomesYearPlanParams, childRow, factData, kdRows, ref dtData, ref num, ref id);
            }
        }

        /// <summary>
        /// Adds the row of one region with its amounts for every month in range, plus the extra
        /// rows some territory types need. Some region names override the territory type, and
        /// synthetic parents -5 and -10 group rows for the totals. Amounts come from two places:
        /// the region's own facts for the selected code in factTable, and facts for descendant
        /// codes that GetChildSum finds in the region's fact table.
        /// </summary>
        private void AddNewDataRow(IDatabase db, IncomesYearPlanParams incomesYearPlanParams, DataRow regionRow, DataRow[] kdRows,
            DataTable factTable, ref DataTable dataTable, ref int num, ref int id)
        {
            var isResult = false;
            var terType = Convert.ToInt32(regionRow["TerTypeId"]);
            var regionParentId = regionRow["ParentId"];
            var regionName = regionRow["Name"].ToString();
            // In Municipal.Only mode, regions of types 5 and 6 get no row, but GetData2 still
            // visits their subtrees.
            if (incomesYearPlanParams.Municipal == Municipal.Only)
            {
                if (terType == 5 || terType == 6)
                {
                    return;
                }
            }
            // A region whose name contains the settlements phrase becomes a result row of type 30
            // with a shortened name; in Municipal.Only mode it gets no row at all.
            if (regionName.Contains("Бюджеты поселений"))
            {
                if (incomesYearPlanParams.Municipal == Municipal.Only)
                {
                    return;
                }
                regionName = "Бюджеты поселений";
                terType = 30;
                isResult = true;
            }
            // Names containing the district or city-district phrase become result rows of type 40
            // or 50 under parent -5, so their amounts roll into the subtotal row.
            if (regionName.Contains("Муниципальные районы"))
            {
                terType = 40;
                regionParentId = -5;
                isResult = true;
            }
            if (regionName.Contains("Городские округа"))
            {
                terType = 50;
                regionParentId = -5;
                isResult = true;
            }
            // Type 3 gets a synthetic subtotal row placed before it. Its RegionID -5 lets the type
            // 40 and 50 rows attach to it, and its parent -10 rolls it into the grand total row
            // added at the end of this method. The type 3 row itself also moves under -10.
            if (terType == 3)
            {
                var regResulRow = dataTable.NewRow();
                regResulRow["ID"] = id;
                ++id;
                regResulRow["TerritoryType"] = ConsTerritoryType.RegionsResult;
                regResulRow["RegionName"] = "Итого";
                regResulRow["RegionID"] = -5;
                regResulRow["RegionParentID"] = -10;
                regResulRow["IsResult"] = true;
                dataTable.Rows.Add(regResulRow);
                regionParentId = -10;
            }
            // id is taken here, after any subtotal row, so the subtotal has the lower id.
            var dataRow = dataTable.NewRow();
            dataRow.BeginEdit();
            dataRow["id"] = id;
            ++id;
            // Only types 4 and 7 are numbered, as three-digit strings: 1 becomes 001 and 12
            // becomes 012.
            if (terType == 4 || terType == 7)
            {
                dataRow["Num"] = num.ToString().PadLeft(3, '0');
                ++num;
            }
            dataRow["TerritoryType"] = terType;
            // Наименование типа территории будет только у непосредственных МО
            if (terType > 0 && terType < 20)
            {
                dataRow["TerritoryTypeName"] = regionRow["TerTypeName"];
            }
            // Region and RegionId both start as the region id. Saving keys records by Region,
            // while SetResults links rows by RegionId and RegionParentId, which the type 4 split
            // below changes separately.
            dataRow["Region"] = regionRow["id"];
            dataRow["RegionId"] = regionRow["id"];
            dataRow["RegionParentId"] = regionParentId;
            dataRow["RegionName"] = regionName;
            // ID источника данных
            dataRow["SourceId"] = regionRow["SourceId"];
            // Источник доходов
            dataRow["RefKD"] = incomesYearPlanParams.IncomesSource;
            // Год
            dataRow["Year"] = incomesYearPlanParams.Year;
            dataRow["IsResult"] = isResult;
            // Пришли фактические данные
            DataTable dtFact = GetFactTable(db, regionRow["id"], incomesYearPlanParams.Year, incomesYearPlanParams.SourceId, incomesYearPlanParams.Kvsr);
            // Facts of this region for all income codes, levels and months of the year, optionally
            // limited to one KVSR; GetChildSum searches it for the descendant codes. One query is
            // made per region.
            dtFact.BeginLoadData();
            // Same month range rule as GetEmptyTable, so every column written below exists.
            int fromMonth = incomesYearPlanParams.Month == 0 ? 1 : incomesYearPlanParams.Month;
            var toMonth = incomesYearPlanParams.Month == 0 ? 12 : incomesYearPlanParams.Month;
            for (var i = fromMonth; i <= toMonth; i++)
            {
                string yearDayUNV = string.Format("{0}{1}00", incomesYearPlanParams.Year, i.ToString().PadLeft(2, '0'));
                DataRow[] factRows = null;
                decimal factMonthPlan = 0;
                decimal factChildMonthPlan = 0;
                bool isBlocked = false, isChildBlocked = false;
                // Accumulators for one month: they are reset for each month, so sums and block
                // flags never carry over.
                long curKvsr = 0, nextKvsr = 0;
                // Для определенного значения уже расчитано значение вложенного,
                // или это мес. отч. комитета финансов, где суммы на родительское значение тянуть не нужно
                // Для выделения ячеек, по которым не подтянулась сумма
                isResult = false;
                switch (incomesYearPlanParams.BudgetLevel)
                {
                    case BudgetLevel.RegionBudget:
                        // Own facts of the region for this month at level 3. Seeding curKvsr with
                        // the first row's KVSR means the flag turns true only when a later row has
                        // a different KVSR; for example, values 7, 7, 9 set it at the third row.
                        factRows = factTable.Select(string.Format("RefYearDayUNV = {0} and RefRegions = {1} and RefBudLevel = {2}", yearDayUNV, regionRow["id"], 3));
                        curKvsr = factRows.Length > 0 ? Convert.ToInt64(factRows[0]["RefKVSR"]) : 0;
                        foreach (var factRow in factRows)
                        {
                            nextKvsr = Convert.ToInt64(factRow["RefKVSR"]);
                            isResult = isResult ? isResult : curKvsr != nextKvsr;
                            if (!factRow.IsNull("YearPlan"))
                            {
                                factMonthPlan += Convert.ToDecimal(factRow["YearPlan"]);
                            }
                            if (!factRow.IsNull("IsBlocked"))
                            {
                                isBlocked = isBlocked || Convert.ToBoolean(factRow["IsBlocked"]);
                            }
                            curKvsr = nextKvsr;
                        }
                        // The Result flag of the cell becomes true when descendant income codes
                        // supplied any fact (see GetChildSum); their sum is then added to the
                        // region's own amount.
                        dataRow[string.Format("{0}_OBResult", i)] = GetChildSum(dtFact, 3, yearDayUNV, kdRows, ref factChildMonthPlan, ref isChildBlocked);
                        factMonthPlan += factChildMonthPlan;
                        dataRow[string.Format("{0}_OB", i)] = factMonthPlan / 1000;
                        if (isResult)
                        {
                            // Facts under more than one KVSR also mark the cell, and
                            // SaveRowChanges skips marked cells.
                            dataRow[string.Format("{0}_OBResult", i)] = true;
                        }
                        // Blocked if any own or descendant fact of the month is blocked.
                        dataRow[string.Format("{0}_IsBlocked", i)] = isBlocked ? isBlocked : isChildBlocked;
                        break;
                    // Consolidated view: OB from level 3, KMB from the level given by GetBudLevel,
                    // and KBS as their sum. For example, OB 300 000 and KMB 200 000 show as 300,
                    // 200 and 500. Both halves share one block flag, so a block on either marks
                    // the month.
                    case BudgetLevel.ConsSubjectBudget:
                        var consPan = 0M;
                        factRows = factTable.Select(string.Format("RefYearDayUNV = {0} and RefRegions = {1} and RefBudLevel = {2}", yearDayUNV, regionRow["id"], 3));
                        curKvsr = factRows.Length > 0 ? Convert.ToInt64(factRows[0]["RefKVSR"]) : 0;
                        foreach (var factRow in factRows)
                        {
                            nextKvsr = Convert.ToInt64(factRow["RefKVSR"]);
                            isResult = isResult ? isResult : curKvsr != nextKvsr;
                            if (!factRow.IsNull("YearPlan"))
                            {
                                factMonthPlan += Convert.ToDecimal(factRow["YearPlan"]);
                            }
                            if (!factRow.IsNull("IsBlocked"))
                            {
                                isBlocked = isBlocked || Convert.ToBoolean(factRow["IsBlocked"]);
                            }
                            curKvsr = nextKvsr;
                        }
                        dataRow[string.Format("{0}_OBResult", i)] = GetChildSum(dtFact, 3, yearDayUNV, kdRows, ref factChildMonthPlan, ref isChildBlocked);
                        if (isResult)
                        {
                            dataRow[string.Format("{0}_OBResult", i)] = true;
                        }
                        isBlocked = isBlocked ? isBlocked : isChildBlocked;
                        factMonthPlan += factChildMonthPlan;
                        // Reset because GetChildSum adds to the value passed in; without it, the
                        // level 3 child sum would be counted again in KMB.
                        factChildMonthPlan = 0;
                        dataRow[string.Format("{0}_OB", i)] = factMonthPlan / 1000;
                        consPan = factMonthPlan;
                        factMonthPlan = 0;
                        // Level for the municipal half. Level 3 is swapped for 14, because
                        // otherwise KMB would repeat the level 3 facts already counted in OB.
                        var budLevel = GetBudLevel(terType, incomesYearPlanParams);
                        if (budLevel == 3)
                        {
                            budLevel = 14;
                        }
                        // Reset so the KVSR check of the KMB half does not inherit the OB half's
                        // result.
                        isResult = false;
                        factRows = factTable.Select(string.Format("RefYearDayUNV = {0} and RefRegions = {1} and RefBudLevel = {2}", yearDayUNV, regionRow["id"], budLevel));
                        curKvsr = factRows.Length > 0 ? Convert.ToInt64(factRows[0]["RefKVSR"]) : 0;
                        foreach (var factRow in factRows)
                        {
                            nextKvsr = Convert.ToInt64(factRow["RefKVSR"]);
                            isResult = isResult ? isResult : curKvsr != nextKvsr;
                            if (!factRow.IsNull("YearPlan"))
                            {
                                factMonthPlan += Convert.ToDecimal(factRow["YearPlan"]);
                            }
                            if (!factRow.IsNull("IsBlocked"))
                            {
                                isBlocked = isBlocked || Convert.ToBoolean(factRow["IsBlocked"]);
                            }
                            curKvsr = nextKvsr;
                        }
                        dataRow[string.Format("{0}_KMBResult", i)] = GetChildSum(dtFact, budLevel, yearDayUNV, kdRows, ref factChildMonthPlan, ref isChildBlocked);
                        if (isResult)
                        {
                            dataRow[string.Format("{0}_KMBResult", i)] = true;
                        }
                        isBlocked = isBlocked ? isBlocked : isChildBlocked;
                        factMonthPlan += factChildMonthPlan;
                        dataRow[string.Format("{0}_KMB", i)] = factMonthPlan / 1000;
                        consPan += factMonthPlan;
                        // Computed from the unscaled sums; SetParentSum can later rebuild it
                        // through SetConsSum.
                        dataRow[string.Format("{0}_KBS", i)] = consPan / 1000;
                        dataRow[string.Format("{0}_IsBlocked", i)] = isBlocked;
                        break;
                    // Municipal view: only the KMB column, read at the level from GetBudLevel,
                    // with 3 replaced by 14.
                    case BudgetLevel.LocalBudget:
                        factMonthPlan = 0;
                        budLevel = GetBudLevel(terType, incomesYearPlanParams);
                        if (budLevel == 3)
                        {
                            budLevel = 14;
                        }
                        factRows = factTable.Select(string.Format("RefYearDayUNV = {0} and RefRegions = {1} and RefBudLevel = {2}", yearDayUNV, regionRow["id"], budLevel));
                        curKvsr = factRows.Length > 0 ? Convert.ToInt64(factRows[0]["RefKVSR"]) : 0;
                        foreach (var factRow in factRows)
                        {
                            nextKvsr = Convert.ToInt64(factRow["RefKVSR"]);
                            isResult = isResult ? isResult : curKvsr != nextKvsr;
                            if (!factRow.IsNull("YearPlan"))
                            {
                                factMonthPlan += Convert.ToDecimal(factRow["YearPlan"]);
                            }
                            if (!factRow.IsNull("IsBlocked"))
                            {
                                isBlocked = isBlocked || Convert.ToBoolean(factRow["IsBlocked"]);
                            }
                            curKvsr = nextKvsr;
                        }
                        dataRow[string.Format("{0}_KMBResult", i)] =GetChildSum(dtFact, budLevel, yearDayUNV, kdRows, ref factChildMonthPlan, ref isChildBlocked);
                        if (isResult)
                        {
                            dataRow[string.Format("{0}_KMBResult", i)] = true;
                        }
                        isBlocked = isBlocked ? isBlocked : isChildBlocked;
                        factMonthPlan += factChildMonthPlan;
                        dataRow[string.Format("{0}_KMB", i)] = factMonthPlan / 1000;
                        dataRow[string.Format("{0}_IsBlocked", i)] = isBlocked;
                        break;
                }
            }
            // The row is added before the type 4 split, so the copy made below follows it in the
            // table.
            dataRow.EndEdit();
            dataTable.Rows.Add(dataRow);

            // Бюджеты городов/МР должны быть расклинены на города/мр + районный бюджет
            if (terType == 4)
            {
                // In MrGoSettlement mode, a type 4 row is split in two. A copy titled as the
                // district budget keeps the loaded amounts and is placed under the original. The
                // original has its amounts zeroed and becomes a ConsMo result row. SetResults then
                // refills it with the copy plus the region's child rows.
                if (incomesYearPlanParams.Municipal == Municipal.MrGoSettlement)
                {
                    // Adding the ItemArray creates a new row with the same values, including the
                    // amounts and the Result and IsBlocked flags.
                    var gorodskieOkrugi = dataTable.Rows.Add(dataRow.ItemArray);
                    dataRow["TerritoryType"] = ConsTerritoryType.ConsMo;
                    isResult = true;

                    dataRow["IsResult"] = isResult;
                    gorodskieOkrugi["Num"] = DBNull.Value;
                    gorodskieOkrugi["RegionName"] = "Районный бюджет";
                    // Region keeps the real region id for saving. RegionID 0, with the original's
                    // id as parent, makes the copy a childless leaf in the SetResults tree.
                    gorodskieOkrugi["Region"] = gorodskieOkrugi["RegionID"];
                    gorodskieOkrugi["RegionParentId"] = gorodskieOkrugi["RegionID"];
                    gorodskieOkrugi["RegionID"] = 0;
                    // The copy gets the next id; the original keeps the id it took earlier.
                    gorodskieOkrugi["id"] = id;
                    gorodskieOkrugi["IsResult"] = false;
                    id = id + 1;
                    dataRow["TerritoryTypeName"] = string.Empty;

                    // Zeroes every decimal column of the original, so after SetResults it holds
                    // only summed values.
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        if (column.DataType == typeof(decimal))
                        {
                            dataRow[column] = 0;
                        }
                    }
                }
                else if (incomesYearPlanParams.Municipal == Municipal.Only)
                {
                    // Municipal.Only stores type 4 rows as type 14, which GetBudLevel maps to
                    // level 14 on save.
                    dataRow["TerritoryType"] = 14;
                }
            }

            // Grand total row with RegionID -10 and no parent: SetResults starts from it and sums
            // the type 3 row and the -5 subtotal into it.
            if (terType == 3)
            {
                var totalResult = dataTable.NewRow();
                totalResult["ID"] = id;
                ++id;
                totalResult["TerritoryType"] = ConsTerritoryType.TotalResult;
                totalResult["RegionID"] = -10;
                totalResult["RegionName"] = "Всего";
                totalResult["IsResult"] = true;
                dataTable.Rows.Add(totalResult);
            }
        }

        /// <summary>
        /// Определение уровня бюджета
        /// </summary>
        /// <param name="terType"></param>
        /// <returns></returns>
        private int GetBudLevel(int terType, IncomesYearPlanParams incomesYearPlanParams)
        {
            // Municipal.Only with LocalBudget uses level 14 for every territory type.
            if (incomesYearPlanParams.Municipal == Municipal.Only && incomesYearPlanParams.BudgetLevel == BudgetLevel.LocalBudget)
            {
                return 14;
            }
            // Types not listed, including the synthetic 30, 40 and 50, give level 0.
            switch (terType)
            {
                // Бюджеты поселений
                case 4:
                    return 5;
                // Бюджеты МО
                case 5:
                    return 16;
                // Бюджеты ГО
                case 6:
                    return 17;
                // Консолидированные бюджеты КОМО
                case 7:
                    return 15;
                // Региональный бюджет
                case 3:
                    return 3;
                // Местный бюджет для исполнителей гос. услуг
                case 14:
                    return 14;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Получение пустой таблицы со всеми месяцами
        /// </summary>
        /// <param name="incomesYearPlanParams"></param>
        /// <returns></returns>
        private DataTable GetEmptyTable(IncomesYearPlanParams incomesYearPlanParams)
        {
            // Creates the column layout shared by loading and saving. Month columns are named
            // month_kind, such as 3_OB and 3_OBResult. SaveRowChanges, SetConsSum and
            // GetYearDayUNV get the month and kind by splitting on the underscore, and find a
            // cell's flag by appending Result to its name.
            var dtEmpty = new DataTable();
            DataColumn dataColumn = dtEmpty.Columns.Add("Num", typeof(string));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("SourceId", typeof(int));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("Id", typeof(int));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("TerritoryType", typeof(int));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("TerritoryTypeName", typeof(string));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("RegionId", typeof(long));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("Region", typeof(long));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("RegionCode", typeof(long));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("RegionParentId", typeof(long));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("RegionName", typeof(string));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("RefKD", typeof(string));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("Year", typeof(string));
            dataColumn.Caption = string.Empty;
            dataColumn = dtEmpty.Columns.Add("IsResult", typeof(bool));
            dataColumn.Caption = string.Empty;
            int min = incomesYearPlanParams.Month == 0 ? 1 : incomesYearPlanParams.Month;
            var max = incomesYearPlanParams.Month == 0 ? 12 : incomesYearPlanParams.Month;
            // Заполняем пустую таблицу
            for (int i = min; i <= max; i++)
            {
                // Each month gets only the amount, Result and IsBlocked columns of the chosen
                // budget level.
                switch (incomesYearPlanParams.BudgetLevel)
                {
                    case BudgetLevel.RegionBudget:
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "OB"), typeof(decimal));
                        dataColumn.Caption = "ОБ";
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "OBResult"), typeof(bool));
                        dataColumn.Caption = string.Empty;
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "IsBlocked"), typeof(bool));
                        dataColumn.Caption = string.Empty;
                        break;
                    // Within each month, KBS comes before OB and KMB. SetConsSum depends on that
                    // order, since it zeroes KBS before adding the other two.
                    case BudgetLevel.ConsSubjectBudget:
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "KBS"), typeof(decimal));
                        dataColumn.Caption = "КБС";
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "OB"), typeof(decimal));
                        dataColumn.Caption = "ОБ";
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "OBResult"), typeof(bool));
                        dataColumn.Caption = string.Empty;
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "KMB"), typeof(decimal));
                        dataColumn.Caption = "КМБ";
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "KMBResult"), typeof(bool));
                        dataColumn.Caption = string.Empty;
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "IsBlocked"), typeof(bool));
                        dataColumn.Caption = string.Empty;
                        break;
                    case BudgetLevel.LocalBudget:
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "KMB"), typeof(decimal));
                        dataColumn.Caption = "КМБ";
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "KMBResult"), typeof(bool));
                        dataColumn.Caption = string.Empty;
                        dataColumn = dtEmpty.Columns.Add(string.Format("{0}_{1}", i, "IsBlocked"), typeof(bool));
                        dataColumn.Caption = string.Empty;
                        break;
                }
            }
            return dtEmpty;
        }

        /// <summary>
        /// Loads every plan fact of one region for the year and data source, for all income codes
        /// and levels. It uses the same KVSR rule as GetData2: the filter is applied only when the
        /// value is positive.
        /// </summary>
        private DataTable GetFactTable(IDatabase db, object refRegion, int year, int sourceId, long refKVSR)
        {
            var paramsList = new List<DbParameterDescriptor>();
            var factQuery = @"select YearPlan, RefKD, RefYearDayUNV, RefRegions, RefBudLevel, IsBlocked, RefKVSR 
                from f_D_FOPlanIncDivide where RefRegions = ? and RefYearDayUNV like ? and SourceId = ?";
            paramsList.Add(new DbParameterDescriptor("p0", refRegion));
            // Same month wildcard pattern as GetData2, e.g. YYYY__00.
            paramsList.Add(new DbParameterDescriptor("p1", string.Format("{0}__00", year)));
            paramsList.Add(new DbParameterDescriptor("p2", sourceId));
            if (refKVSR > 0)
            {
                factQuery += " and RefKVSR = ?";
                paramsList.Add(new DbParameterDescriptor("p3", refKVSR));
            }
            return db.ExecQuery(factQuery, QueryResultTypes.DataTable, paramsList.ToArray()) as DataTable;
        }

        /// <summary>
        /// Adds to sum the non-null YearPlan of every fact at the given level and date whose income
        /// code is one of the given codes or any descendant, reached through the relation. Block
        /// flags are OR-ed into isBlocked. Returns true when the accumulated sum is non-zero or any
        /// matching fact was found.
        /// </summary>
        private bool GetChildSum(DataTable factData, int budLevel, string yearDayUNV,
            DataRow[] kdChildRows, ref decimal sum, ref bool isBlocked)
        {
            long? curKvsr, nextKvsr;
            curKvsr = nextKvsr = null;
            bool isResult = false;
            foreach (var childRow in kdChildRows)
            {
                // Ids are compared as decimals, so matching does not depend on the numeric type
                // each column came back with.
                var factChildRows = factData.Rows.Cast<DataRow>().Where(w => Convert.ToDecimal(w["RefBudLevel"]) == budLevel &&
                    Convert.ToDecimal(w["RefKD"]) == Convert.ToDecimal(childRow["ID"])
                    && w["RefYearDayUNV"].ToString() == yearDayUNV && !w.IsNull("YearPlan"));
                foreach (var factrRow in factChildRows)
                {
                    nextKvsr = Convert.ToInt64(factrRow["RefKVSR"]);
                    // curKvsr starts null, so the first matching fact already sets the flag. The
                    // flag is therefore true whenever any fact matched, even when the amounts
                    // cancel to 0.
                    isResult = isResult ? isResult : !curKvsr.HasValue || curKvsr.Value != nextKvsr.Value;
                    // Null YearPlan rows were already excluded by the filter above.
                    sum += factrRow.Field<decimal>("YearPlan");
                    if (!factrRow.IsNull("IsBlocked"))
                    {
                        isBlocked = Convert.ToBoolean(factrRow["IsBlocked"]) ? true : isBlocked;
                    }
                    curKvsr = nextKvsr;
                }
                // Descends into the children of this code, which add to the same sum and block
                // flag.
                GetChildSum(factData, budLevel, yearDayUNV, childRow.GetChildRows("Rel"), ref sum, ref isBlocked);
            }
            // sum includes whatever the caller passed in, so a non-zero starting value also makes
            // this true.
            return sum != 0 ? true : isResult;
        }

        /// <summary>
        /// Рассчет сумм
        /// </summary>
        /// <param name="dtData"></param>
        public void SetParentSum(ref DataTable dtData)
        {
            // KBS is rebuilt before totals are summed, so parent rows add up KBS values that
            // already match OB and KMB.
            SetConsSum(ref dtData);
            SetResults(ref dtData);
        }

        /// <summary>
        /// Суммирование значений КБС
        /// </summary>
        /// <param name="dtData"></param>
        private void SetConsSum(ref DataTable dtData)
        {
            // Recomputes KBS only for non-result rows, as the sum of the month's other decimal
            // columns. For example, with 3_OB 120 and 3_KMB 80, 3_KBS is set to 0 and then to 200.
            // Months without a KBS column, as in RegionBudget or LocalBudget, are left untouched.
            var noResultRows = dtData.Rows.Cast<DataRow>();
            noResultRows = noResultRows.Where(w => !Convert.ToBoolean(w["IsResult"]));
            foreach (var noResultRow in noResultRows)
            {
                foreach (DataColumn column in dtData.Columns)
                {
                    if (column.DataType == typeof(decimal) && column.ColumnName.Contains("_"))
                    {
                        // Relies on KBS preceding OB and KMB for the same month in the column
                        // list.
                        if (column.ColumnName.Contains("KBS"))
                        {
                            noResultRow[column] = 0;
                        }
                        else
                        {
                            string month = column.ColumnName.Split('_')[0];
                            var kbsColumnName = month + "_KBS";
                            if (dtData.Columns.Contains(kbsColumnName))
                            {
                                noResultRow[month + "_KBS"] = Convert.ToDecimal(noResultRow[month + "_KBS"]) + Convert.ToDecimal(noResultRow[column]);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Рассчет итоговых строк
        /// </summary>
        /// <param name="dtData"></param>
        private void SetResults(ref DataTable dtData)
        {
            // Each row with a null RegionParentId starts a separate recursive summation.
            foreach (DataRow dataRow in dtData.Select("RegionParentId is null"))
            {
                SetResults(ref dtData, dataRow);
            }
        }

        /// <summary>
        /// Рассчет итоговых строк
        /// </summary>
        /// <param name="dtData"></param>
        /// <param name="parentRow"></param>
        private void SetResults(ref DataTable dtData, DataRow parentRow)
        {
            // A row without a RegionID has no children to collect.
            if (parentRow.IsNull("RegionID"))
            {
                return;
            }
            // Children are the rows whose RegionParentId equals this row's RegionID. Each child is
            // completed first, so totals build bottom-up.
            foreach (var dataRow in dtData.Select(string.Format("RegionParentId = {0}", parentRow["RegionID"])))
            {
                SetResults(ref dtData, dataRow);
                foreach (DataColumn column in dtData.Columns)
                {
                    if (column.DataType == typeof(decimal))
                    {
                        // A null parent amount counts as 0, and the child's value is added on top
                        // of the parent's own. For example, a parent with 10 and children with 5
                        // and 7 ends with 22.
                        decimal parentSumRow = parentRow.IsNull(column) ? 0 : Convert.ToDecimal(parentRow[column]);
                        parentRow[column] = parentSumRow + Convert.ToDecimal(dataRow[column]);
                    }
                    // Block flags roll up with OR: one blocked child marks the parent.
                    if (column.DataType == typeof(bool) && column.ColumnName.Contains("IsBlocked"))
                    {
                        bool isBlocked = parentRow.IsNull(column) ? false : Convert.ToBoolean(parentRow[column]);
                        parentRow[column] = isBlocked || Convert.ToBoolean(dataRow[column]);
                    }
                }
            }
        }

        /// <summary>
        /// Удаление сумм по субъектам и МО(всего) для Гох, районного разреза
        /// </summary>
        /// <param name="dtData"></param>
        /// <param name="incomesYearPlanParams"></param>
        private void DeleteRegionsSum(ref DataTable dtData, IncomesYearPlanParams incomesYearPlanParams)
        {
            // The table is replaced only when ShowResults is set: the new copy has no rows of
            // types 4, 5, 6 and 30. Otherwise the table stays as it is.
            var newData = dtData.Clone();
            if (incomesYearPlanParams.ShowResults)
            {
                foreach (DataRow dataRow in dtData.Rows)
                {
                    int terType = Convert.ToInt32(dataRow["TerritoryType"]);
                    switch (terType)
                    {
                        case 5:
                        case 6:
                            continue;
                        case 30:
                            continue;
                        default:
                            if (terType == 4)
                            {
                                continue;
                            }
                            break;
                    }
                    // Copying through ItemArray into the clone keeps values and column layout. The
                    // new rows stay in Added state until AcceptChanges runs in GetIncomesData.
                    newData.Rows.Add(dataRow.ItemArray);
                }
                dtData = newData;
            }
        }

        /// <summary>
        /// Сохранение данных
        /// </summary>
        /// <param name="dtSaveData">Данные для сохранения</param>
        /// <param name="incomesYearPlanParams"></param>
        public void SaveData(DataTable dtSaveData, IncomesYearPlanParams incomesYearPlanParams)
        {
            // Null means no row has changed, so no connection is opened.
            DataTable dataChanges = dtSaveData.GetChanges();
            if (dataChanges == null)
            {
                return;
            }
            using (var db = scheme.SchemeDWH.DB)
            {
                foreach (DataRow row in dataChanges.Rows)
                {
                    var isResult = Convert.ToBoolean(row["IsResult"]);
                    // Result rows (totals, groups and the report row) are never written; only the
                    // remaining rows are passed on.
                    if (!isResult)
                    {
                        SaveRowChanges(row, db, incomesYearPlanParams);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the edited cells of one row. A cell is written only if it is an OB or KMB amount
        /// whose Result flag is false. Its record is keyed by Region, RefKD, SourceId, the month's
        /// day key, budget level and KVSR. A cleared cell, a change to 0, a change from 0 and any
        /// other change each take a different path.
        /// </summary>
        private void SaveRowChanges(DataRow row, IDatabase db, IncomesYearPlanParams incomesYearPlanParams)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                if (column.DataType == typeof(decimal))
                {
                    // KBS is derived from OB and KMB and is never stored.
                    if (column.ColumnName.Split('_')[1] != "KBS")
                    {
                        // Cells flagged while loading, because descendant codes or several KVSR
                        // values fed them, are not written.
                        if (!Convert.ToBoolean(row[column.ColumnName + "Result"]))
                        {
                            var budgetLevel = GetBudgetLevel(row, column, incomesYearPlanParams);
                            var yearDayUNV = GetYearDayUNV(column, row);
                            // A level 3 result in a KMB column is stored as 14, matching the swap
                            // made on load.
                            if (budgetLevel == 3)
                            {
                                if (column.ColumnName.Split('_')[1] == "KMB")
                                {
                                    budgetLevel = 14;
                                }
                            }
                            // A cleared cell goes to DeleteRow with a DB null value.
                            if (row.IsNull(column))
                            {
                                DeleteRow(db, row, DBNull.Value, yearDayUNV, budgetLevel, incomesYearPlanParams.Kvsr);
                                continue;
                            }
                            decimal rowValue = Convert.ToDecimal(row[column]);
                            // The Original version exists because of AcceptChanges after loading;
                            // cells whose value is unchanged are skipped.
                            decimal rowValueOrig = Convert.ToDecimal(row[column, DataRowVersion.Original]);
                            if (rowValueOrig != rowValue)
                            {
                                // Back to storage units: an edit to 1.5 is written as 1500.
                                rowValue *= 1000;
                                // A change to zero goes to DeleteRow, which keeps an existing
                                // record and sets it to 0.
                                if (rowValue == 0)
                                {
                                    DeleteRow(db, row, rowValue, yearDayUNV, budgetLevel, incomesYearPlanParams.Kvsr);
                                    continue;
                                }
                                // A change from zero goes to InsertRow, which itself falls back to
                                // an update when a matching record exists.
                                if (rowValueOrig == 0)
                                {
                                    InsertRow(db, row, rowValue, yearDayUNV, budgetLevel, incomesYearPlanParams.Kvsr);
                                }
                                else
                                {
                                    UpdateRow(db, row, rowValue, yearDayUNV, budgetLevel, incomesYearPlanParams.Kvsr);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// OB columns always use level 3. Other columns use the level of the row's stored
        /// TerritoryType, e.g. type 5 gives 16 through GetBudLevel.
        /// </summary>
        private int GetBudgetLevel(DataRow row, DataColumn column, IncomesYearPlanParams incomesYearPlanParams)
        {
            int terType = Convert.ToInt32(row["TerritoryType"]);
            var budLevel = GetBudLevel(terType, incomesYearPlanParams);
            if (column.ColumnName.Split('_')[1] == "OB")
            {
                return 3;
            }
            return budLevel;
        }

        /// <summary>
        /// The month comes from the column name prefix: column 7_KMB with Year YYYY gives YYYY0700.
        /// </summary>
        private string GetYearDayUNV(DataColumn column, DataRow row)
        {
            var year = Convert.ToInt32(row["Year"]);
            var month = Convert.ToInt32(column.ColumnName.Split('_')[0]);
            return string.Format("{0}{1}00", year, month.ToString().PadLeft(2, '0'));
        }

        /// <summary>
        /// Вставление новой строки
        /// </summary>
        /// <param name="db"></param>
        /// <param name="insertRow"></param>
        /// <param name="value"></param>
        /// <param name="refYearDayUNV"></param>
        /// <param name="budLevel"></param>
        /// <param name="refKvsr"></param>
        private void InsertRow(IDatabase db, DataRow insertRow, object value, object refYearDayUNV,
            int budLevel, long refKvsr)
        {
            // Updates instead when a record with the same key already exists.
            if (ExistRow(db, insertRow, refYearDayUNV, budLevel, refKvsr))
            {
                UpdateRow(db, insertRow, value, refYearDayUNV, budLevel, refKvsr);
                return;
            }
            string insertQuery = @"insert into f_D_FOPlanIncDivide (SourceID, TaskID, RefVariant, RefKD, RefRegions, RefBudLevel, RefYearDayUNV, 
                RefNormDeduct, RefKVSR, RefOrganizations, RefTaxObjects, RefFODepartments, YearPlan) 
                values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

            // Thirteen parameters, in the column order of the statement. Fixed values -1, -2 and 6
            // fill the task, variant, deduction and the three remaining references. Variant -2 is
            // the one GetData2 reads, so the inserted record appears on the next load.
            var paramList = new DbParameterDescriptor[13];
            paramList[0] = new DbParameterDescriptor("p0", insertRow["SourceId"]);
            paramList[1] = new DbParameterDescriptor("p1", -1);
            paramList[2] = new DbParameterDescriptor("p2", -2);
            paramList[3] = new DbParameterDescriptor("p3", insertRow["RefKD"]);
            paramList[4] = new DbParameterDescriptor("p4", insertRow["Region"]);
            paramList[5] = new DbParameterDescriptor("p5", budLevel);
            paramList[6] = new DbParameterDescriptor("p6", refYearDayUNV);
            paramList[7] = new DbParameterDescriptor("p7", 6);
            paramList[8] = new DbParameterDescriptor("p8", refKvsr);
            paramList[9] = new DbParameterDescriptor("p9", -1);
            paramList[10] = new DbParameterDescriptor("p10", -1);
            paramList[11] = new DbParameterDescriptor("p11", -1);
            paramList[12] = new DbParameterDescriptor("p12", value);

            db.ExecQuery(insertQuery, QueryResultTypes.NonQuery, paramList);
        }

        /// <summary>
        /// Обновить данные
        /// </summary>
        /// <param name="db"></param>
        /// <param name="updateRow"></param>
        /// <param name="value"></param>
        /// <param name="refYearDayUNV"></param>
        /// <param name="budLevel"></param>
        /// <param name="refKvsr"></param>
        private void UpdateRow(IDatabase db, DataRow updateRow, object value, object refYearDayUNV,
            int budLevel, long refKvsr)
        {
            var paramsList = new List<DbParameterDescriptor>();
            string updateQuery = @"update f_D_FOPlanIncDivide set YearPlan = ? where 
                SourceID = ? and RefKD = ? and RefRegions = ? and RefBudLevel = ? and RefYearDayUNV = ?";
            paramsList.Add(new DbParameterDescriptor("p0", value));
            paramsList.Add(new DbParameterDescriptor("p1", updateRow["SourceId"]));
            paramsList.Add(new DbParameterDescriptor("p2", updateRow["RefKD"]));
            paramsList.Add(new DbParameterDescriptor("p3", updateRow["Region"]));
            paramsList.Add(new DbParameterDescriptor("p4", budLevel));
            paramsList.Add(new DbParameterDescriptor("p5", refYearDayUNV));
            // Any KVSR other than -1, 0 included, adds the filter; with -1, all KVSR records of
            // the key are updated.
            if (refKvsr != -1)
            {
                updateQuery += " and refKvsr = ?";
                paramsList.Add(new DbParameterDescriptor("p6", refKvsr));
            }
            db.ExecQuery(updateQuery, QueryResultTypes.NonQuery, paramsList.ToArray());
        }

        /// <summary>
        /// Удалить строку. Еесли прилетает модель ФО, то данные не удрляются, а заносится 0
        /// </summary>
        /// <param name="db"></param>
        /// <param name="deleteRow"></param>
        private void DeleteRow(IDatabase db, DataRow deleteRow, object value, object refYearDayUNV,
            int budLevel, long refKvsr)
        {
            // An existing record is kept and overwritten with value, which here is 0 or a DB null.
            if (ExistRow(db, deleteRow, refYearDayUNV, budLevel, refKvsr))
            {
                UpdateRow(db, deleteRow, value, refYearDayUNV, budLevel, refKvsr);
                return;
            }
            var paramsList = new List<DbParameterDescriptor>();
            string deleteQuery = @"delete from f_D_FOPlanIncDivide where 
                SourceID = ? and RefKD = ? and RefRegions = ? and RefBudLevel = ? and RefYearDayUNV = ?";
            paramsList.Add(new DbParameterDescriptor("p0", deleteRow["SourceId"]));
            paramsList.Add(new DbParameterDescriptor("p1", deleteRow["RefKD"]));
            paramsList.Add(new DbParameterDescriptor("p2", deleteRow["Region"]));
            paramsList.Add(new DbParameterDescriptor("p3", budLevel));
            paramsList.Add(new DbParameterDescriptor("p4", refYearDayUNV));
            if (refKvsr != -1)
            {
                deleteQuery += " and refKvsr = ?";
                paramsList.Add(new DbParameterDescriptor("p5", refKvsr));
            }

            db.ExecQuery(deleteQuery, QueryResultTypes.NonQuery, paramsList.ToArray());
        }

        /// <summary>
        /// Проверка наличия строки в базе
        /// </summary>
        /// <param name="db"></param>
        /// <param name="row"></param>
        /// <param name="refYearDayUNV"></param>
        /// <param name="budLevel"></param>
        /// <param name="refKvsr"></param>
        /// <returns></returns>
        private bool ExistRow(IDatabase db, DataRow row, object refYearDayUNV, int budLevel, long refKvsr)
        {
            // Same key columns and KVSR rule as UpdateRow and DeleteRow.
            var paramsList = new List<DbParameterDescriptor>();
            string findQuery = @"select id from f_D_FOPlanIncDivide where 
                SourceID = ? and RefKD = ? and RefRegions = ? and RefBudLevel = ? and RefYearDayUNV = ?";
            paramsList.Add(new DbParameterDescriptor("p0", row["SourceId"]));
            paramsList.Add(new DbParameterDescriptor("p1", row["RefKD"]));
            paramsList.Add(new DbParameterDescriptor("p2", row["Region"]));
            paramsList.Add(new DbParameterDescriptor("p3", budLevel));
            paramsList.Add(new DbParameterDescriptor("p4", refYearDayUNV));
            if (refKvsr != -1)
            {
                findQuery += " and refKvsr = ?";
                paramsList.Add(new DbParameterDescriptor("p5", refKvsr));
            }
            object res = db.ExecQuery(findQuery, QueryResultTypes.Scalar, paramsList.ToArray());
            // Both null and DBNull are treated as no match.
            return (res != DBNull.Value && res != null);
        }

        /// <summary>
        /// Копирование помесячного прогноза на месяц
        /// </summary>
        /// <param name="incomesYearPlanParams"></param>
        /// <param name="sourceMonth"></param>
        /// <param name="destMonth"></param>
        public void CopyMonthData(IncomesYearPlanParams incomesYearPlanParams, int sourceMonth, int destMonth)
        {
            // Needs KdData from an earlier GetIncomesData call, with the selected income code in
            // it. Otherwise KdData is null, or Select finds nothing and [0] throws. The copy
            // covers that code and all its descendants over one connection.
            var rowsFilter = string.Format("ID = {0}", incomesYearPlanParams.IncomesSource);
            DataRow parentKdRow = KdData.Tables[0].Select(rowsFilter)[0];
            using (var db = scheme.SchemeDWH.DB)
            {
                CopyMonthData(incomesYearPlanParams, sourceMonth, destMonth, parentKdRow, db);
            }
        }

        /// <summary>
        /// Копирование помесячного прогноза на месяц
        /// </summary>
        /// <param name="incomesYearPlanParams"></param>
        /// <param name="sourceMonth">Месяц, с которого копируем</param>
        /// <param name="destMonth">Месяц, на который копируем</param>
        /// <param name="parentKdRow"></param>
        /// <param name="db"></param>
        private void CopyMonthData(IncomesYearPlanParams incomesYearPlanParams, int sourceMonth, int destMonth,
            DataRow parentKdRow, IDatabase db)
        {
            // Day keys of both months: months 2 and 5 of year YYYY give YYYY0200 and YYYY0500.
            string yearDayUNVSource = string.Format("{0}{1}00", incomesYearPlanParams.Year,
                sourceMonth.ToString().PadLeft(2, '0'));
            string yearDayUNVDest = string.Format("{0}{1}00", incomesYearPlanParams.Year,
                destMonth.ToString().PadLeft(2, '0'));
            // Для начала удаляем записи, по которым будем проставлять месяц
            db.ExecQuery("delete from f_D_FOPlanIncDivide where RefYearDayUNV = ? and SourceID = ? and RefKD = ?", QueryResultTypes.NonQuery,
                new DbParameterDescriptor("p0", yearDayUNVDest),
                new DbParameterDescriptor("p1", incomesYearPlanParams.SourceId),
                new DbParameterDescriptor("p2", parentKdRow["ID"]));

            // Массовая вставка
            string insertQuery = @"insert into f_D_FOPlanIncDivide (YearPlan, TaskID, SourceID, RefVariant, RefNormDeduct, RefKD, RefRegions, RefBudLevel, RefKVSR, RefYearDayUNV, RefOrganizations, RefTaxObjects, RefFODepartments)
                select YearPlan, TaskID, SourceID, RefVariant, RefNormDeduct, RefKD, RefRegions, RefBudLevel, RefKVSR, {0} RefYearDayUNV, RefOrganizations, RefTaxObjects, RefFODepartments
                    from f_D_FOPlanIncDivide where SourceID = ? and RefYearDayUNV = ? and RefKD = ?";

            // The destination key goes into the SQL text as a literal, while source and code are
            // parameters. Records of every region, level, KVSR and variant of the source month are
            // copied. Because the delete runs first, copying a month onto itself removes its
            // records and copies none.
            db.ExecQuery(string.Format(insertQuery, yearDayUNVDest), QueryResultTypes.NonQuery,
                new DbParameterDescriptor("p0", incomesYearPlanParams.SourceId),
                new DbParameterDescriptor("p1", yearDayUNVSource),
                new DbParameterDescriptor("p2", parentKdRow["ID"]));
            // Repeats for each child code, covering the whole subtree depth-first.
            foreach (DataRow childRow in parentKdRow.GetChildRows("Rel"))
            {
                CopyMonthData(incomesYearPlanParams, sourceMonth, destMonth, childRow, db);
            }
        }

        /// <summary>
        /// Блокировка/Разблокировка месяца
        /// </summary>
        /// <param name="incomesYearPlanParams"></param>
        /// <param name="month"></param>
        /// <param name="isBlock"></param>
        public void BlockMonth(IncomesYearPlanParams incomesYearPlanParams, int month, bool isBlock)
        {
            // Same precondition as CopyMonthData: KdData must be loaded and must contain the
            // selected income code.
            var rowsFilter = string.Format("ID = {0}", incomesYearPlanParams.IncomesSource);
            DataRow parentKdRow = KdData.Tables[0].Select(rowsFilter)[0];
            using (var db = scheme.SchemeDWH.DB)
            {
                BlockMonth(incomesYearPlanParams, month, isBlock, parentKdRow, db);
            }
        }

        /// <summary>
        /// Блокировка/Разблокировка месяца
        /// </summary>
        /// <param name="incomesYearPlanParams"></param>
        /// <param name="month"></param>
        /// <param name="isBlock"></param>
        /// <param name="parentKdRow"></param>
        /// <param name="db"></param>
        private void BlockMonth(IncomesYearPlanParams incomesYearPlanParams, int month, bool isBlock, DataRow parentKdRow,
             IDatabase db)
        {
            string yearDayUNV = string.Format("{0}{1}00", incomesYearPlanParams.Year,
                month.ToString().PadLeft(2, '0'));
            // Sets the block flag on every record of the month for this source and code, across
            // all regions, levels, KVSR values and variants.
            string updateQuery = @"update f_D_FOPlanIncDivide set IsBlocked = ? where SourceID = ? and RefYearDayUNV = ? and RefKD = ?";

            db.ExecQuery(updateQuery, QueryResultTypes.NonQuery,
                new DbParameterDescriptor("p0", isBlock),
                new DbParameterDescriptor("p1", incomesYearPlanParams.SourceId),
                new DbParameterDescriptor("p2", yearDayUNV),
                new DbParameterDescriptor("p3", parentKdRow["ID"]));
            // Repeats for each descendant code, so blocking a parent code blocks its whole
            // subtree.
            foreach (DataRow childRow in parentKdRow.GetChildRows("Rel"))
            {
                BlockMonth(incomesYearPlanParams, month, isBlock, childRow, db);
            }
        }

        /// <summary>
        /// Передача данных в следущий год
        /// </summary>
        /// <param name="variantId"></param>
        /// <param name="variantYear"></param>
        public void TransfertData(long variantId, int variantYear)
        {
            // Carries the forecasts of one variant for the given year into variant -2 as January
            // plan values. First, non-zero January values of variant -2 for that year's sources
            // are deleted. Then every variantId record of that year with a Forecast is added
            // again, with YearPlan taken from Forecast and January's day key.
            using (var db = scheme.SchemeDWH.DB)
            {
                // Готовим дату
                string yearDayUNVTransfert = string.Format("{0}0100", variantYear);

                // Удаление старых данных за 01 месяц следующего варианта
                string deleteQuery = @"delete from f_D_FOPlanIncDivide where YearPlan <> 0 and RefYearDayUNV = ? and RefVariant = -2 and
                    SourceId in (select Id from DataSources where Year = ?)";
                // YearPlan <> 0 leaves records whose YearPlan is 0 or null in place.
                db.ExecQuery(deleteQuery, QueryResultTypes.NonQuery, new DbParameterDescriptor("p0", yearDayUNVTransfert),
                    new DbParameterDescriptor("p1", variantYear));

                // Считываем все записи за следующий год из варианта тек. года
                string selectQuery = @"select SourceID, TaskID, Forecast, FromSF, RefNormDeduct, RefKD, RefRegions, RefBudLevel, 
                    RefKVSR, RefYearDayUNV, RefOrganizations, RefTaxObjects, RefFODepartments, IsBlocked
                    from f_D_FOPlanIncDivide where RefVariant = ? and RefYearDayUNV like ? and Forecast is not null
                    and SourceId in (select Id from DataSources where Year = ?)";
                // The pattern is the year plus four single-character wildcards, so it matches any
                // month key of that year, such as YYYY0300 or YYYY1200. Each match becomes its own
                // January record.
                var dtSelect = db.ExecQuery(selectQuery, QueryResultTypes.DataTable, new DbParameterDescriptor("p0", variantId),
                    new DbParameterDescriptor("p1", string.Format("{0}____", variantYear)), new DbParameterDescriptor("p2", variantYear)) as DataTable;

                // The delete above has already run when this returns.
                if (dtSelect == null)
                {
                    return;
                }
                string entityId = "3f71b13b-3e87-45ad-8f72-1d023da07d10";
                // The filter 1 = 2 matches nothing, so Fill yields only the entity's empty table
                // with its columns. Rows are then added to it and written with one Update through
                // the same updater.
                using (var updater = scheme.RootPackage.FindEntityByName(entityId).GetDataUpdater("1 = 2", null))
                {
                    DataTable dtInsert = new DataTable();
                    updater.Fill(ref dtInsert);
                    foreach (DataRow selectRow in dtSelect.Rows)
                    {
                        var insertRow = dtInsert.NewRow();
                        insertRow.BeginEdit();
                        insertRow["SourceID"] = selectRow["SourceID"];
                        insertRow["TaskID"] = selectRow["TaskID"];
                        insertRow["FromSF"] = selectRow["FromSF"];
                        insertRow["RefNormDeduct"] = selectRow["RefNormDeduct"];
                        insertRow["RefKD"] = selectRow["RefKD"];
                        insertRow["RefRegions"] = selectRow["RefRegions"];
                        insertRow["RefBudLevel"] = selectRow["RefBudLevel"];
                        insertRow["RefKVSR"] = selectRow["RefKVSR"];
                        insertRow["RefOrganizations"] = selectRow["RefOrganizations"];
                        insertRow["RefTaxObjects"] = selectRow["RefTaxObjects"];
                        insertRow["RefFODepartments"] = selectRow["RefFODepartments"];
                        insertRow["IsBlocked"] = selectRow["IsBlocked"];
                        // Every transferred record gets the January key, whatever month it came
                        // from.
                        insertRow["RefYearDayUNV"] = yearDayUNVTransfert;
                        insertRow["YearPlan"] = selectRow["Forecast"];
                        // Variant -2 is the one GetData2 reads, so the transferred values appear
                        // when that year is loaded.
                        insertRow["RefVariant"] = -2;
                        insertRow.EndEdit();
                        dtInsert.Rows.Add(insertRow);
                    }
                    updater.Update(ref dtInsert);
                }
            }
        }
    }
}
