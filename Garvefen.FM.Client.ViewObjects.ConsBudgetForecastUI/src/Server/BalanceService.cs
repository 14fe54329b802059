/*
 * Builds the consolidated budget balance as one DataTable, with one numeric column for each region
 * budget level and one row for each income group, transfer line, total and funding source. GetData
 * resolves the data source id and loads the regions first. It then builds an empty table and
 * records its data column names in DataColumns, which every fill and summing step loops over.
 * Incomes, the KCSR/KVR charge layers, total charges and funding sources are filled in a fixed
 * order. SetResults then computes the summary rows down the table, and SetRowResults computes the
 * region and district totals across each row.
 */
namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Server
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Garvefen.FM.Common;
    using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common;
    using Garvefen.FM.ServerLibrary;

    /// <summary>
    /// GetData can be called repeatedly on one instance, because each call clears DataColumns and
    /// reloads SourceId, Regions and RegionsData before building a new table; Regions stays
    /// readable after the call returns.
    /// </summary>
    public class BalanceService
    {
        private IScheme Scheme { get; set; }

        /// <summary>
        /// Holds the id found or created by GetSourceId. The region, income classification and KIF
        /// queries bind it as a parameter. It is typed object because it comes straight from a
        /// scalar query or from Save.
        /// </summary>
        private object SourceId { get; set; }

        public BalanceService(IScheme scheme)
        {
            this.Scheme = scheme;
            // DataColumns is created here so that GetData can clear it on its first call; Regions
            // and RegionsData stay null until GetData loads them.
            this.DataColumns = new List<string>();
        }

        /// <summary>
        /// Зарегистрированные показатели по делениям сети
        /// </summary>
        private List<string> DataColumns { get; set; }

        /// <summary>
        /// Наименование регионов
        /// </summary>
        public Dictionary<string, string> Regions { get; set; }

        /// <summary>
        /// Таблица с регионами
        /// </summary>
        private DataTable RegionsData { get; set; }

        /// <summary>
        /// Данные для построения сводного баланса бюджета
        /// </summary>
        public DataTable GetData(BalanceParams balanceParams, BalanceIncomeParams incomeParams)
        {
            // Every query helper receives this one IDatabase, and it is disposed when the using
            // block ends; the returned DataTable is detached and stays usable afterwards.
            using (IDatabase dbScheme = Scheme.SchemeDWH.DB)
            {
                // GetEmptyTable appends column names to DataColumns, so without this clear a
                // second call would list every region column twice.
                this.DataColumns.Clear();

                // Must run before the region and classification queries, because they bind
                // SourceId; the data source is looked up by VariantYear, while the fact queries
                // filter by Year.
                GetSourceId(dbScheme, balanceParams.VariantYear);

                // GetRegionNames runs its own region query, so the regions are read twice;
                // RegionsData, loaded next, is the copy that GetEmptyTable uses to lay out the
                // columns.
                this.Regions = this.GetRegionNames(dbScheme);
                this.RegionsData = this.GetRegions(dbScheme);
                
                // The empty table already holds every region column, and the fill methods rely on
                // DataColumns matching these columns exactly.
                DataTable dtNewData = GetEmptyTable();

                /* заполнение доходов*/
                GetIncomeRow(dtNewData, string.Empty, "ИТОГО ДОХОДОВ", FixedRowIndex.Incomes, FactTableKind.Incomes);

                //основные
                DataTable dtIncomes4g1 = GetIncomesData(dbScheme, balanceParams, "1");
                // The filter "1" matches income codes whose fourth character is 1; the group row
                // is found or created by name, and the matching forecasts are added into its
                // region columns.
                FillIncomesData(dtIncomes4g1, string.Empty, "Налоговые и неналоговые", FixedRowIndex.TaxNoTax, ref dtNewData);
                
                //сналогово-налоговые
                if (incomeParams.TaxNotaxCodes.Count > 0)
                {
                    // Each listed code gets a row of its own, marked IncomeCode and named through
                    // TaxNotaxNames; a code with no entry there throws KeyNotFoundException. Codes
                    // that share a name add into one row, and that row keeps the first code in its
                    // Code column.
                    foreach (string codeStr in incomeParams.TaxNotaxCodes)
                    {
                        dtIncomes4g1 = GetIncomesData4Code(dbScheme, balanceParams, codeStr);
                        FillIncomesData(dtIncomes4g1, codeStr, incomeParams.TaxNotaxNames[codeStr], FixedRowIndex.IncomeCode, ref dtNewData);
                    }
                }

                //безвозмездные поступления
                DataTable dtIncomes4g2 = GetIncomesData(dbScheme, balanceParams, "2");
                // For group "2" the query is also narrowed to RefBudLevel 3, so only level-3
                // forecasts reach this row and its code rows.
                FillIncomesData(dtIncomes4g2, string.Empty, "Безвозмездные поступления (в части фед.ср.)", FixedRowIndex.FreeSupply, ref dtNewData);
                
                if (incomeParams.FreeSupplyCodes.Count > 0)
                {
                    foreach (string codeStr in incomeParams.FreeSupplyCodes)
                    {
                        dtIncomes4g2 = GetIncomesData4Code(dbScheme, balanceParams, codeStr);
                        FillIncomesData(dtIncomes4g2, codeStr, incomeParams.FreeSupplyNames[codeStr], FixedRowIndex.IncomeCode, ref dtNewData);
                    }
                }

                //доходы от предпринмательской и иной приносящей доход деятельности
                DataTable dtIncomes4g3 = GetIncomesData(dbScheme, balanceParams, "3");
                // Group "3" uses the same pattern matching as group "1", with no extra budget
                // level restriction.
                FillIncomesData(dtIncomes4g3, string.Empty, "Приносящая доход деятельность", FixedRowIndex.IncomeWork, ref dtNewData);
                
                if (incomeParams.IncomeWorkCodes.Count > 0)
                {
                    foreach (string codeStr in incomeParams.IncomeWorkCodes)
                    {
                        dtIncomes4g3 = GetIncomesData4Code(dbScheme, balanceParams, codeStr);
                        FillIncomesData(dtIncomes4g3, codeStr, incomeParams.IncomeWorkNames[codeStr], FixedRowIndex.IncomeCode, ref dtNewData);
                    }
                }

                /* заполнение расходов*/
                // дотации по выравниванию бюджетной обеспеченности за счет средств областного фонда поддержки муниципальных образований
                DataTable dtCharge = GetKCSRLayer(dbScheme, balanceParams, 5160110, 8);
                // FillChargeData creates the transfers, dotation and settlements fund rows before
                // filling this first KCSR/KVR layer, and SetResults later sums these rows. For
                // this reason it has to run once, ahead of every FillKCSRLayer call.
                FillChargeData(dtCharge, ref dtNewData);

                // дотации по выравниванию бюджетной обеспеченности за счет средств регионального фонда финансовой поддержки  поселений
                dtCharge = GetKCSRLayer(dbScheme, balanceParams, 5160120, 8);
                // The first FillKCSRLayer call for RegionRegionalFund creates that result row; the
                // next call finds it by Index and adds into it.
                FillKCSRLayer(dtCharge, ref dtNewData, FixedRowIndex.RegionRegionalFund);

                // дотации на поощрение
                dtCharge = GetKCSRLayer(dbScheme, balanceParams, -1, 7);
                // A kcsr code of -1 leaves the KCSR unfiltered, so this layer takes every KCSR
                // with KVR 7.
                FillKCSRLayer(dtCharge, ref dtNewData, FixedRowIndex.RegionRegionalFund);

                // Субсидии
                dtCharge = GetKCSRLayer(dbScheme, balanceParams, -1, 10);
                // Both subsidy layers add into one BudgetSubsidy row. A KCSR/KVR pair returned by
                // more than one layer adds into one shared detail row, and each layer also adds
                // the amount to its own result row.
                FillKCSRLayer(dtCharge, ref dtNewData, FixedRowIndex.BudgetSubsidy);                

                dtCharge = GetKCSRLayer(dbScheme, balanceParams, 4400202, 17);
                FillKCSRLayer(dtCharge, ref dtNewData, FixedRowIndex.BudgetSubsidy);

                // Субвенции
                dtCharge = GetKCSRLayer(dbScheme, balanceParams, -1, 9);
                FillKCSRLayer(dtCharge, ref dtNewData, FixedRowIndex.BudgetSubvention);              

                // Прочие межбюджетные трансферты
                dtCharge = GetKCSRLayer(dbScheme, balanceParams, -1, 17);
                FillKCSRLayer(dtCharge, ref dtNewData, FixedRowIndex.OtherBudgetTransferts);

                // The total charge query has no KCSR or KVR filter, so the ВСЕГО РАСХОДОВ row sums
                // every charge row of the variant and year.
                DataTable dtTotalCharge = GetChargeResult(dbScheme, balanceParams);
                // This also creates the ВСЕГО ДОХОДОВ, Дефицит and Разрыв rows with zeros;
                // SetResults fills them in afterwards.
                FillTotalChargeData(dtTotalCharge, ref dtNewData);

                /* заполнение ИФ */
                DataTable dtIF = GetIfData(dbScheme, balanceParams);
                DataTable dtKif = GetKifData(dbScheme);
                // dtKif supplies the parent chain for each funding source row, so each forecast is
                // carried up to every ancestor code row.
                FillIFData(dtIF, dtKif, ref dtNewData);

                // SetResults takes the first row for each fixed Index and throws if one is
                // missing, so it needs every fixed row created by the steps above.
                SetResults(ref dtNewData);

                // SetRowResults adds into the total columns, so it must run exactly once on a
                // table; a second pass would double every total.
                SetRowResults(ref dtNewData);

                return dtNewData;
            }
        }

        #region Получение данных

        /// <summary>
        /// Получение данных по доходам
        /// </summary>
        private DataTable GetIncomesData(IDatabase db, BalanceParams balanceParams, string codeFilter)
        {
            // The SQL uses positional ? markers, so the parameters must be added in the same order
            // as the markers; the descriptor names do not decide the binding.
            List<DbParameterDescriptor> parameters = new List<DbParameterDescriptor>();

            string sql = @"select Forecast, RefRegions, RefBudLevel from f_D_FOPlanIncDivide where RefVariant = ? and RefYearDayUNV like ? and 
                    RefKD in (select id from d_KD_PlanIncomes where SourceId = ? and CodeStr like ?)";

            parameters.Add(new DbParameterDescriptor("p0", balanceParams.IncomesVariant));
            // With Year 2010 the pattern is "2010____": the LIKE matches any value made of 2010
            // followed by exactly four more characters.
            parameters.Add(new DbParameterDescriptor("p1", string.Format("{0}____", balanceParams.Year)));
            parameters.Add(new DbParameterDescriptor("p2", SourceId));
            // With codeFilter "2" the pattern is "___2%", which matches codes whose fourth
            // character is 2, whatever follows.
            parameters.Add(new DbParameterDescriptor("p3", string.Format("___{0}%", codeFilter)));

            // Only group "2" changes the query. The clause is appended straight after the closing
            // parenthesis of the subquery, which is still valid SQL.
            switch (codeFilter)
            {
                case "2":
                    sql += "and RefBudLevel = 3";
                    break;
            }
            
            return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, parameters.ToArray());
        }

        /// <summary>
        /// Получение данных по кодам доходов
        /// </summary>
        private DataTable GetIncomesData4Code(IDatabase db, BalanceParams balanceParams, string codeStr)
        {
            List<DbParameterDescriptor> parameters = new List<DbParameterDescriptor>();

            string sql = @"select Forecast, RefRegions, RefBudLevel from f_D_FOPlanIncDivide where RefVariant = ? and RefYearDayUNV like ? and 
                    RefKD in (select id from d_KD_PlanIncomes where SourceId = ? and CodeStr = ?)";

            parameters.Add(new DbParameterDescriptor("p0", balanceParams.IncomesVariant));
            parameters.Add(new DbParameterDescriptor("p1", string.Format("{0}____", balanceParams.Year)));
            parameters.Add(new DbParameterDescriptor("p2", SourceId));
            parameters.Add(new DbParameterDescriptor("p3", codeStr));

            // The fourth character of the code selects its group, the same position the "___{0}%"
            // pattern tests in GetIncomesData. codeStr needs at least four characters, or
            // Substring throws ArgumentOutOfRangeException.
            string groupId = codeStr.Substring(3, 1);

            switch (groupId)
            {
                case "2":
                    sql += "and RefBudLevel = 3";
                    break;
            }

            return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, parameters.ToArray());
        }

        /// <summary>
        /// Получение данных по итоговой таблице  СВОДНОГО БАЛАНСА БЮДЖЕТА   «ДОХОДЫ и РАСХОДЫ» (Сумма доходов и суммы расходов по бюджетам всех уровней) 
        /// </summary>
        private DataTable GetChargeResult(IDatabase db, BalanceParams balanceParams)
        {
            // Returns every charge row of the variant and year across all regions and levels;
            // FillTotalChargeData decides which of them go into each column.
            string sql = @"select Summa, RefRegions, RefBdgtLvls from f_R_FO26R where RefVariant = ? and RefYearDayUNV like ?";

            IDbDataParameter[] parameters = new IDbDataParameter[2];
            parameters[0] = new DbParameterDescriptor("p0", balanceParams.ChargeVariant);
            parameters[1] = new DbParameterDescriptor("p1", string.Format("{0}____", balanceParams.Year));

            return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, parameters);
        }

        /// <summary>
        /// Получение данных по расходам
        /// </summary>
        private DataTable GetKCSRLayer(IDatabase db, BalanceParams balanceParams, int kcsrCode, int kvrCode)
        {
            // -1 stands for "no filter" on that code. All three branches keep only RefBdgtLvls 3
            // and join in the KCSR code, its name and the KVR code. When both codes are negative,
            // the method returns null.
            if (kcsrCode >= 0 && kvrCode >= 0)
            {
                string sql = @"select charge.Summa, charge.RefRegions, charge.RefBdgtLvls, kcsr.Code as KCSR, kcsr.Name, kvr.Code as kvr from f_R_FO26R charge, d_KCSR_PlanOutcomes kcsr, d_KVR_PlanOutcomes kvr where 
                charge.RefVariant = ? and charge.RefYearDayUNV like ? and
                charge.KCSR in (select id from d_KCSR_PlanOutcomes where Code = ?) and 
                charge.KVR in (select id from d_KVR_PlanOutcomes where Code = ?) and charge.RefBdgtLvls = 3 and
                charge.KCSR = kcsr.id and charge.KVR = kvr.id";

                IDbDataParameter[] parameters = new IDbDataParameter[4];
                parameters[0] = new DbParameterDescriptor("p0", balanceParams.ChargeVariant);
                parameters[1] = new DbParameterDescriptor("p1", string.Format("{0}____", balanceParams.Year));
                parameters[2] = new DbParameterDescriptor("p2", kcsrCode);
                parameters[3] = new DbParameterDescriptor("p3", kvrCode);

                return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, parameters);
            }
            else if (kcsrCode >= 0) // kvr == -1
            {
                string sql = @"select charge.Summa, charge.RefRegions, charge.RefBdgtLvls, kcsr.Code as KCSR, kcsr.Name, kvr.Code as kvr from f_R_FO26R charge, d_KCSR_PlanOutcomes kcsr, d_KVR_PlanOutcomes kvr where 
                charge.RefVariant = ? and charge.RefYearDayUNV like ? and
                charge.KCSR in (select id from d_KCSR_PlanOutcomes where Code = ?)
                and charge.RefBdgtLvls = 3 and charge.KCSR = kcsr.id and charge.KVR = kvr.id";

                IDbDataParameter[] parameters = new IDbDataParameter[3];
                parameters[0] = new DbParameterDescriptor("p0", balanceParams.ChargeVariant);
                parameters[1] = new DbParameterDescriptor("p1", string.Format("{0}____", balanceParams.Year));
                parameters[2] = new DbParameterDescriptor("p2", kcsrCode);

                return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, parameters);
            }
            else if (kvrCode >= 0) // kcsr == -1
            {
                string sql = @"select charge.Summa, charge.RefRegions, charge.RefBdgtLvls, kcsr.Code as KCSR, kcsr.Name, kvr.Code as kvr from f_R_FO26R charge, d_KCSR_PlanOutcomes kcsr, d_KVR_PlanOutcomes kvr where 
                charge.RefVariant = ? and charge.RefYearDayUNV like ? and
                charge.KVR in (select id from d_KVR_PlanOutcomes where Code = ?)
                and charge.RefBdgtLvls = 3 and charge.KCSR = kcsr.id and charge.KVR = kvr.id";

                IDbDataParameter[] parameters = new IDbDataParameter[3];
                parameters[0] = new DbParameterDescriptor("p0", balanceParams.ChargeVariant);
                parameters[1] = new DbParameterDescriptor("p1", string.Format("{0}____", balanceParams.Year));
                parameters[2] = new DbParameterDescriptor("p2", kvrCode);

                return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, parameters);
            }
            // Reached only when both codes are negative; FillKCSRLayer would then throw on the
            // null table.
            return null;
        }

        /// <summary>
        /// Получение данных об источниках финансирования
        /// </summary>
        private DataTable GetIfData(IDatabase db, BalanceParams balanceParams)
        {
            // Joins each plan forecast to its KIF classification row. This brings in ParentID and
            // RefKif, which FillIFData and FillParentIFData use to carry the value up the
            // hierarchy.
            string sql = @"select ifplan.Forecast, ifplan.RefBudgetLevels, ifplan.RefRegions, kif.ID, kif.ParentID, kif.CodeStr as Code, kif.Name, kif.RefKif 
                from f_S_Plan ifplan, d_KIF_Plan kif where ifplan.RefSVariant = ? and ifplan.RefYearDayUNV like ?
                and ifplan.RefKIF = kif.ID order by kif.CodeStr";

            IDbDataParameter[] parameters = new IDbDataParameter[2];
            parameters[0] = new DbParameterDescriptor("p0", balanceParams.IFVariant);
            parameters[1] = new DbParameterDescriptor("p1", string.Format("{0}____", balanceParams.Year));

            return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, parameters);
        }

        /// <summary>
        /// Получение данных о классификации ИФ
        /// </summary>
        private DataTable GetKifData(IDatabase db)
        {
            // Only the classification of the current SourceId is loaded. A parent id taken from
            // the fact rows therefore has to exist in this table, or FillParentIFData fails on an
            // empty Select.
            string sql = "select ID, ParentID, CodeStr, Name, RefKif from d_KIF_Plan where SourceID = ? order by CodeStr";

            return (DataTable)db.ExecQuery(sql, QueryResultTypes.DataTable, new DbParameterDescriptor("p0", SourceId));
        }

        /// <summary>
        /// Looks up the non-deleted data source for the fixed supplier and data codes and the given
        /// year. If there is none, it creates one, so a later run finds the saved source.
        /// </summary>
        private void GetSourceId(IDatabase db, int year)
        {
            object tmpSourceId = db.ExecQuery(@"select ID from DataSources where SupplierCode = ? and DataCode = ? and Year = ? and deleted = 0", QueryResultTypes.Scalar, 
                new DbParameterDescriptor("SupplierCode", "ФО"), new DbParameterDescriptor("DataCode", "0029"), new DbParameterDescriptor("Year", year));

            // A scalar query gives null or DBNull when no row matches; either case leads to a new
            // data source.
            if (tmpSourceId == null || tmpSourceId == DBNull.Value)
            {
                IDataSource dataSource = Scheme.DataSourceManager.DataSources.CreateElement();
                dataSource.SupplierCode = "ФО";
                dataSource.DataCode = "0029";
                dataSource.DataName = "Проект бюджета";
                dataSource.Year = year;
                dataSource.ParametersType = ParamKindTypes.User;
                // The id returned by Save is used as the source id for the rest of this call.
                tmpSourceId = dataSource.Save();
            }
            SourceId = tmpSourceId;
        }

        /// <summary>
        /// Получение наименований регионов
        /// </summary>
        private Dictionary<string, string> GetRegionNames(IDatabase db)
        {
            // Keys are region ids as strings. ResultMR, ResultGO and Result are added as keys for
            // the total labels, and the subject region is inserted between the GO total and the
            // grand total.
            DataTable dtRegions = GetRegions(db);

            Dictionary<string, string> regionNames = new Dictionary<string, string>();

            // Only RefTerr 7 and 4 regions become named entries here; Dictionary.Add throws if the
            // query returns one id twice.
            DataRow[] muRows = dtRegions.Select("RefTerr = 7 or RefTerr = 4");
            foreach (DataRow row in muRows)
            {
                regionNames.Add(row[0].ToString(), row[1].ToString());
            }

            //Написание результирующих выражений "Итого по МР" и "Итого по ГО"
            regionNames.Add("ResultMR", "Итого по МР");
            regionNames.Add("ResultGO", "Итого по ГО");

            // Only the first RefTerr 3 row is used, matching the single subject column that
            // GetEmptyTable adds.
            DataRow[] regionRows = dtRegions.Select("RefTerr = 3");
            if (regionRows.Length > 0)
            {
                regionNames.Add(regionRows[0][0].ToString(), regionRows[0][1].ToString());
            }

            regionNames.Add("Result", "ВСЕГО");

            return regionNames;
        }

        /// <summary>
        /// Reads the regions of the current SourceId with RefTerr 3, 4 or 7, ordered by Code. That
        /// order decides the order of the region columns in the balance table.
        /// </summary>
        private DataTable GetRegions(IDatabase db)
        {
            // The region table is located by entity name, and its FullDBName is formatted into the
            // SQL; FindEntityByName must return an entity, or FullDBName throws.
            IEntity regions = Scheme.RootPackage.FindEntityByName("1f34cc90-16fd-4fcf-b994-0c8a680d7e23");
            DataTable dt = (DataTable)db.ExecQuery(string.Format(
                                                       @"select reg.id, reg.name, reg.RefTerr from {0} reg where reg.SourceID = ? and (reg.RefTerr = 3 or reg.RefTerr = 4 or reg.RefTerr = 7) order by reg.Code",
                                                       regions.FullDBName), 
                                                   QueryResultTypes.DataTable,
                                                   new DbParameterDescriptor("p0", SourceId));
            return dt;
        }

        #endregion

        #region Заполнение таблиц

        /// <summary>
        /// Получение пустой таблицы
        /// </summary>
        private DataTable GetEmptyTable()
        {
            // The fixed leading columns hold the row's identity: Code and Name for display,
            // KCSR/KVR for charge rows, Index for fixed rows, and FactTableIndex for the row kind.
            // Only the columns added afterwards carry amounts.
            DataTable dtBalance = new DataTable();
            DataColumn tmpColumn = dtBalance.Columns.Add("Id", typeof(decimal));
            tmpColumn.Caption = string.Empty;

            tmpColumn = dtBalance.Columns.Add("ParentId", typeof(decimal));
            tmpColumn.Caption = string.Empty;

            tmpColumn = dtBalance.Columns.Add("SortColumn", typeof(string));
            tmpColumn.Caption = string.Empty;

            tmpColumn = dtBalance.Columns.Add("Code", typeof(string));
            tmpColumn.Caption = "Код";

            tmpColumn = dtBalance.Columns.Add("Name", typeof(string));
            tmpColumn.Caption = "Наименование";

            tmpColumn = dtBalance.Columns.Add("KCSR", typeof(int));
            tmpColumn.Caption = string.Empty;

            tmpColumn = dtBalance.Columns.Add("KVR", typeof(int));
            tmpColumn.Caption = string.Empty;

            tmpColumn = dtBalance.Columns.Add("Index", typeof(decimal));
            tmpColumn.Caption = string.Empty;

            tmpColumn = dtBalance.Columns.Add("FactTableIndex", typeof(string));
            tmpColumn.Caption = string.Empty;

            int terrType;

            // Data column names take the form "{regionId}_{level}", and every fill loop splits
            // them on the underscore to get the region and the level back. For a RefTerr 4 region
            // with id 12 this adds 12_4, 12_5 and 12_6; a RefTerr 7 region with id 30 adds 30_15.
            foreach (DataRow row in RegionsData.Rows)
            {
                // Rows with a null or non-integer RefTerr add no columns; RefTerr 3 is skipped
                // here because its single column is added after the district totals.
                if (!row.IsNull("RefTerr")
                    &&
                    int.TryParse(row["RefTerr"].ToString(), out terrType))
                {
                    switch (terrType)
                    {
                        case 4:
                            tmpColumn = dtBalance.Columns.Add(string.Format("{0}_4", row["id"]), typeof(decimal));
                            tmpColumn.Caption = "КБМР";
                            DataColumns.Add(tmpColumn.ColumnName);

                            tmpColumn = dtBalance.Columns.Add(string.Format("{0}_5", row["id"]), typeof(decimal));
                            tmpColumn.Caption = "МР";
                            DataColumns.Add(tmpColumn.ColumnName);

                            tmpColumn = dtBalance.Columns.Add(string.Format("{0}_6", row["id"]), typeof(decimal));
                            tmpColumn.Caption = "Всего по поселениям";
                            DataColumns.Add(tmpColumn.ColumnName);
                            break;
                        case 7:
                            tmpColumn = dtBalance.Columns.Add(string.Format("{0}_15", row["id"]), typeof(decimal));
                            tmpColumn.Caption = "Бюджет ГО";
                            DataColumns.Add(tmpColumn.ColumnName);
                            break;
                    }
                }
            }

            // These total columns are in DataColumns, but their names do not start with a number,
            // so the per-region fill loops skip them. Only SetZeroData, GetRowSum, GetRowDif and
            // SetRowResults write them.
            tmpColumn = dtBalance.Columns.Add("ResultMR_Cons", typeof(decimal));
            tmpColumn.Caption = "Консолидированный бюджет муниципального района";
            DataColumns.Add(tmpColumn.ColumnName);

            tmpColumn = dtBalance.Columns.Add("ResultMR_Reg", typeof(decimal));
            tmpColumn.Caption = "Муниципальный район";
            DataColumns.Add(tmpColumn.ColumnName);

            tmpColumn = dtBalance.Columns.Add("ResultMR_Settl", typeof(decimal));
            tmpColumn.Caption = "Всего по поселениям";
            DataColumns.Add(tmpColumn.ColumnName);

            tmpColumn = dtBalance.Columns.Add("ResultGO_GO", typeof(decimal));
            tmpColumn.Caption = "Бюджет ГО";
            DataColumns.Add(tmpColumn.ColumnName);

            // The subject budget column is named "{id}_3". For example, with subject id 1 its name
            // is 1_3.
            DataRow[] regionRows = RegionsData.Select("RefTerr = 3");
            if (regionRows.Length > 0)
            {
                tmpColumn = dtBalance.Columns.Add(string.Format("{0}_{1}", regionRows[0]["ID"], 3), typeof(decimal));
                tmpColumn.Caption = "Бюджет субъекта";
                DataColumns.Add(tmpColumn.ColumnName);
            }

            // Result_Result is the last data column and receives the grand total from
            // SetRowResults.
            tmpColumn = dtBalance.Columns.Add("Result_Result", typeof(decimal));
            tmpColumn.Caption = "Итого";
            DataColumns.Add(tmpColumn.ColumnName);

            return dtBalance;
        }

        /// <summary>
        /// Заполнение доходной части
        /// </summary>
        private void FillIncomesData(DataTable dtIncomes, string codeStr, string rowName, FixedRowIndex rowIndex, ref DataTable dtData)
        {
            // The row is found by name, or created with zeros. Each region column then adds the
            // Forecast of the matching income rows, with a null Forecast counted as 0.
            DataRow incomesRow = GetIncomeRow(dtData, codeStr, rowName, rowIndex, FactTableKind.Incomes);

            foreach (string columnName in DataColumns)
            {
                long regionId;
                // GetIncomeRow zeroes every column of a row it creates, so a row shared by two
                // codes of one name keeps the first code's amounts.
                string[] idParams = columnName.Split(new[] { '_' });

                // Names without a numeric prefix are the total columns, and they are left at zero
                // here.
                if (long.TryParse(idParams[0], out regionId))
                {
                    int budLevel = Convert.ToInt32(idParams[1]);

                    // A level-6 column sums its region's rows at levels 6, 16 and 17. For example,
                    // region 12 with forecasts 10 at level 6 and 5 at level 16 gives 12_6 = 15.
                    if (budLevel == 6)
                    {
                        foreach (DataRow dr in
                            from DataRow r in dtIncomes.Rows
                            where
                                Convert.ToInt64(r["RefRegions"]) == regionId
                                && (Convert.ToInt32(r["RefBudLevel"]) == budLevel ||
                                    Convert.ToInt32(r["RefBudLevel"]) == 16 ||
                                    Convert.ToInt32(r["RefBudLevel"]) == 17)
                            select r)
                        {
                            decimal incomesValue = incomesRow.IsNull(columnName) ? 0 : Convert.ToDecimal(incomesRow[columnName]);
                            incomesValue += dr.IsNull("Forecast") ? 0 : Convert.ToDecimal(dr["Forecast"]);

                            incomesRow[columnName] = incomesValue;
                        }
                    }
                    else if (budLevel == 3)
                    {
                        // The subject column takes every level-3 row, whatever its RefRegions,
                        // because only one such column exists.
                        foreach (DataRow dr in
                            from DataRow r in dtIncomes.Rows
                            where
                                Convert.ToInt32(r["RefBudLevel"]) == budLevel
                            select r)
                        {
                            decimal incomesValue = incomesRow.IsNull(columnName) ? 0 : Convert.ToDecimal(incomesRow[columnName]);
                            incomesValue += dr.IsNull("Forecast") ? 0 : Convert.ToDecimal(dr["Forecast"]);

                            incomesRow[columnName] = incomesValue;
                        }
                    }
                    else
                    {
                        // Levels 4, 5 and 15 need both the region and the level to match exactly.
                        foreach (DataRow dr in
                            from DataRow r in dtIncomes.Rows
                            where
                                Convert.ToInt64(r["RefRegions"]) == regionId
                                && Convert.ToInt32(r["RefBudLevel"]) == budLevel
                            select r)
                        {
                            decimal incomesValue = incomesRow.IsNull(columnName) ? 0 : Convert.ToDecimal(incomesRow[columnName]);
                            incomesValue += dr.IsNull("Forecast") ? 0 : Convert.ToDecimal(dr["Forecast"]);

                            incomesRow[columnName] = incomesValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Заполнение расходов
        /// </summary>
        private void FillChargeData(DataTable dtCharge, ref DataTable dtData)
        {
            // Creates the three fixed charge rows with zeros, so that SetResults can find them
            // even if no charge row matches.
            DataRow newRow = dtData.NewRow();
            newRow["Name"] = "Межбюджетные трансферты";
            newRow["Index"] = FixedRowIndex.IntergovernmentalTransfers;
            SetZeroData(newRow);
            dtData.Rows.Add(newRow);

            DataRow budgetDotationRow = dtData.NewRow();
            budgetDotationRow["Name"] = "Дотации бюджетам субъектов РФ и муниципальных образований";
            budgetDotationRow["Index"] = FixedRowIndex.BudgetDotation;
            SetZeroData(budgetDotationRow);
            dtData.Rows.Add(budgetDotationRow);

            DataRow settlementsRegionalFundRow = dtData.NewRow();
            settlementsRegionalFundRow["Name"] = "Областной фонд финансовой поддержки  поселений";
            settlementsRegionalFundRow["Index"] = FixedRowIndex.SettlementsRegionalFund;
            SetZeroData(settlementsRegionalFundRow);
            dtData.Rows.Add(settlementsRegionalFundRow);

            foreach (string columnName in DataColumns)
            {
                long regionId;

                string[] idParams = columnName.Split(new[] { '_' });

                if (long.TryParse(idParams[0], out regionId))
                {
                    int budLevel = Convert.ToInt32(idParams[1]);

                    // Columns of level 5 and 15 are mapped to level 3, because GetKCSRLayer
                    // returns only RefBdgtLvls 3. Level 4 and level 6 columns therefore never
                    // match and stay zero.
                    if (budLevel == 5 || budLevel == 15)
                    {
                        budLevel = 3;
                    }

                    decimal chargeValue;

                    foreach (DataRow dr in
                        from DataRow r in dtCharge.Rows
                        where
                            Convert.ToInt64(r["RefRegions"]) == regionId
                            && Convert.ToInt32(r["RefBdgtLvls"]) == budLevel
                        select r)
                    {
                        int kcsr = Convert.ToInt32(dr["KCSR"]);
                        int kvr = Convert.ToInt32(dr["KVR"]);

                        // Detail rows are keyed by their KCSR/KVR pair, so several charge rows
                        // with the same pair add into one row.
                        DataRow kcsrRow = GetKCSRRow(dtData, kcsr, kvr, dr["Name"].ToString());

                        chargeValue = kcsrRow.IsNull(columnName) ? 0 : Convert.ToDecimal(kcsrRow[columnName]);
                        chargeValue += dr.IsNull("Summa") ? 0 : Convert.ToDecimal(dr["Summa"]);
                        // The settlements fund row is given this running value of the detail row
                        // by assignment. It therefore holds the total of whichever KCSR/KVR row
                        // matched last for that column.
                        kcsrRow[columnName] = chargeValue;
                        // итоги
                        settlementsRegionalFundRow[columnName] = chargeValue;
                    }
                }
            }
        }

        /// <summary>
        /// Заполнение слоя по КСКР
        /// </summary>
        private void FillKCSRLayer(DataTable dtKCSR, ref DataTable dtData, FixedRowIndex fixedRowIndex)
        {
            // The result row for the fixed index is found or created once per call, and every
            // matched charge adds into it as well as into its detail row.
            DataRow resultRow = GetResultRow(ref dtData, fixedRowIndex);

            foreach (string columnName in DataColumns)
            {
                long regionId;

                string[] idParams = columnName.Split(new[] { '_' });

                if (long.TryParse(idParams[0], out regionId))
                {
                    int budLevel = Convert.ToInt32(idParams[1]);

                    // The level mapping is the same as in FillChargeData: 5 and 15 read level-3
                    // charge rows of the same region.
                    if (budLevel == 5 || budLevel == 15)
                    {
                        budLevel = 3;
                    }

                    foreach (DataRow dr in
                        from DataRow r in dtKCSR.Rows
                        where
                            Convert.ToInt64(r["RefRegions"]) == regionId
                            && Convert.ToInt32(r["RefBdgtLvls"]) == budLevel
                        select r)
                    {
                        int kcsr = Convert.ToInt32(dr["KCSR"]);
                        int kvr = Convert.ToInt32(dr["KVR"]);

                        DataRow kcsrRow = GetKCSRRow(dtData, kcsr, kvr, dr["Name"].ToString());
                        decimal chargeValue = Convert.ToDecimal(dr["Summa"]);

                        // Summa is converted without a null check here, and each matched amount is
                        // added to both the detail row and the result row, which keeps the result
                        // row equal to the sum of its layer.
                        kcsrRow[columnName] = kcsrRow.IsNull(columnName) ? chargeValue : Convert.ToDecimal(kcsrRow[columnName]) + chargeValue;
                        // итоги по расходам
                        resultRow[columnName] = resultRow.IsNull(columnName) ? chargeValue : Convert.ToDecimal(resultRow[columnName]) + chargeValue;
                    }
                }
            }
        }

        /// <summary>
        /// Заполнение данных по итоговой таблице
        /// </summary>
        private void FillTotalChargeData(DataTable dtTotalCharge, ref DataTable dtData)
        {
            // ВСЕГО ДОХОДОВ is created as a zero placeholder; SetResults later overwrites it with
            // incomes plus transfers.
            DataRow newRow = dtData.NewRow();
            newRow["Name"] = "ВСЕГО ДОХОДОВ";
            newRow["Index"] = (int)FixedRowIndex.TotalIncomes;
            SetZeroData(newRow);
            dtData.Rows.Add(newRow);

            newRow = dtData.NewRow();
            newRow["Name"] = "ВСЕГО РАСХОДОВ";
            newRow["Index"] = (int)FixedRowIndex.Charges;

            foreach (string columnName in DataColumns)
            {
                long regionId;
                // Zeroing each column first also covers the total columns, so SetRowResults never
                // reads DBNull from this row.
                newRow[columnName] = 0;

                string[] idParams = columnName.Split(new[] { '_' });

                if (long.TryParse(idParams[0], out regionId))
                {
                    int budLevel = Convert.ToInt32(idParams[1]);

                    // The subject column sums all level-3 charges across regions. The other
                    // columns match region and level exactly, so 12_5 takes only region 12 rows at
                    // level 5, with no mapping to level 3.
                    if (budLevel == 3)
                    {
                        foreach (DataRow dr in
                            from DataRow r in dtTotalCharge.Rows
                            where
                                Convert.ToInt32(r["RefBdgtLvls"]) == budLevel
                            select r)
                        {
                            decimal chargeValue = newRow.IsNull(columnName) ? 0 : Convert.ToDecimal(newRow[columnName]);
                            chargeValue += dr.IsNull("Summa") ? 0 : Convert.ToDecimal(dr["Summa"]);
                            newRow[columnName] = chargeValue;
                        }
                    }
                    else
                    {
                        foreach (DataRow dr in
                            from DataRow r in dtTotalCharge.Rows
                            where
                                Convert.ToInt64(r["RefRegions"]) == regionId
                                && Convert.ToInt32(r["RefBdgtLvls"]) == budLevel
                            select r)
                        {
                            decimal chargeValue = newRow.IsNull(columnName) ? 0 : Convert.ToDecimal(newRow[columnName]);
                            chargeValue += dr.IsNull("Summa") ? 0 : Convert.ToDecimal(dr["Summa"]);
                            newRow[columnName] = chargeValue;
                        }
                    }
                }
            }

            // The charges row is added only after all its columns are filled; Select in SetResults
            // finds it by its Index.
            dtData.Rows.Add(newRow);

            // Дефицит and Разрыв start at zero, and SetResults computes them from other rows.
            newRow = dtData.NewRow();
            newRow["Name"] = "Дефицит";
            newRow["Index"] = (int)FixedRowIndex.Deficit;
            SetZeroData(newRow);
            dtData.Rows.Add(newRow);

            newRow = dtData.NewRow();
            newRow["Name"] = "Разрыв";
            newRow["Index"] = (int)FixedRowIndex.Gap;
            SetZeroData(newRow);
            dtData.Rows.Add(newRow);
        }

        /// <summary>
        /// Sets every data column to 0, the total columns included. The other columns stay DBNull.
        /// </summary>
        private void SetZeroData(DataRow row)
        {
            foreach (string columnName in DataColumns)
            {
                row[columnName] = 0;
            }
        }

        /// <summary>
        /// Заполнение источников финансирования
        /// </summary>
        private void FillIFData(DataTable dtIF, DataTable dtKif, ref DataTable dtData)
        {
            // Each funding source row adds its own Forecast to its code row without a sign. Its
            // parents receive the value multiplied by the row's RefKif sign.
            foreach (string columnName in DataColumns)
            {
                long regionId;

                string[] idParams = columnName.Split(new[] { '_' });

                if (long.TryParse(idParams[0], out regionId))
                {
                    int budLevel = Convert.ToInt32(idParams[1]);
                    if (budLevel == 3)
                    {
                        foreach (DataRow dr in
                            from DataRow r in dtIF.Rows
                            where
                                Convert.ToInt32(r["RefBudgetLevels"]) == budLevel
                            select r)
                        {
                            // A null or zero RefKif counts as 1. With Forecast 50 and RefKif -1,
                            // the parents receive -50 while the row itself still gets 50.
                            int sign = dr.IsNull("RefKif") ? 1 : Convert.ToInt32(dr["RefKif"]);
                            if(sign == 0) sign=1;

                            string code = dr["Code"].ToString();
                            string name = dr["Name"].ToString();
                            decimal value = dr.IsNull("Forecast") ? 0 : Convert.ToDecimal(dr["Forecast"]);

                            // Parents are updated before the row itself is looked up, so their
                            // code rows are created earlier and come first in the table.
                            if (!dr.IsNull("ParentID"))
                            {
                                long parentID = Convert.ToInt64(dr["ParentID"]);
                                FillParentIFData(dtKif, parentID, value * sign, columnName, ref dtData);
                            }

                            // Rows are keyed by Code and FactTableIndex, so fact rows with the
                            // same code, like the parent entries, add into one row.
                            DataRow ifRow = GetIFRow(dtData, code, name, FactTableKind.IF);

                            ifRow[columnName] = ifRow.IsNull(columnName) ? value : Convert.ToDecimal(ifRow[columnName]) + value;
                        }
                    }
                    else
                    {
                        // Other columns match region and level exactly; the level-3 branch above
                        // takes every region.
                        foreach (DataRow dr in
                            from DataRow r in dtIF.Rows
                            where
                                Convert.ToInt64(r["RefRegions"]) == regionId
                                && Convert.ToInt32(r["RefBudgetLevels"]) == budLevel
                            select r)
                        {
                            int sign = dr.IsNull("RefKif") ? 1 : Convert.ToInt32(dr["RefKif"]);
                            if (sign == 0) sign = 1;

                            string code = dr["Code"].ToString();
                            string name = dr["Name"].ToString();
                            decimal value = dr.IsNull("Forecast") ? 0 : Convert.ToDecimal(dr["Forecast"]);

                            if (!dr.IsNull("ParentID"))
                            {
                                long parentID = Convert.ToInt64(dr["ParentID"]);
                                FillParentIFData(dtKif, parentID, value * sign, columnName, ref dtData);
                            }

                            DataRow ifRow = GetIFRow(dtData, code, name, FactTableKind.IF);

                            ifRow[columnName] = ifRow.IsNull(columnName) ? value : Convert.ToDecimal(ifRow[columnName]) + value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks from a parent up to the root of the KIF hierarchy. Each ancestor's code row gets
        /// the value passed in by the first call, adjusted by that ancestor's own RefKif.
        /// </summary>
        private void FillParentIFData(DataTable dtKif, long parentID, decimal childValue, string columnName, ref DataTable dtData)
        {
            DataRow[] parentRows = dtKif.Select(string.Format("ID = {0}", parentID));
            // The parent has to be present in dtKif; an empty Select result throws
            // IndexOutOfRangeException here.
            DataRow parentRow = parentRows[0];

            string code = parentRow["CodeStr"].ToString();
            string name = parentRow["Name"].ToString();

            // A null RefKif counts as 0 here, unlike in FillIFData, where it counts as 1.
            int sign = parentRow.IsNull("RefKif") ? 0 : Convert.ToInt32(parentRow["RefKif"]);

            // Recursing before GetIFRow creates the root row first and each descendant after it.
            // The same childValue is passed on unchanged at every level.
            if (!parentRow.IsNull("ParentID"))
            {
                long newParentID = Convert.ToInt64(parentRow["ParentID"]);
                FillParentIFData(dtKif, newParentID, childValue, columnName, ref dtData);
            }

            DataRow ifRow = GetIFRow(dtData, code, name, FactTableKind.IF);
            // With a non-zero RefKif the parent adds the absolute value. For a child value of -50,
            // a parent with RefKif 0 adds -50, and a parent with RefKif 1 adds 50.
            decimal value = sign == 0 ? childValue : Math.Abs(childValue);
            // Rows created by GetIFRow are already zeroed, so the existing value plus the adjusted
            // child value is stored.
            decimal ifRowValue = ifRow.IsNull(columnName) ? 0 : Convert.ToDecimal(ifRow[columnName]) + value;

            ifRow[columnName] = ifRowValue;

            // Only root rows get the FundingSourceData index. SetResults uses the first such row
            // to compute the gap.
            if (parentRow.IsNull("ParentID"))
            {
                ifRow["Index"] = (int)FixedRowIndex.FundingSourceData;
            }
        }

        #endregion

        #region Построение таблицы данных

        /// <summary>
        /// Creates a new row with zeroed columns when none matches, so callers can always add to
        /// the row they get back.
        /// </summary>
        private DataRow GetKCSRRow(DataTable dataTable, int kcsr, int kvr, string name)
        {
            // The filter is built from two integers, so the expression needs no quoting.
            DataRow[] kcsrRows = dataTable.Select(string.Format("KCSR = {0} and KVR = {1}", kcsr, kvr));
            if (kcsrRows.Length == 0)
            {
                DataRow newRow = dataTable.NewRow();

                newRow["KCSR"] = kcsr;
                newRow["KVR"] = kvr;
                newRow["Name"] = name;

                newRow["FactTableIndex"] = FactTableKind.Charge;

                SetZeroData(newRow);
                dataTable.Rows.Add(newRow);

                return newRow;
            }

            return kcsrRows[0];
        }

        /// <summary>
        /// Income rows are keyed by name and kind, not by code. The first caller decides the Code
        /// and Index of a shared row.
        /// </summary>
        private DataRow GetIncomeRow(DataTable dataTable, string codeStr, string name, FixedRowIndex rowIndex, FactTableKind factTableIndex)
        {
            // Single quotes in the name are doubled, because a lone quote would end the string
            // literal in the DataTable filter expression.
            DataRow[] incRows = dataTable.Select(string.Format("Name = '{0}' and FactTableIndex = '{1}'", name.Replace("'", "''"), factTableIndex));
            if (incRows.Length == 0)
            {
                DataRow newRow = dataTable.NewRow();

                if (!string.IsNullOrEmpty(codeStr))
                {
                    newRow["Code"] = codeStr;
                }
                newRow["Name"] = name;

                newRow["Name"] = name;
                newRow["FactTableIndex"] = factTableIndex;

                newRow["Index"] = (int) rowIndex;

                SetZeroData(newRow);
                dataTable.Rows.Add(newRow);

                return newRow;
            }

            return incRows[0];
        }

        /// <summary>
        /// Funding source rows are keyed by code and kind. A new row has a null Index until
        /// FillParentIFData marks a root.
        /// </summary>
        private DataRow GetIFRow(DataTable dataTable, string code, string name, FactTableKind factTableIndex)
        {
            // The code is placed into the filter without quotes, so the expression compares it as
            // written.
            DataRow[] kcsrRows = dataTable.Select(string.Format("Code = {0} and FactTableIndex = '{1}'", code, factTableIndex));
            if (kcsrRows.Length == 0)
            {
                DataRow newRow = dataTable.NewRow();

                newRow["Code"] = code;
                newRow["Name"] = name;
                newRow["FactTableIndex"] = factTableIndex;
                SetZeroData(newRow);

                dataTable.Rows.Add(newRow);

                return newRow;
            }

            return kcsrRows[0];
        }

        /// <summary>
        /// Получение строки с данными. При отсутствии строки создает новую
        /// </summary>
        private DataRow GetResultRow(ref DataTable dtData, FixedRowIndex fixedRowIndex)
        {
            // Fixed rows are looked up by Index. Repeated calls for the same index, such as the
            // two RegionRegionalFund layers, therefore share one row.
            DataRow[] kcsrRows = dtData.Select(string.Format("Index = {0}", (int)fixedRowIndex));
            if (kcsrRows.Length == 0)
            {
                DataRow newRow = null;
                // Only these four indexes have a branch. For any other index newRow stays null,
                // and SetZeroData would throw.
                switch (fixedRowIndex)
                {
                    case FixedRowIndex.RegionRegionalFund:
                        {
                            newRow = dtData.NewRow();
                            newRow["Name"] = "Областной фонд финансовой поддержки муниципальных районов (городских округов)";
                            newRow["Index"] = (int)fixedRowIndex;
                            dtData.Rows.Add(newRow);
                        }
                        break;
                    case FixedRowIndex.BudgetSubsidy:
                        newRow = dtData.NewRow();
                        newRow["Name"] = "Субсидии  бюджетам субъектов РФ и муниципальных образований";
                        newRow["Index"] = (int)fixedRowIndex;
                        dtData.Rows.Add(newRow);
                        break;
                    case FixedRowIndex.BudgetSubvention:
                        newRow = dtData.NewRow();
                        newRow["Name"] = "Субвенции бюджетам субъектов РФ и муниципальных образований";
                        newRow["Index"] = (int)fixedRowIndex;
                        dtData.Rows.Add(newRow);
                        break;
                    case FixedRowIndex.OtherBudgetTransferts:
                        newRow = dtData.NewRow();
                        newRow["Name"] = "Иные межбюджетные трансферты";
                        newRow["Index"] = (int)fixedRowIndex;
                        dtData.Rows.Add(newRow);
                        break;
                }

                SetZeroData(newRow);

                return newRow;
            }

            return kcsrRows[0];
        }

        #endregion

        #region Построение результирующих строк

        /// <summary>
        /// Построение результирующих строк, которые представляют собой сумму
        /// нескольких других строк таблицы
        /// </summary>
        private void SetResults(ref DataTable dtData)
        {
            // составляющие доходной части, в сумматоре
            DataRow incomes = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.Incomes))[0];
            DataRow taxNoTax = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.TaxNoTax))[0];
            DataRow freeSupply = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.FreeSupply))[0];
            DataRow incomeWork = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.IncomeWork))[0];
            // The total income row is overwritten with the sum of the three group rows; the
            // per-code rows are not part of this sum.
            GetRowSum(ref incomes, taxNoTax, freeSupply, incomeWork);

            // составляющие расходной части, в сумматоре
            DataRow intergovernmentalTransfers = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.IntergovernmentalTransfers))[0];
            DataRow budgetDotation =  dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.BudgetDotation))[0];
            DataRow regionFund = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.RegionRegionalFund))[0];
            DataRow subsFund = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.SettlementsRegionalFund))[0];
            DataRow budgetSubsidy = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.BudgetSubsidy))[0];
            DataRow budgetSubvention = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.BudgetSubvention))[0];
            DataRow otherTransfers = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.OtherBudgetTransferts))[0];
            DataRow totalIncomes = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.TotalIncomes))[0];
            DataRow charges = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.Charges))[0];
            DataRow deficit = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.Deficit))[0];
            DataRow gap = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.Gap))[0];
            // Order matters: dotations must be summed before they feed the transfers row, and
            // transfers before total incomes.
            GetRowSum(ref budgetDotation, regionFund, subsFund);
            GetRowSum(ref intergovernmentalTransfers, budgetDotation, budgetSubsidy, budgetSubvention, otherTransfers);
            GetRowSum(ref totalIncomes, incomes, intergovernmentalTransfers);
            // Deficit is total incomes minus charges per column. For example, incomes of 1000 and
            // charges of 1200 give -200.
            GetRowDif(ref deficit, totalIncomes, charges);
            
            // расчет разрыва
            DataRow[] ifRows = dtData.Select(string.Format("index = {0}", (int)FixedRowIndex.FundingSourceData));
            // With no funding source data the gap stays at the zeros set when it was created.
            // Otherwise it is the deficit minus the first root source row: -200 minus 150 gives
            // -350.
            if (ifRows.Length != 0)
            {
                GetRowDif(ref gap, deficit, ifRows[0]);
            }
        }

        /// <summary>
        /// Построение результирующей строки
        /// </summary>
        private void GetRowSum(ref DataRow destRow, params DataRow[] sourceRows)
        {
            // Overwrites every data column of the target with the column sum of the sources,
            // counting null as 0, so any earlier value in the target is replaced.
            foreach (string columnName in DataColumns)
            {
                decimal value = 0;
                foreach (DataRow row in sourceRows)
                {
                    value += row.IsNull(columnName) ? 0 : Convert.ToDecimal(row[columnName]);
                }

                destRow[columnName] = value;
            }
        }

        /// <summary>
        /// Построение результирующей строки (вычитание)
        /// </summary>
        private void GetRowDif(ref DataRow destRow, DataRow row1, DataRow row2)
        {
            // Writes row1 minus row2 for each data column, with a null counted as 0 on either
            // side.
            foreach (string columnName in DataColumns)
            {
                decimal value = row1.IsNull(columnName) ? 0 : Convert.ToDecimal(row1[columnName]);
                value -= row2.IsNull(columnName) ? 0 : Convert.ToDecimal(row2[columnName]);

                destRow[columnName] = value;
            }
        }
        #endregion

        /// <summary>
        /// Fills the total columns across each row, summary rows included. Region columns are added
        /// into the district, city district and grand total columns, and the settlement and
        /// district columns are also folded into their region's level-4 column.
        /// </summary>
        private void SetRowResults(ref DataTable dtData)
        {
            foreach (DataRow dr in dtData.Rows)
            {
                foreach (string columnName in this.DataColumns)
                {
                    long regionId;
                    decimal value = 0;

                    // Total columns have no numeric prefix and are skipped, so totals are built
                    // only from region columns.
                    if (long.TryParse(columnName.Split('_')[0], out regionId))
                    {
                        value = Convert.ToDecimal(dr[columnName]);
                        var budLevel = Convert.ToInt32(columnName.Split('_')[1]);
                        switch (budLevel)
                        {
                            // Level-4 columns are skipped entirely, so their own values reach no
                            // total. Because 12_4 comes before 12_5 and 12_6 in DataColumns, the
                            // amounts added to it later in the same pass are not counted twice.
                            case (4):
                                continue;
                            case (5):
                            // For region 12 with 12_5 = 100 and 12_6 = 40, column 12_4 and
                            // ResultMR_Cons each grow by 140.
                            case (6):
                                {
                                    var colN = string.Concat(regionId, "_", 4);
                                    dr[colN] = Convert.ToDecimal(dr[colN]) + value;
                                    dr["ResultMR_Cons"] = Convert.ToDecimal(dr["ResultMR_Cons"]) + value;
                                }
                                break;
                        }

                        // Every region column except level 4 adds into the grand total, the
                        // subject column included.
                        if (columnName != "Result_Result")
                        {
                            dr["Result_Result"] = Convert.ToDecimal(dr["Result_Result"]) + value;
                        }

                        // With the same example, ResultMR_Reg grows by 100 and ResultMR_Settl by
                        // 40, while a level-15 column adds only to ResultGO_GO and to the grand
                        // total.
                        switch (budLevel)
                        {
                            case 5:
                                if (columnName != "ResultMR_Reg")
                                {
                                    dr["ResultMR_Reg"] = Convert.ToDecimal(dr["ResultMR_Reg"]) + value;
                                }
                                break;
                            case 6:
                                if (columnName != "ResultMR_Settl")
                                {
                                    dr["ResultMR_Settl"] = Convert.ToDecimal(dr["ResultMR_Settl"]) + value;
                                }
                                break;
                            case 15:
                                if (columnName != "ResultGO_GO")
                                {
                                    dr["ResultGO_GO"] = Convert.ToDecimal(dr["ResultGO_GO"]) + value;
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
