/*
 * Loads a preliminary income forecast into an in-memory DataTable and writes grid edits back to
 * two fact tables: one undivided and one divided by budget level. Reading first builds the columns
 * from the territory type, the form and the Estimate/Forecast flags. It then pulls the classifier
 * and both fact sets over one connection and folds each fact into one row per classifier code,
 * adding it to every ancestor row flagged as a result. Amounts are divided by 1000 on read and
 * multiplied by 1000 on write. SaveData needs a table produced by GetPriorForecastData, because it
 * relies on that table's accepted baseline and on value columns named prefix_year, where the
 * prefix picks a budget level and the year picks Estimate or Forecast. Saving replaces stored
 * values cell by cell for changed leaf rows by deleting and then reinserting them.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Helpers;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Common;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Server
{
    /// <summary>
    /// Сервис, работающий с данными предварительного прогноза
    /// </summary>
    public class PriorForecastService
    {
        /// <summary>
        /// Схема класса
        /// </summary>
        IScheme Scheme { get; set; }

        #region Contructors
        
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="scheme"></param>
        public PriorForecastService(IScheme scheme)
        { 
            Scheme = scheme; 
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Получить данные для "Предварительного прогноза"
        /// </summary>
        /// <param name="dataParams"></param>
        /// <returns></returns>
        public DataTable GetPriorForecastData(PriorForecastParams dataParams)
        {
            // Columns are built before filling because FillData checks Columns.Contains to decide
            // which facts to keep. Facts for a year or level with no column in this layout are
            // dropped.
            DataTable dtPriorForecastData = GetDataStructure(dataParams);
            FillData(dataParams, ref dtPriorForecastData);
            // Accepting the filled rows makes them the unchanged baseline. GetChanges in SaveData
            // then returns only the rows the user edited, not every loaded row.
            dtPriorForecastData.AcceptChanges();
            return dtPriorForecastData;
        }
        /// <summary>
        /// Сохранение данных
        /// </summary>
        /// <param name="dataParams"></param>
        /// <param name="priorForecastData"></param>
        public void SaveData(PriorForecastParams dataParams, DataTable priorForecastData)
        {
            // GetChanges returns null when no row was added, edited or deleted since the last
            // AcceptChanges, so the save ends without touching the database.
            DataTable dtChanges = priorForecastData.GetChanges();
            if (dtChanges == null)
            {
                return;
            }
            // One connection, disposed at the end of the block, serves every delete and insert of
            // this save.
            using (IDatabase db = Scheme.SchemeDWH.DB)
            {
                // The region ID is looked up once and reused for every insert. For a GO territory
                // it is -1, which AddNewRow stores as is.
                long regionId = GetRegionId(dataParams);
                //пересоздаем значения
                foreach (DataRow row in dtChanges.Rows.Cast<DataRow>().Where(w => !Convert.ToBoolean(w["IsResult"])))
                {
                    // Rows flagged IsResult hold sums built by AddParentRow and are filtered out,
                    // so only leaf rows are written. Only decimal columns named prefix_year are
                    // saved. With Year 2024, column OB_2025 gives year 2025 and prefix OB, which
                    // GetBudLevel maps to level 3 for an SB territory.
                    foreach (DataColumn column in dtChanges.Columns.Cast<DataColumn>().Where(w => w.DataType == typeof(decimal) && w.ColumnName.Contains("_")))
                    {
                        int year = Convert.ToInt32(column.ColumnName.Split('_')[1]);
                        object value = row[column];
                        int budLevel = GetBudLevel(dataParams, column.ColumnName.Split('_')[0]);
                        // In the budget-levels form the territory total is only the sum of the split
                        // levels, not the contingent, so it is not saved.
                        if (budLevel == -1 && dataParams.PriorForecastFormParams == PriorForecastFormParams.BudLevelsVariant)
                        {
                            continue;
                        }
                        // The delete runs before the insert so the cell ends up with a single
                        // stored value. A cell cleared in the grid is only deleted, because
                        // AddNewRow inserts nothing for null.
                        long refKd = Convert.ToInt64(row["RefKd"]);
                        //удаляем значения
                        DeleteData(dataParams, year, budLevel, refKd, db);
                        //добавляем значения
                        AddNewRow(dataParams, year, budLevel, refKd, regionId, value, db);
                    }
                }
            }
        }
        /// <summary>
        /// Получить источник данных для выбранного года
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public int GetSourceId(int year)
        { 
            using (IDatabase db = Scheme.SchemeDWH.DB)
            {
                // GetDataSourceID returns the ID of a non-deleted ФО source with data code 29 for
                // the year, creating one if none exists. Both code arguments are 29 here, so its
                // fallback lookup repeats the first.
                int sourceId = GetDataSourceID(db, "ФО", 29, 29, year);
                DataTable dt = (DataTable)db.ExecQuery("select ID from DataSources where SupplierCode = 'ФО' and DataCode = 29 and Year = ? and deleted = 0", QueryResultTypes.DataTable, new DbParameterDescriptor("ID", year));
                if (dt.Rows.Count == 0)
                {
                    IDataSource source = Scheme.DataSourceManager.DataSources.CreateElement();
                    source.SupplierCode = "ФО";
                    source.DataCode = "0029";
                    source.DataName = "Проект бюджета";
                    source.Year = year;
                    source.ParametersType = ParamKindTypes.Year;
                    sourceId = source.Save();
                }
                return sourceId;
            }
        }
        /// <summary>
        /// Looks up a data source by the main data code, then by the second, and creates and saves
        /// one under the main code when neither finds a non-deleted row. Parameters bind by
        /// position, so the descriptor order must follow the placeholders.
        /// </summary>
        internal int GetDataSourceID(IDatabase db, string supplier, int dataCodeMain, int dataCodeSecond, int year)
        {
            object objSourceId = db.ExecQuery("select ID from DataSources where SupplierCode = ? and DataCode = ? and Year = ? and deleted = 0", QueryResultTypes.Scalar,
                new DbParameterDescriptor("SupplierCode", supplier),
                new DbParameterDescriptor("DataCode", dataCodeMain),
                new DbParameterDescriptor("Year", year));
            // Both null and DBNull count as no row found and lead to the next lookup.
            if (objSourceId == null || objSourceId == DBNull.Value)
            {
                objSourceId = db.ExecQuery("select ID from DataSources where SupplierCode = ? and DataCode = ? and Year = ? and deleted = 0", QueryResultTypes.Scalar,
                new DbParameterDescriptor("SupplierCode", supplier),
                new DbParameterDescriptor("DataCode", dataCodeSecond),
                new DbParameterDescriptor("Year", year));
            }
            if (objSourceId == null || objSourceId == DBNull.Value)
            {
                // The new source stores the main code as text, so 29 becomes "29". The ID returned
                // by Save is handed back to the caller.
                IDataSource source = Scheme.DataSourceManager.DataSources.CreateElement();
                source.SupplierCode = supplier;
                source.DataCode = dataCodeMain.ToString();
                source.DataName = "Проект бюджета";
                source.Year = year;
                source.ParametersType = ParamKindTypes.Year;
                return source.Save();
            }
            return Convert.ToInt32(objSourceId);
        }
        /// <summary>
        /// Распределить весь поток
        /// </summary>
        /// <param name="variantId"></param>
        /// <param name="variantType"></param>
        /// <param name="variantForSplit"></param>
        /// <param name="year"></param>
        public long SplitData(int variantId, int variantType, int variantForSplit, int year)
        {
            // A variantForSplit of -1 goes to the overload that takes it by reference, so whatever
            // value that call leaves in it is returned. Any other value is passed by value and
            // returned unchanged.
            if (variantForSplit == -1)
            {
                Scheme.DisintRules.SplitData(variantId, variantType, false, ref variantForSplit, year);
            }
            else
            {
                Scheme.DisintRules.SplitData(variantId, variantType, false, variantForSplit, year);
            }
            return variantForSplit;
        }
        /// <summary>
        /// Finds the planning region row for the forecast's source, matching the territory enum's
        /// integer value against RefTerr. Territories other than SB and MR get -1 and never query
        /// the database.
        /// </summary>
        public long GetRegionId(PriorForecastParams dataParams)
        { 
            using (IDatabase db = Scheme.SchemeDWH.DB)
            {
                switch (dataParams.TerrType)
                {
                    case TerrType.SB:
                    case TerrType.MR:
                        string sql = "select id from d_Regions_Plan where SourceId = ? and RefTerr = ?";
                        List<DbParameterDescriptor> lstPrms = new List<DbParameterDescriptor>();
                        lstPrms.Add(new DbParameterDescriptor("p0", dataParams.SourceId));
                        lstPrms.Add(new DbParameterDescriptor("p1", (int)dataParams.TerrType));
                        return Convert.ToInt64(db.ExecQuery(sql, QueryResultTypes.Scalar, lstPrms.ToArray()));
                    case TerrType.GO:
                        return -1;
                    default:
                        return -1;
                }
            }
        }
        #endregion

        #region Filler methods

        /// <summary>
        /// Получить данные для таблицы
        /// </summary>
        /// <param name="dataParams"></param>
        /// <param name="priorForecastData"></param>
        private void FillData(PriorForecastParams dataParams, ref DataTable priorForecastData)
        { 
            // One connection serves the classifier query and both fact queries.
            using (IDatabase db = Scheme.SchemeDWH.DB)
            {
                //данные по классификатору
                DataTable dtKDData = GetKDData(db, dataParams.SourceId);
                // The undivided set has rows only in the contingent-split form, so it feeds the
                // total column only there.
                DataTable dtNoSplit = GetNoSplitData(dataParams, db);
                DataTable dtSplit = GetSplitData(dataParams, db);

                FillData(dataParams, dtKDData, dtNoSplit, dtSplit, ref priorForecastData);
            }
        }

        /// <summary>
        /// Заполнить данными значения по датакоду
        /// </summary>
        /// <param name="dataParams"></param>
        /// <param name="kdData"></param>
        /// <param name="noSplitData"></param>
        /// <param name="splitData"></param>
        /// <param name="priorForecastData"></param>
        private void FillData(PriorForecastParams dataParams, DataTable kdData, DataTable noSplitData, DataTable splitData, ref DataTable priorForecastData)
        {
            // Undivided facts feed only the territory total column: KBS for SB, KBMR otherwise. A
            // GO layout has no KBMR column, so the Columns.Contains check skips its rows.
            foreach (DataRow row in noSplitData.Rows)
            {
                // RefYearDayUNV begins with the four-digit year, in the form AddNewRow writes:
                // 20250001 gives 2025.
                int year = Convert.ToInt32(row["RefYearDayUNV"].ToString().Substring(0, 4));
                string yearValue;
                if (dataParams.TerrType == TerrType.SB)
                {
                    yearValue = "KBS_" + year;
                }
                else
                {
                    yearValue = "KBMR_" + year;
                }
                //строим колонки
                if (priorForecastData.Columns.Contains(yearValue))
                {
                    // Years before the form year read the Estimate measure and later years read
                    // Forecast. With Year 2024, KBS_2023 takes Estimate and KBS_2024 takes
                    // Forecast. A null measure counts as 0.
                    string strYear = year < dataParams.Year ? "Estimate" : "Forecast";
                    decimal value = row.IsNull(strYear) ? 0 : Convert.ToDecimal(row[strYear]);
                    //построить данные
                    AddParentRow(kdData, value, yearValue, row["RefParentKd"], ref priorForecastData);
                    // GetDataRow returns the existing row for this code or a new one. Several
                    // facts for the same code and year are therefore summed into one cell rather
                    // than overwriting each other.
                    DataRow src = GetDataRow(row["RefKd"], ref priorForecastData);
                    src["RefKd"] = row["RefKd"];
                    src["RefParentKd"] = row["RefParentKd"];
                    src["Code"] = row["CodeStr"];
                    src["Name"] = row["Name"];
                    // False marks a leaf row that SaveData will write. AddParentRow sets it true
                    // if the same code later turns up as an ancestor, and whichever write comes
                    // last stands.
                    src["IsResult"] = false;
                    src[yearValue] = src.IsNull(yearValue) ? value : Convert.ToDecimal(src[yearValue]) + value;
                }
            }
            // Divided facts go to a level column chosen by RefBudLevel and, depending on the form,
            // also to the territory total column.
            foreach (DataRow row in splitData.Rows)
            {
                int year = Convert.ToInt32(row["RefYearDayUNV"].ToString().Substring(0, 4));
                int budLevel = Convert.ToInt32(row["RefBudLevel"]);
                string yearValue;
                if (dataParams.TerrType == TerrType.SB)
                {
                    yearValue = "KBS_" + year;
                }
                else if (dataParams.TerrType == TerrType.MR)
                {
                    yearValue = "KBMR_" + year;
                }
                else
                {
                    // GO is the only territory whose total column prefix differs from the one used
                    // in the undivided loop.
                    yearValue = "GO_" + year;
                }
                string splitValue;
                if (dataParams.TerrType == TerrType.SB)
                {
                    splitValue = "OB_" + year;
                }
                else
                {
                    splitValue = "MR_" + year;
                }
                string posvalue;
                if (dataParams.TerrType == TerrType.SB)
                {
                    posvalue = "KMB_" + year;
                }
                else
                {
                    posvalue = "POS_" + year;
                }
                // Levels 5 and 3 land in the first level column (MR_ or OB_), and every other
                // level lands in the second (POS_ or KMB_). For SB, level 14 in 2025 targets
                // KMB_2025, and level 3 targets OB_2025.
                splitValue = budLevel == 5 || budLevel == 3 ? splitValue : posvalue;
                string strYear = year < dataParams.Year ? "Estimate" : "Forecast";
                //строим колонки
                if (priorForecastData.Columns.Contains(splitValue) || priorForecastData.Columns.Contains(yearValue))
                {
                    // Parent rows receive this value in the level column. When that column is
                    // absent, AddParentRow still creates and flags the parent rows but adds no
                    // amount.
                    decimal value = row.IsNull(strYear) ? 0 : Convert.ToDecimal(row[strYear]);
                    //построить данные
                    AddParentRow(kdData, value, splitValue, row["RefParentKd"], ref priorForecastData);
                    DataRow src = GetDataRow(row["RefKd"], ref priorForecastData);
                    src["RefKd"] = row["RefKd"];
                    src["RefParentKd"] = row["RefParentKd"];
                    src["Code"] = row["CodeStr"];
                    src["Name"] = row["Name"];
                    src["IsResult"] = false;
                    // In the contingent-split form the value goes only to the level column, and
                    // the total column is filled by the undivided loop above.
                    if (dataParams.PriorForecastFormParams == PriorForecastFormParams.ContingentSplit && dataParams.TerrType != TerrType.GO)
                    {
                        src[splitValue] = src.IsNull(splitValue) ? value : Convert.ToDecimal(src[splitValue]) + value;
                    }
                    else if (dataParams.PriorForecastFormParams == PriorForecastFormParams.BudLevelsVariant && dataParams.TerrType != TerrType.GO)
                    {
                        // In this form the territory total column is the running sum of both split
                        // levels for the row. The parent totals get only this row's amount.
                        decimal kbsValue = src.IsNull(yearValue) ? 0 : Convert.ToDecimal(src[yearValue]);
                        AddParentRow(kdData, value, yearValue, row["RefParentKd"], ref priorForecastData);
                        src[yearValue] = kbsValue + value;
                        src[splitValue] = src.IsNull(splitValue) ? value : Convert.ToDecimal(src[splitValue]) + value;
                    }
                    //от бюджетных уровней до контингента добавляем до\ов в контингент
                    else if (dataParams.PriorForecastFormParams == 0 || dataParams.TerrType == TerrType.GO)
                    {
                        //построить данные
                        AddParentRow(kdData, value, yearValue, row["RefParentKd"], ref priorForecastData);
                        // A GO layout has only GO_ columns, so all divided GO facts sum into them.
                        // The query has already limited these facts to level 15.
                        src[yearValue] = src.IsNull(yearValue) ? value : Convert.ToDecimal(src[yearValue]) + value;
                    }
                }
            }
        }
        /// <summary>
        /// Рекурсивное добавление родительского ТОЛЬКО однолинейного потока
        /// </summary>
        /// <param name="kdData"></param>
        /// <param name="value"></param>
        /// <param name="valueColumn"></param>
        /// <param name="parentKdId"></param>
        /// <param name="priorForecastData"></param>
        private void AddParentRow(DataTable kdData, decimal value, string valueColumn, object parentKdId, ref DataTable priorForecastData)
        {
            // Recursion stops at a code with no parent, or when the parent ID is not found in
            // kdData.
            if (parentKdId == null || parentKdId == DBNull.Value)
            {
                return;
            }
            // The parent ID is formatted into a filter string. kdData holds the whole classifier
            // for the source, so any depth of ancestry can be walked.
            DataRow[] rowsKd = kdData.Select(String.Format("Id = {0}", parentKdId));
            if (rowsKd.Length > 0)
            {
                // The recursive call comes before this row is written, so the chain is walked to
                // the root first and each ancestor gets the same value. For a leaf under A whose
                // parent is B, the value is added to B and then to A.
                AddParentRow(kdData, value, valueColumn, rowsKd[0]["ParentId"], ref priorForecastData);
                DataRow kd = GetDataRow(rowsKd[0]["ID"], ref priorForecastData);
                kd["RefKd"] = rowsKd[0]["ID"];
                kd["RefParentKd"] = rowsKd[0]["ParentId"];
                kd["Code"] = rowsKd[0]["CodeStr"];
                kd["Name"] = rowsKd[0]["Name"];
                // The parent row is created and flagged even without the value column, which keeps
                // the tree complete in the grid.
                if (priorForecastData.Columns.Contains(valueColumn))
                {
                    kd[valueColumn] = kd.IsNull(valueColumn) ? value : Convert.ToDecimal(kd[valueColumn]) + value;
                }
                kd["IsResult"] = true;
            }
        }
        /// <summary>
        /// Получить строку по классификатору доходов
        /// </summary>
        /// <param name="refKd"></param>
        /// <param name="priorForecastData"></param>
        /// <returns></returns>
        private DataRow GetDataRow(object refKd, ref DataTable priorForecastData)
        {
            // A new row starts with every column null and is added at once. Callers fill the key
            // fields, and null value cells are treated as empty sums.
            DataRow[] foundRow = priorForecastData.Select(String.Format("RefKd = {0}", refKd));
            if (foundRow.Length == 0)
            {
                DataRow dataRow = priorForecastData.NewRow();
                priorForecastData.Rows.Add(dataRow);
                return dataRow;
            }
            // Only the first match is used. This method adds a row only when none exists, so each
            // RefKd has one row.
            return foundRow[0];
        }
        /// <summary>
        /// Получить данные по классификатору из базового источника данных
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sourceId"></param>
        /// <returns></returns>
        private DataTable GetKDData(IDatabase db, long sourceId)
        {
            // The Id and ParentId pairs from this query drive AddParentRow's walk up the
            // classifier tree.
            DataTable dt = (DataTable)db.ExecQuery("select Id, ParentId, CodeStr, Name from d_KD_PlanIncomes where SourceId = ?", QueryResultTypes.DataTable,
               new DbParameterDescriptor("p0", sourceId));
            return dt;
        }
        /// <summary>
        /// Данные нераспределенные по уровням бюджета
        /// </summary>
        /// <param name="dataParams"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        private DataTable GetNoSplitData(PriorForecastParams dataParams, IDatabase db)
        {
            // The positional placeholders take SourceId, then ContingentVariant, in that order.
            string sql = "select fact.Estimate, fact.Forecast, fact.RefKD, fact.RefYearDayUNV, cls.CodeStr, cls.Name, cls.ParentID as RefParentKd \r\n" +
                "                from f_D_FOPlanInc fact, d_KD_PlanIncomes cls\r\n" +
                "                where fact.SourceId = ? and fact.RefVariant = ? and fact.RefKD = cls.ID order by cls.CodeStr asc";
            // Outside the contingent-split form the query keeps its columns but matches nothing,
            // so FillData's undivided loop does no work.
            if (dataParams.PriorForecastFormParams != PriorForecastFormParams.ContingentSplit)
            { 
                //чтобы была таблица но без данных
                sql = "select fact.Estimate, fact.Forecast, fact.RefKD, fact.RefYearDayUNV, cls.CodeStr, cls.Name, cls.ParentID as RefParentKd \r\n" +
                "                from f_D_FOPlanInc fact, d_KD_PlanIncomes cls\r\n" +
                "                where fact.SourceId = ? and fact.RefVariant = ? and fact.RefKD = cls.ID and 1 = 2 order by cls.CodeStr asc";
            }
            DataTable dt = (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable,
                new DbParameterDescriptor("p0", dataParams.SourceId),
                new DbParameterDescriptor("p1", dataParams.ContingentVariant));
            // Stored amounts are divided by 1000 for display, and AddNewRow multiplies by 1000 on
            // save. A stored 1500000 shows as 1500 and is written back as 1500000.
            foreach (DataRow row in dt.Rows)
            {
                if (!row.IsNull("Estimate"))
                {
                    row["Estimate"] = Convert.ToDecimal(row["Estimate"]) / 1000;
                }
                if (!row.IsNull("Forecast"))
                {
                    row["Forecast"] = Convert.ToDecimal(row["Forecast"]) / 1000;
                }
            }
            return dt;
        }
        /// <summary>
        /// Данные распределенные по уровням бюджетов
        /// </summary>
        /// <param name="dataParams"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        private DataTable GetSplitData(PriorForecastParams dataParams, IDatabase db)
        {
            string sql = String.Empty;

            List<DbParameterDescriptor> lstPrms = new List<DbParameterDescriptor>();
            // SourceId is always the first placeholder in every query below.
            lstPrms.Add(new DbParameterDescriptor("p0", dataParams.SourceId));

            // Each form reads the levels that GetBudLevel assigns on save, so loaded cells go back
            // to the level they came from. The contingent form reads 2 for SB and 14 for MR. The
            // split forms read 3 and 14 for SB, and 5 and 6 for MR.
            switch (dataParams.PriorForecastFormParams)
            {
                case PriorForecastFormParams.Contingent:
                    sql = "select fact.Estimate, fact.Forecast, fact.RefKD, fact.RefBudLevel, fact.RefYearDayUNV, cls.CodeStr, cls.Name, cls.ParentID as RefParentKd\r\n" + 
                        "                        from f_D_FOPlanIncDivide fact, d_KD_PlanIncomes cls\r\n" +
                        "                        where fact.SourceId = ? and fact.RefBudLevel = ? and fact.RefVariant = ? and fact.RefKD = cls.ID order by cls.CodeStr asc";
                    if (dataParams.TerrType == TerrType.SB)
                    {
                        lstPrms.Add(new DbParameterDescriptor("p1", 2));
                    }
                    else if (dataParams.TerrType == TerrType.MR)
                    {
                        lstPrms.Add(new DbParameterDescriptor("p1", 14));
                    }
                    break;
                case PriorForecastFormParams.ContingentSplit:
                case PriorForecastFormParams.BudLevelsVariant:
                    sql = "select fact.Estimate, fact.Forecast, fact.RefKD, fact.RefBudLevel, fact.RefYearDayUNV, cls.CodeStr, cls.Name, cls.ParentID as RefParentKd\r\n" + 
                        "                        from f_D_FOPlanIncDivide fact, d_KD_PlanIncomes cls\r\n" +
                        "                        where fact.SourceId = ? and (fact.RefBudLevel = ? or fact.RefBudLevel = ?) and fact.RefVariant = ? and fact.RefKD = cls.ID order by cls.CodeStr asc";
                    if (dataParams.TerrType == TerrType.SB)
                    {
                        lstPrms.Add(new DbParameterDescriptor("p1", 3));
                        lstPrms.Add(new DbParameterDescriptor("p2", 14));

                    }
                    else if (dataParams.TerrType == TerrType.MR)
                    {
                        lstPrms.Add(new DbParameterDescriptor("p1", 5));
                        lstPrms.Add(new DbParameterDescriptor("p2", 6));
                    }
                    break;
                default:
                    break;
            }
            // GO replaces the query chosen above with a single-level query for level 15. The
            // switch adds no level parameter for GO, so the list now holds SourceId, then 15.
            if (dataParams.TerrType == TerrType.GO)
            {
                sql = "select fact.Estimate, fact.Forecast, fact.RefKD, fact.RefBudLevel, fact.RefYearDayUNV, cls.CodeStr, cls.Name, cls.ParentID as RefParentKd\r\n" + 
                    "                    from f_D_FOPlanIncDivide fact, d_KD_PlanIncomes cls\r\n" +
                    "                    where fact.SourceId = ? and fact.RefBudLevel = ? and fact.RefVariant = ? and fact.RefKD = cls.ID order by cls.CodeStr asc";
                lstPrms.Add(new DbParameterDescriptor("p1", 15));
            }


            // The variant is appended last, matching RefVariant as the final placeholder in every
            // query. Its name follows the list count, so with two level parameters it becomes p3.
            lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, dataParams.BudLevelVariant));

            DataTable dt = (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable,
              lstPrms.ToArray());
            foreach (DataRow row in dt.Rows)
            {
                if (!row.IsNull("Estimate"))
                {
                    row["Estimate"] = Convert.ToDecimal(row["Estimate"]) / 1000;
                }
                if (!row.IsNull("Forecast"))
                {
                    row["Forecast"] = Convert.ToDecimal(row["Forecast"]) / 1000;
                }
            }
            return dt;
        }
        #endregion

        #region Save methods

        /// <summary>
        /// Получить уровни бюджета по названию колонки
        /// </summary>
        /// <param name="dataParams"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int GetBudLevel(PriorForecastParams dataParams, string columnName)
        { 
            // The territory total column (KBS or KBMR) has a level only in the contingent form.
            // Otherwise it returns -1 and is saved to the table that is not split (in the
            // contingent-by-levels form only).
            switch (columnName)
            {
                case "KBS":
                    if (dataParams.TerrType == TerrType.SB && dataParams.PriorForecastFormParams == PriorForecastFormParams.Contingent)
                    { 
                        return 2;
                    }
                    break;
                // OB and KMB apply only to SB, and MR and POS only to MR. A prefix from the other
                // territory falls through to -1.
                case "OB":
                    if (dataParams.TerrType == TerrType.SB)
                    { 
                        return 3;
                    }
                    break;
                case "KMB":
                    if (dataParams.TerrType == TerrType.SB)
                    {
                        return 14;
                    }
                    break;
                case "KBMR":
                    if (dataParams.TerrType == TerrType.MR && dataParams.PriorForecastFormParams == PriorForecastFormParams.Contingent)
                    {
                        return 14;
                    }
                    break;
                case "MR":
                    if (dataParams.TerrType == TerrType.MR)
                    {
                        return 5;
                    }
                    break;
                case "POS":
                    if (dataParams.TerrType == TerrType.MR)
                    {
                        return 6;
                    }
                    break;
                case "GO":
                    // GO maps to level 15 for any territory or form, matching the level the GO
                    // read query uses.
                    return 15;
                default:
                    break;
            }
            return -1;
        }
        /// <summary>
        /// Удалить данные по строке
        /// </summary>
        /// <param name="dataParams"></param>
        /// <param name="year"></param>
        /// <param name="budLevel"></param>
        /// <param name="refKd"></param>
        /// <param name="db"></param>
        private void DeleteData(PriorForecastParams dataParams, int year, int budLevel, long refKd, IDatabase db)
        {
            // With Year 2024 and year 2025, the delete removes rows with RefYearDayUNV = 20250001
            // whose Forecast is not null. Rows holding only the other measure stay.
            string strYear = year < dataParams.Year ? "Estimate" : "Forecast";
            if (budLevel == -1)
            {
                // Only the measure column name and the year go into the SQL text; the other values
                // are bound by position.
                string sql = String.Format("delete from f_D_FOPlanInc where SourceId = ? and RefVariant = ? and RefKD = ? and {0} is not Null and RefYearDayUNV = {1}0001", strYear, year);
                db.ExecQuery(String.Format(sql, strYear, year), QueryResultTypes.NonQuery,
                    new DbParameterDescriptor("p0", dataParams.SourceId),
                    new DbParameterDescriptor("p1", dataParams.ContingentVariant),
                    new DbParameterDescriptor("p2", refKd));
            }
            if (budLevel != -1)
            {
                // Split rows are read and inserted under the budget level variant, in every form.
                long variant = dataParams.BudLevelVariant;
                // Filtering on the level leaves other levels of the same code and year untouched.
                string sql = String.Format("delete from f_D_FOPlanIncDivide where SourceId = ? and RefVariant = ? and RefBudLevel = ? and RefKD = ? and {0} is not Null and RefYearDayUNV = {1}0001", strYear, year);
                db.ExecQuery(String.Format(sql, strYear, year), QueryResultTypes.NonQuery,
                    new DbParameterDescriptor("p0", dataParams.SourceId),
                    new DbParameterDescriptor("p1", variant),
                    new DbParameterDescriptor("p2", budLevel),
                    new DbParameterDescriptor("p3", refKd));
            }
        }
        /// <summary>
        /// Добавить новую строку данных
        /// </summary>
        /// <param name="dataParams"></param>
        /// <param name="year"></param>
        /// <param name="budLevel"></param>
        /// <param name="refKd"></param>
        /// <param name="regionId"></param>
        /// <param name="value"></param>
        /// <param name="db"></param>
        private void AddNewRow(PriorForecastParams dataParams, int year, int budLevel, long refKd, long regionId, object value, IDatabase db)
        {
            // A null cell inserts nothing, so a value cleared in the grid stays deleted.
            if (value == null || value == DBNull.Value)
            {
                return;
            }
            // Reverses the divide by 1000 applied on load: 1500 in the grid is stored as 1500000.
            value = Convert.ToDecimal(value) * 1000;
            // The measure column is chosen exactly as on load and delete, so a year before the
            // form year writes Estimate.
            string strYear = year < dataParams.Year ? "Estimate" : "Forecast";
            List<DbParameterDescriptor> lstPrms = new List<DbParameterDescriptor>();
            // Parameter names come from the running count (p0, p1, ...). Their order must match
            // the placeholders: source, value, variant, code, region, then the level for the
            // divided table, then the year.
            lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, dataParams.SourceId));
            lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, value));
            string sql = String.Empty;
            if (budLevel == -1)
            {
                // TaskID and every reference not taken from the form are written as -1.
                sql = String.Format("insert into f_D_FOPlanInc (SourceID, TaskID, {0}, RefVariant, RefKD, RefRegions, RefKVSR, RefFODepartments, RefYearDayUNV, RefTaxObjects, RefOrganizations) \r\n" +
                "                    values (?, -1, ?, ?, ?, ?, -1, -1, ?, -1, -1)", strYear);
                lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, dataParams.ContingentVariant));
                lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, refKd));
                lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, regionId));
                // The year is stored as text with 0001 appended, so 2025 becomes 20250001.
                // DeleteData matches this form and FillData reads the year back from it.
                lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, year + "0001"));
            }
            else
            {
                long variant = dataParams.BudLevelVariant;
                // RefNormDeduct is written as the literal 6. RefKVSR, organizations, tax objects
                // and departments are written as -1.
                sql = String.Format("insert into f_D_FOPlanIncDivide (SourceID, TaskID, {0}, RefVariant, RefNormDeduct, RefKD, RefRegions, RefBudLevel, RefKVSR, RefYearDayUNV, RefOrganizations, RefTaxObjects, RefFODepartments) \r\n" +
                   "                    values (?, -1, ?, ?, 6, ?, ?, ?, -1, ?, -1, -1, -1)", strYear);
                lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, variant));
                lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, refKd));
                lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, regionId));
                lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, budLevel));
                lstPrms.Add(new DbParameterDescriptor("p" + lstPrms.Count, year + "0001"));
            }
            db.ExecQuery(sql, QueryResultTypes.NonQuery, lstPrms.ToArray());
        }
        #endregion

        #region Data structure methods

        /// <summary>
        /// Получить структуру таблицы
        /// </summary>
        /// <param name="dataParams"></param>
        /// <returns></returns>
        private DataTable GetDataStructure(PriorForecastParams dataParams)
        {
            // Key and label columns come first, and value columns named prefix_year follow.
            // SaveData picks out the value columns by their decimal type and underscore.
            DataTable dtData = new DataTable();
            dtData.Columns.Add("ID", typeof(int));
            dtData.Columns.Add("RefKd", typeof(long));
            dtData.Columns.Add("RefParentKd", typeof(long));
            dtData.Columns.Add("Code", typeof(string));
            dtData.Columns.Add("Name", typeof(string));
            dtData.Columns.Add("IsResult", typeof(bool));
            // Estimate adds the year before the form year, and Forecast adds that year and the
            // next two. With Year 2024 and both flags set, an SB split layout gets KBS, OB and KMB
            // columns for 2023 through 2026.
            if (dataParams.Estimate)
            {
                dtData = AddColumns(dataParams, dtData, dataParams.Year - 1);
            }
            if (dataParams.Forecast)
            {
                dtData = AddColumns(dataParams, dtData, dataParams.Year);
                dtData = AddColumns(dataParams, dtData, dataParams.Year + 1);
                dtData = AddColumns(dataParams, dtData, dataParams.Year + 2);

            }
            return dtData;
        }
        /// <summary>
        /// Добавить колонки
        /// </summary>
        /// <param name="dataParams"></param>
        /// <param name="dtData"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        private DataTable AddColumns(PriorForecastParams dataParams, DataTable dtData, int year)
        {
            // The contingent form gets only the total column. The other forms also add the two
            // level columns whose prefixes GetBudLevel maps to levels.
            switch (dataParams.TerrType)
            {
                case TerrType.SB:
                    dtData.Columns.Add("KBS_" + year, typeof(decimal));
                    if (dataParams.PriorForecastFormParams != PriorForecastFormParams.Contingent)
                    {
                        dtData.Columns.Add("OB_" + year, typeof(decimal));
                        dtData.Columns.Add("KMB_" + year, typeof(decimal));
                    }
                    break;
                case TerrType.MR:
                    dtData.Columns.Add("KBMR_" + year, typeof(decimal));
                    if (dataParams.PriorForecastFormParams != PriorForecastFormParams.Contingent)
                    {
                        dtData.Columns.Add("MR_" + year, typeof(decimal));
                        dtData.Columns.Add("POS_" + year, typeof(decimal));
                    }
                    break;
                // GO gets a single column whatever the form.
                case TerrType.GO:
                    dtData.Columns.Add("GO_" + year, typeof(decimal));
                    break;
                // Any other territory value adds no value columns, so no amounts are loaded into
                // the table.
                default:
                    break;
            }
            return dtData;
        }
        #endregion
    }
}
