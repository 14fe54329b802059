/*
 * Builds a DataTable of summed financial figures for one source and one period (year, quarter or
 * month) by running scalar SQL sums over several plan and fact tables. CalculateDDE opens one
 * database from the scheme and takes an empty table shaped like one entity. For each period slice
 * it calls the Get* helpers, which all share that database and read the same DdeCalculationParams
 * to pick their WHERE clause. Every helper turns a null or DBNull sum into 0, and CalculateDDE
 * combines the results into ConsPlan, ContentDebt and AvailableDebt. A quarter split into months
 * gives three month rows plus a total row; every other case gives one row.
 */
using System;
using System.Data;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DDE;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.DDE
{
	/// <summary>
	/// Keeps no per-call state. Only the scheme, the references helper and the OKTMO text set in
	/// the constructor persist between calls, so each CalculateDDE call builds its table from
	/// scratch.
	/// </summary>
	public class DDEService
	{
		/// <summary>
		/// Source of the entity metadata, the database connection and the global constants used by
		/// this class.
		/// </summary>
		private readonly IScheme scheme;
		/// <summary>
		/// Used in this class only by GetConstCode.
		/// </summary>
		private readonly FinSourcesRererencesUtils finSourcesRererencesUtils;
		/// <summary>
		/// Compared as exact text with "78 000 000" in GetPlanDebt and GetPlanService. A constant
		/// stored with other spacing or formatting does not match, and the extra adjustment is then
		/// skipped.
		/// </summary>
		private string oktmo;

		/// <summary>
		/// Reads the OKTMO global constant once, here. A later change to that constant is not seen
		/// by an existing instance.
		/// </summary>
		public DDEService(IScheme scheme)
		{
			this.scheme = scheme;
			this.finSourcesRererencesUtils = new FinSourcesRererencesUtils(scheme);
			this.oktmo = scheme.GlobalConstsManager.Consts["OKTMO"].Value.ToString();
		}

		/// <summary>
		/// Returns a new table of rows that are not yet saved, each carrying sourceId. The row
		/// count follows from the parameters: four rows for a quarter with SplitQuarterToMonths
		/// (three months plus a total), otherwise one. Every figure is queried through the same db,
		/// which is disposed when the method returns. The table has already been filled in memory
		/// by then, so it stays usable.
		/// </summary>
		public DataTable CalculateDDE(DdeCalculationParams calculationParams, int sourceId)
		{
			// The entity is found by a fixed name. Its columns define dtMain, so every column name
			// assigned below must exist in it, or the DataRow indexer throws ArgumentException.
			IEntity entity = scheme.RootPackage.FindEntityByName("67f0138b-4144-498d-a9a2-4bd2c749d318");
			using (IDatabase db = scheme.SchemeDWH.DB)
			{
				DataTable dtMain = new DataTable();
				// The filter "1 = 2" is never true, so Fill brings the entity's column layout into
				// dtMain without any data rows. The updater is used only for that.
				using (IDataUpdater du = entity.GetDataUpdater("1 = 2", null, new IDbDataParameter[0]))
				{
				    du.Fill(ref dtMain);

				    // These defaults are overwritten in both branches before any query uses them.
				    DateTime startDate = DateTime.Today;
				    DateTime endDate = DateTime.Today;

				    // Only a quarter with SplitQuarterToMonths takes the per-month path. Year,
				    // month and an unsplit quarter all go to the single-row branch.
				    if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
				        && calculationParams.SplitQuarterToMonths)
				    {
				        // Quarter 2 gives startMonth 4, so the loop below runs for months 4, 5 and
				        // 6. A quarter outside 1..4 gives -1, and the DateTime constructor in the
				        // loop then throws ArgumentOutOfRangeException.
				        int startMonth = GetFirstMonth(calculationParams.Quarter);

				        // Running sums over the three months. They feed the quarter total row
				        // written after the loop.
				        decimal totalIncome = 0;
				        decimal totalCurrentCharge = 0;
				        decimal totalChangeRemains = 0;
				        decimal totalSafetyStock = 0;
				        decimal totalPlanDebt = 0;
				        decimal totalPlanService = 0;
				        decimal totalContLiability = 0;
				        decimal totalConsPlan = 0;
				        decimal totalContentDebt = 0;
				        decimal totalAvailableDebt = 0;
				        
				        for (int i = startMonth; i <= startMonth + 2; i++)
				        {
				            // The period covers the first day through the last day of month i.
				            // Both dates are at midnight, and both are passed to the BETWEEN
				            // filters of the plan queries.
				            startDate = new DateTime(calculationParams.Year, i, 1, 0, 0, 0);
				            endDate = new DateTime(calculationParams.Year, i, DateTime.DaysInMonth(calculationParams.Year, i), 0, 0, 0);
                            // The period code is the year, then the month padded to two digits,
                            // then "00". Month 5 gives Year + "0500".
                            string refYearDayUNV = calculationParams.Year + i.ToString().PadLeft(2, '0') + "00";

                            // NewRow gives a row with dtMain's columns that stays detached until
                            // Rows.Add. BeginEdit and EndEdit group the assignments into one edit.
                            DataRow newRow = dtMain.NewRow();
                            newRow.BeginEdit();

                            // The loop month is passed so that the fact-table helpers, which see
                            // split-quarter parameters, filter by Month = i instead of by quarter.
                            decimal income = GetIncome(calculationParams, i, db);
                            decimal currentCharge = GetCurrentCharge(calculationParams, i, db);
                            // When ConsiderRestChange is off, no query runs and the change term is
                            // 0 in both the row and the total.
                            decimal changeRemains = calculationParams.ConsiderRestChange ? GetChangeRemains(calculationParams, i, db) : 0;
                            decimal safetyStock = GetSafetyStock(calculationParams, i, db);
                            // The plan helpers get a date range, not a month, because they filter
                            // by EndDate.
                            decimal planDebt = GetPlanDebt(calculationParams, startDate, endDate, db);
                            decimal planService = GetPlanService(calculationParams, startDate, endDate, db);
                            decimal contLiability = GetContLiability(calculationParams, startDate, endDate, db);
                            // ConsPlan is PlanDebt plus PlanService plus ContLiability.
                            // ContentDebt is income minus current charge plus change of remains
                            // plus safety stock. AvailableDebt is their difference. Example:
                            // income 100, charge 60, change 5, stock 10 give 55. Plans 20 + 10 + 5
                            // give 35, so 20 is available.
                            decimal consPlan = planDebt + planService + contLiability;
                            decimal contentDebt = income - currentCharge + changeRemains + safetyStock;
                            decimal availableDebt = contentDebt - consPlan;

				            // All derived figures are sums and differences of the base figures.
				            // Adding each month separately therefore gives totals that still
				            // satisfy the same three formulas.
				            totalIncome += income;
				            totalCurrentCharge += currentCharge;
				            totalChangeRemains += changeRemains;
				            totalSafetyStock += safetyStock;
				            totalPlanDebt += planDebt;
				            totalPlanService += planService;
				            totalContLiability += contLiability;
				            totalConsPlan += consPlan;
				            totalContentDebt += contentDebt;
				            totalAvailableDebt += availableDebt;

                            // TaskID, RefIncVariant and RefRVariant are always written as -1, and
                            // CalcComment as an empty string, in every row this method builds.
                            newRow["SourceID"] = sourceId;
                            newRow["TaskID"] = -1;
                            newRow["Income"] = income;
                            newRow["CurrentCharge"] = currentCharge;
                            newRow["ChangeRemains"] = changeRemains;
                            newRow["SafetyStock"] = safetyStock;
                            newRow["PlanDebt"] = planDebt;
                            newRow["PlanService"] = planService;
                            newRow["ContLiability"] = contLiability;
                            newRow["ConsPlan"] = consPlan;
                            newRow["ContentDebt"] = contentDebt;
                            newRow["AvailableDebt"] = availableDebt;
                            // The same PlaningVariant also picks which plan rows the debt, service
                            // and liability queries read (variant 0 or this one).
                            newRow["RefBrwVariant"] = calculationParams.PlaningVariant;
                            newRow["CalcComment"] = "";
                            newRow["RefIncVariant"] = -1;
                            newRow["RefRVariant"] = -1;
                            newRow["RefYearDayUNV"] = refYearDayUNV;
                            // Passing the loop month gives a month caption such as "Май <year>
                            // года".
                            newRow["Caption"] = GetCaption(calculationParams, i);

                            newRow.EndEdit();
                            dtMain.Rows.Add(newRow);
				        }

                        // The total row uses the year, then "999", then the quarter number.
                        // Quarter 3 gives Year + "9993", the same code the unsplit quarter row
                        // uses.
                        string forecastCode = calculationParams.Year + "999" + calculationParams.Quarter;

                        DataRow newForecastRow = dtMain.NewRow();
                        newForecastRow.BeginEdit();

                        newForecastRow["SourceID"] = sourceId;
                        newForecastRow["TaskID"] = -1;
                        // The total row takes the accumulated sums, not new queries, so it always
                        // equals the sum of the three month rows above it.
                        newForecastRow["Income"] = totalIncome;
                        newForecastRow["CurrentCharge"] = totalCurrentCharge;
                        newForecastRow["ChangeRemains"] = totalChangeRemains;
                        newForecastRow["SafetyStock"] = totalSafetyStock;
                        newForecastRow["PlanDebt"] = totalPlanDebt;
                        newForecastRow["PlanService"] = totalPlanService;
                        newForecastRow["ContLiability"] = totalContLiability;
                        newForecastRow["ConsPlan"] = totalConsPlan;
                        newForecastRow["ContentDebt"] = totalContentDebt;
                        newForecastRow["AvailableDebt"] = totalAvailableDebt;
                        newForecastRow["RefBrwVariant"] = calculationParams.PlaningVariant;
                        newForecastRow["CalcComment"] = "";
                        newForecastRow["RefIncVariant"] = -1;
                        newForecastRow["RefRVariant"] = -1;
                        newForecastRow["RefYearDayUNV"] = forecastCode;
                        // Month 0 makes GetCaption skip the month caption and return the "Итого
                        // ... квартал" total caption.
                        newForecastRow["Caption"] = GetCaption(calculationParams, 0);

                        newForecastRow.EndEdit();
                        dtMain.Rows.Add(newForecastRow);
				    }
				    else
				    {
				        // Dates cover the whole year, quarter or month. For a period value outside
				        // the three known cases, both dates fall back to today.
				        startDate = GetStartDate(calculationParams);
				        endDate = GetEndDate(calculationParams);

				        // Stays empty if CalculationPeriod is none of Year, Month or Quarter.
				        string refYearDayUNV = string.Empty;
				        if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Year)
				        {
				            // A year row gets Year + "0001".
				            refYearDayUNV = calculationParams.Year + "0001";
				        }
				        if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Month)
				        {
				            // Month 7 gives Year + "0700", the same form the split-quarter loop
				            // uses.
				            refYearDayUNV = calculationParams.Year + calculationParams.Month.ToString().PadLeft(2, '0') + "00";
				        }
				        if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter)
				        {
				            refYearDayUNV = calculationParams.Year + "999" + calculationParams.Quarter;
				        }

                        DataRow newRow = dtMain.NewRow();
                        newRow.BeginEdit();

                        // Month 0 is passed but not read here, because the helpers use their month
                        // argument only for a split quarter. Month and unsplit quarter take their
                        // values from calculationParams instead.
                        decimal income = GetIncome(calculationParams, 0, db);
                        decimal currentCharge = GetCurrentCharge(calculationParams, 0, db);
                        decimal changeRemains = calculationParams.ConsiderRestChange ? GetChangeRemains(calculationParams, 0, db) : 0;
                        decimal safetyStock = GetSafetyStock(calculationParams, 0, db);
                        decimal planDebt = GetPlanDebt(calculationParams, startDate, endDate, db);
                        decimal planService = GetPlanService(calculationParams, startDate, endDate, db);
                        decimal contLiability = GetContLiability(calculationParams, startDate, endDate, db);
                        decimal consPlan = planDebt + planService + contLiability;
                        decimal contentDebt = income - currentCharge + changeRemains + safetyStock;
                        decimal availableDebt = contentDebt - consPlan;

                        newRow["SourceID"] = sourceId;
                        newRow["TaskID"] = -1;
                        newRow["Income"] = income;
                        newRow["CurrentCharge"] = currentCharge;
                        newRow["ChangeRemains"] = changeRemains;
                        newRow["SafetyStock"] = safetyStock;
                        newRow["PlanDebt"] = planDebt;
                        newRow["PlanService"] = planService;
                        newRow["ContLiability"] = contLiability;
                        newRow["ConsPlan"] = consPlan;
                        newRow["ContentDebt"] = contentDebt;
                        newRow["AvailableDebt"] = availableDebt;
                        newRow["RefBrwVariant"] = calculationParams.PlaningVariant;
                        newRow["CalcComment"] = "";
                        newRow["RefIncVariant"] = -1;
                        newRow["RefRVariant"] = -1;
                        newRow["RefYearDayUNV"] = refYearDayUNV;
                        // calculationParams.Month is read by GetCaption only for the Month period.
                        // Year and unsplit-quarter captions ignore it.
                        newRow["Caption"] = GetCaption(calculationParams, calculationParams.Month);

                        newRow.EndEdit();
                        dtMain.Rows.Add(newRow);
				    }
				}

                return dtMain;
			}
		}

	    /// <summary>
	    /// Chooses the Russian caption from the period and the month argument. A split-quarter
	    /// month above 0, or any Month period, gives "&lt;month name&gt; &lt;year&gt; года". Year
	    /// gives "&lt;year&gt; год". A split quarter with month 0 gives the "Итого" total caption.
	    /// An unsplit quarter gives "&lt;q&gt; квартал &lt;year&gt; года". Anything else gives an
	    /// empty string.
	    /// </summary>
	    private string GetCaption(DdeCalculationParams calculationParams, int month)
	    {
	        // && binds tighter than ||, so a Month period matches here whatever the month argument
	        // is. For a split quarter, only month > 0 matches.
	        if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
                && month > 0 && calculationParams.SplitQuarterToMonths
                || calculationParams.CalculationPeriod == DdeCalculationPeriod.Month)
	        {
	            // A month outside 1..12 makes GetMonth return an empty string, so the caption then
	            // starts with a space before the year.
	            return GetMonth(month) + " " + calculationParams.Year + " года";
	        }
	        if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Year)
	        {
	            return calculationParams.Year + " год";
	        }
	        if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
                && calculationParams.SplitQuarterToMonths)
	        {
	            // Reached for a split quarter only when month is 0 or less, which is how
	            // CalculateDDE asks for the total row caption.
	            return "Итого " + calculationParams.Quarter + " квартал " + calculationParams.Year + " года";
	        }
	        if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
                && !calculationParams.SplitQuarterToMonths)
	        {
	            return calculationParams.Quarter + " квартал " + calculationParams.Year + " года";
	        }
	        return string.Empty;
	    }

        /// <summary>
        /// Maps 1..12 to Russian month names in the nominative case. Any other value gives an empty
        /// string.
        /// </summary>
        private string GetMonth(int month)
        {
            switch (month)
            {
                case (1):
                    return "Январь";
                case (2):
                    return "Февраль";
                case (3):
                    return "Март";
                case (4):
                    return "Апрель";
                case (5):
                    return "Май";
                case (6):
                    return "Июнь";
                case (7):
                    return "Июль";
                case (8):
                    return "Август";
                case (9):
                    return "Сентябрь";
                case (10):
                    return "Октябрь";
                case (11):
                    return "Ноябрь";
                case (12):
                    return "Декабрь";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The first day of the year, quarter or month, at midnight. Quarter 3 gives 1 July of
        /// Year.
        /// </summary>
        private DateTime GetStartDate(DdeCalculationParams calculationParams)
        {
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Year)
            {
                return new DateTime(calculationParams.Year, 1, 1, 0, 0, 0);
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter)
            {
                // GetFirstMonth returns -1 for a quarter outside 1..4, and this constructor then
                // throws ArgumentOutOfRangeException.
                return new DateTime(calculationParams.Year, GetFirstMonth(calculationParams.Quarter), 1, 0, 0, 0);
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Month)
            {
                return new DateTime(calculationParams.Year, calculationParams.Month, 1, 0, 0, 0);
            }

            // Fallback when CalculationPeriod matches none of the three cases.
            return DateTime.Today;
        }

        /// <summary>
        /// The last day of the year, quarter or month, at midnight. DaysInMonth handles leap years,
        /// so quarter 1 of a leap year ends on 29 February's month end, 31 March.
        /// </summary>
        private DateTime GetEndDate(DdeCalculationParams calculationParams)
        {
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Year)
            {
                return new DateTime(calculationParams.Year, 12, DateTime.DaysInMonth(calculationParams.Year, 12), 0, 0, 0);
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter)
            {
                // Quarter 2 gives month 6 and 30 days, so the period ends on 30 June. An invalid
                // quarter gives month -1, which throws in DaysInMonth.
                return new DateTime(calculationParams.Year, GetLastMonth(calculationParams.Quarter), DateTime.DaysInMonth(calculationParams.Year, GetLastMonth(calculationParams.Quarter)), 0, 0, 0);
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Month)
            {
                return new DateTime(calculationParams.Year, calculationParams.Month, DateTime.DaysInMonth(calculationParams.Year, calculationParams.Month), 0, 0, 0);
            }

            return DateTime.Today;
        }

        /// <summary>
        /// The first month of a quarter is 3 × quarter − 2: 1, 4, 7 or 10. It is -1 for any other
        /// value.
        /// </summary>
        private int GetFirstMonth(int quarter)
        {
            switch (quarter)
            {
                case (1):
                    return 1;
                case (2):
                    return 4;
                case (3):
                    return 7;
                case (4):
                    return 10;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// The last month of a quarter is 3 × quarter: 3, 6, 9 or 12. It is -1 for any other value.
        /// </summary>
        private int GetLastMonth(int quarter)
        {
            switch (quarter)
            {
                case (1):
                    return 3;
                case (2):
                    return 6;
                case (3):
                    return 9;
                case (4):
                    return 12;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Sums Income in f_S_SrcDataCDbt for the chosen period. The four period checks run one
        /// after another, so only the one matching CalculationPeriod runs a query. If none matches,
        /// the result stays null and 0 is returned. GetChangeRemains and GetSafetyStock follow the
        /// same pattern for other columns.
        /// </summary>
        private decimal GetIncome(DdeCalculationParams calculationParams, int month, IDatabase db)
        {
            object incomeObj = null;
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
               && calculationParams.SplitQuarterToMonths)
            {
                // The placeholders are positional, so the descriptors must stay in the order of
                // the ? marks. IsPlan is matched to a bool that is true only when PlaningLevel is
                // CurrentYear.
                incomeObj = db.ExecQuery("select Sum(Income) from f_S_SrcDataCDbt where Year = ? and Month = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", month),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
               && !calculationParams.SplitQuarterToMonths)
            {
                incomeObj = db.ExecQuery("select Sum(Income) from f_S_SrcDataCDbt where Year = ? and Quarter = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.Quarter),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Month)
            {
                incomeObj = db.ExecQuery("select Sum(Income) from f_S_SrcDataCDbt where Year = ? and Month = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.Month),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Year)
            {
                incomeObj = db.ExecQuery("select Sum(Income) from f_S_SrcDataCDbt where Year = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }

            // SUM over no matching rows yields SQL NULL, which arrives as DBNull or null. Both
            // become 0, so a period with no data adds nothing instead of failing the conversion.
            if (incomeObj != null && incomeObj != DBNull.Value)
            {
                return Convert.ToDecimal(incomeObj);
            }

            return 0;
        }

        /// <summary>
        /// Current charge is Charge minus SrvcDbtCharge, and with ReduceCharge also minus
        /// BdgtInvCharge, summed over the same period filter as GetIncome. COALESCE keeps a null
        /// column from nulling the whole row. Charge 100, SrvcDbtCharge 20, BdgtInvCharge null give
        /// 80 either way.
        /// </summary>
        private decimal GetCurrentCharge(DdeCalculationParams calculationParams, int month, IDatabase db)
        {
            string query = calculationParams.ReduceCharge
                            ? "select Sum(COALESCE(Charge, 0) - COALESCE(SrvcDbtCharge, 0) - COALESCE(BdgtInvCharge, 0)) from f_S_SrcDataCDbt where "
                            : "select Sum(COALESCE(Charge, 0) - COALESCE(SrvcDbtCharge, 0)) from f_S_SrcDataCDbt where ";

            // The query text ends in "where ", so each branch appends only its own conditions.
            object resultObj = null;
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
               && calculationParams.SplitQuarterToMonths)
            {
                resultObj = db.ExecQuery(query + "Year = ? and Month = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", month),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
               && !calculationParams.SplitQuarterToMonths)
            {
                resultObj = db.ExecQuery(query + "Year = ? and Quarter = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.Quarter),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Month)
            {
                resultObj = db.ExecQuery(query + "Year = ? and Month = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.Month),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Year)
            {
                resultObj = db.ExecQuery(query + "Year = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }

            if (resultObj != null && resultObj != DBNull.Value)
            {
                return Convert.ToDecimal(resultObj);
            }

            return 0;
        }

        /// <summary>
        /// Same period selection and null handling as GetIncome, over the ChangeRemains column.
        /// CalculateDDE calls it only when ConsiderRestChange is set.
        /// </summary>
        private decimal GetChangeRemains(DdeCalculationParams calculationParams, int month, IDatabase db)
        {
            object changeRemainsObj = null;
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
               && calculationParams.SplitQuarterToMonths)
            {
                changeRemainsObj = db.ExecQuery("select Sum(ChangeRemains) from f_S_SrcDataCDbt where Year = ? and Month = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", month),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
               && !calculationParams.SplitQuarterToMonths)
            {
                changeRemainsObj = db.ExecQuery("select Sum(ChangeRemains) from f_S_SrcDataCDbt where Year = ? and Quarter = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.Quarter),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Month)
            {
                changeRemainsObj = db.ExecQuery("select Sum(ChangeRemains) from f_S_SrcDataCDbt where Year = ? and Month = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.Month),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Year)
            {
                changeRemainsObj = db.ExecQuery("select Sum(ChangeRemains) from f_S_SrcDataCDbt where Year = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }

            if (changeRemainsObj != null && changeRemainsObj != DBNull.Value)
            {
                return Convert.ToDecimal(changeRemainsObj);
            }

            return 0;
       }

        /// <summary>
        /// Same period selection and null handling as GetIncome, over the SafetyStock column.
        /// </summary>
        private decimal GetSafetyStock(DdeCalculationParams calculationParams, int month, IDatabase db)
        {
            object safetyStockObj = null;
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
               && calculationParams.SplitQuarterToMonths)
            {
                safetyStockObj = db.ExecQuery("select Sum(SafetyStock) from f_S_SrcDataCDbt where Year = ? and Month = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", month),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Quarter
               && !calculationParams.SplitQuarterToMonths)
            {
                safetyStockObj = db.ExecQuery("select Sum(SafetyStock) from f_S_SrcDataCDbt where Year = ? and Quarter = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.Quarter),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Month)
            {
                safetyStockObj = db.ExecQuery("select Sum(SafetyStock) from f_S_SrcDataCDbt where Year = ? and Month = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.Month),
                new DbParameterDescriptor("p2", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }
            if (calculationParams.CalculationPeriod == DdeCalculationPeriod.Year)
            {
                safetyStockObj = db.ExecQuery("select Sum(SafetyStock) from f_S_SrcDataCDbt where Year = ? and IsPlan = ?", QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.Year), new DbParameterDescriptor("p1", calculationParams.PlaningLevel == DdePlaningLevel.CurrentYear));
            }

            if (safetyStockObj != null && safetyStockObj != DBNull.Value)
            {
                return Convert.ToDecimal(safetyStockObj);
            }

            return 0;
        }

        /// <summary>
        /// Sums planned debt repayments whose EndDate falls in the inclusive range. First the
        /// credit-income plans of variant 0 or PlaningVariant with status 0 or 5, then capital
        /// plans with status 1, and for one OKTMO value a subtraction of certain fact sums. Amounts
        /// in code 643 are added as they are. Codes 840 and 978 are read from CurrencySum and
        /// multiplied by UsdRate and EurRate.
        /// </summary>
        private decimal GetPlanDebt(DdeCalculationParams calculationParams, DateTime startPeriod, DateTime endPeriod, IDatabase db)
        {
            // The {0} slot takes a currency code through string.Format. The variant and the dates
            // still go as positional parameters p0..p2.
            string debtOutstanding = @"select Sum(CurrencySum) from t_S_PlanDebtCI where
                RefCreditInc in (select id from f_S_Creditincome where (RefVariant = 0 or RefVariant = ?) and (RefSStatusPlan = 0 or RefSStatusPlan = 5))
                and RefOKV in (select id from d_OKV_Currency where Code = {0}) and (EndDate between ? and ?)";
            string debtRurIncome = @"select Sum(sum) from t_S_PlanDebtCI where
                RefCreditInc in (select id from f_S_Creditincome where (RefVariant = 0 or RefVariant = ?) and (RefSStatusPlan = 0 or RefSStatusPlan = 5))
                and RefOKV in (select id from d_OKV_Currency where Code = 643) and (EndDate between ? and ?)";

            object debtRurIncomeObj = db.ExecQuery(debtRurIncome, QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
            // Each query runs separately and is added only if it returned a value. A missing
            // currency contributes 0 instead of nulling the total.
            object debtUsdObj = db.ExecQuery(string.Format(debtOutstanding, 840), QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
            object debtEurObj = db.ExecQuery(string.Format(debtOutstanding, 978), QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));

            decimal planDebt = 0;
            if (debtRurIncomeObj != null && debtRurIncomeObj != DBNull.Value)
            {
                planDebt += Convert.ToDecimal(debtRurIncomeObj);
            }
            if (debtUsdObj != null && debtUsdObj != DBNull.Value)
            {
                // UsdRate 90 and a CurrencySum of 2 add 180 to planDebt.
                planDebt += Convert.ToDecimal(debtUsdObj) * calculationParams.UsdRate;
            }
            if (debtEurObj != null && debtEurObj != DBNull.Value)
            {
                planDebt += Convert.ToDecimal(debtEurObj) * calculationParams.EurRate;
            }
            
            // The debtRurIncome variable is reused for the capital plan query. Its result is added
            // to the credit-income total built so far.
            debtRurIncome = @"select Sum(sum) from t_S_CPPlanDebt where RefCap in
                    (select id from f_S_Capital where (RefVariant = 0 or RefVariant = ?) and RefStatusPlan = 1) and (EndDate between ? and ?)";
            debtRurIncomeObj = db.ExecQuery(debtRurIncome, QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));

            if (debtRurIncomeObj != null && debtRurIncomeObj != DBNull.Value)
            {
                planDebt += Convert.ToDecimal(debtRurIncomeObj);
            }

            // Exact text match on the OKTMO constant read in the constructor.
            if (oktmo == "78 000 000")
            {
                // Joins capital plan rows in the period with fact rows for the same capital that
                // have RefTypeSum 9.
                string debtSPBBudget = @"select Sum(fact.ChargeSum) from t_S_CPPlanDebt plans, t_S_CPFactService fact where 
                    plans.RefCap = fact.RefCap and
                    plans.RefCap in (select id from f_S_Capital where (RefVariant = 0 or RefVariant = ?) and RefStatusPlan = 1) and
                    (plans.EndDate between ? and ?) and fact.RefTypeSum = 9";
                debtRurIncomeObj = db.ExecQuery(debtSPBBudget, QueryResultTypes.Scalar,
                    new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
                if (debtRurIncomeObj != null && debtRurIncomeObj != DBNull.Value)
                {
                    // This sum is subtracted here and the same query's sum is added in
                    // GetPlanService. ConsPlan, which adds both, is therefore unchanged by it;
                    // only the split between PlanDebt and PlanService moves.
                    planDebt -= Convert.ToDecimal(debtRurIncomeObj);
                }
            }

            return planDebt;
        }

        /// <summary>
        /// Sums planned service payments whose EndDate falls in the range. This runs per credit
        /// income of variant 0 or PlaningVariant with status 0 or 5, then adds capital service
        /// plans. Each credit income costs four queries: a count, then the sums for codes 643, 840
        /// and 978.
        /// </summary>
        private decimal GetPlanService(DdeCalculationParams calculationParams, DateTime startPeriod, DateTime endPeriod, IDatabase db)
        {
            // The same credit-income filter as in GetPlanDebt, fetched as a table so each id can
            // be handled on its own.
            DataTable creditIncomes = (DataTable)db.ExecQuery("select id from f_S_Creditincome where (RefVariant = 0 or RefVariant = ?) and (RefSStatusPlan = 0 or RefSStatusPlan = 5)", QueryResultTypes.DataTable,
                new DbParameterDescriptor("p0", calculationParams.PlaningVariant));

            decimal planService = 0;
            foreach (DataRow row in creditIncomes.Rows)
            {
                object resultObj = null;

            object usdObj = null;
            object eurObj = null;
                // With more than one distinct EstimtDate, only the latest estimate on or before
                // FormDate is summed. With one or none, every row for the credit income counts,
                // whatever FormDate is.
                if (Convert.ToInt32(db.ExecQuery("select count(distinct EstimtDate) from t_S_PlanServiceCI where RefCreditInc = ?", QueryResultTypes.Scalar,
                    new DbParameterDescriptor("p0", row["ID"]))) > 1)
                {
                    // The correlated subquery picks, for this credit income, the greatest
                    // EstimtDate not after the form date. If every estimate is later than
                    // FormDate, the subquery yields NULL, no row matches, and the sum adds 0.
                    string planServiceRurIncome = @"select Sum(sum) from t_S_PlanServiceCI pl where RefCreditInc = ?
                        and EstimtDate = (select Max(est.EstimtDate) from t_S_PlanServiceCI est where est.RefCreditInc = pl.RefCreditInc and est.EstimtDate <= ?)
                        and (EndDate between ? and ?) and 
                        RefOKV in (select id from d_OKV_Currency where Code = 643)";
                    string planServiceOutsideIncome = @"select Sum(CurrencySum) from t_S_PlanServiceCI pl where RefCreditInc = ?
                        and EstimtDate = (select Max(est.EstimtDate) from t_S_PlanServiceCI est where est.RefCreditInc = pl.RefCreditInc and est.EstimtDate <= ?) 
                        and (EndDate between ? and ?) and 
                        RefOKV in (select id from d_OKV_Currency where Code = {0})";

                    // Parameter order follows the ? marks: the credit income id, FormDate for the
                    // subquery, then the period start and end.
                    resultObj = db.ExecQuery(planServiceRurIncome, QueryResultTypes.Scalar,
                        new DbParameterDescriptor("p0", row["ID"]), new DbParameterDescriptor("p1", calculationParams.FormDate), new DbParameterDescriptor("p2", startPeriod), new DbParameterDescriptor("p3", endPeriod));
                    if (resultObj != null && resultObj != DBNull.Value)
                    {
                        planService += Convert.ToDecimal(resultObj);
                    }

                    usdObj = db.ExecQuery(string.Format(planServiceOutsideIncome, 840), QueryResultTypes.Scalar,
                        new DbParameterDescriptor("p0", row["ID"]), new DbParameterDescriptor("p1", calculationParams.FormDate), new DbParameterDescriptor("p2", startPeriod), new DbParameterDescriptor("p3", endPeriod));
                    if (usdObj != null && usdObj != DBNull.Value)
                    {
                        planService += Convert.ToDecimal(usdObj) * calculationParams.UsdRate;
                    }

                    eurObj = db.ExecQuery(string.Format(planServiceOutsideIncome, 978), QueryResultTypes.Scalar,
                        new DbParameterDescriptor("p0", row["ID"]), new DbParameterDescriptor("p1", calculationParams.FormDate), new DbParameterDescriptor("p2", startPeriod), new DbParameterDescriptor("p3", endPeriod));
                    if (eurObj != null && eurObj != DBNull.Value)
                    {
                        planService += Convert.ToDecimal(eurObj) * calculationParams.EurRate;
                    }
                }
                else
                {
                    // The single-estimate variant omits the EstimtDate filter and FormDate, so it
                    // takes three parameters instead of four.
                    string planServiceRurIncome = @"select Sum(sum) from t_S_PlanServiceCI where RefCreditInc = ?
                        and (EndDate between ? and ?) and 
                        RefOKV in (select id from d_OKV_Currency where Code = 643)";
                    string planServiceOutsideIncome = @"select Sum(CurrencySum) from t_S_PlanServiceCI where RefCreditInc = ?
                        and (EndDate between ? and ?) and 
                        RefOKV in (select id from d_OKV_Currency where Code = {0})";

                    resultObj = db.ExecQuery(planServiceRurIncome, QueryResultTypes.Scalar,
                        new DbParameterDescriptor("p0", row["ID"]), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
                    if (resultObj != null && resultObj != DBNull.Value)
                    {
                        planService += Convert.ToDecimal(resultObj);
                    }

                    // Foreign-currency amounts come from CurrencySum converted with the rate from
                    // the parameters, as in GetPlanDebt.
                    usdObj = db.ExecQuery(string.Format(planServiceOutsideIncome, 840), QueryResultTypes.Scalar,
                        new DbParameterDescriptor("p0", row["ID"]), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
                    if (usdObj != null && usdObj != DBNull.Value)
                    {
                        planService += Convert.ToDecimal(usdObj) * calculationParams.UsdRate;
                    }

                    eurObj = db.ExecQuery(string.Format(planServiceOutsideIncome, 978), QueryResultTypes.Scalar,
                        new DbParameterDescriptor("p0", row["ID"]), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
                    if (eurObj != null && eurObj != DBNull.Value)
                    {
                        planService += Convert.ToDecimal(eurObj) * calculationParams.EurRate;
                    }
                }
            }
            // Capital service plans of variant 0 or PlaningVariant with status 1 are added once,
            // outside the per-credit loop.
            string planServiceRurCap = @"select Sum(sum) from t_S_CPPlanService where RefCap in
                    (select id from f_S_Capital where (RefVariant = 0 or RefVariant = ?) and RefStatusPlan = 1) and (EndDate between ? and ?)";
            object resultObj1 = db.ExecQuery(planServiceRurCap, QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
            if (resultObj1 != null && resultObj1 != DBNull.Value)
            {
                planService += Convert.ToDecimal(resultObj1);
            }
            // Same OKTMO check and the same query text as the subtraction in GetPlanDebt.
            if (oktmo == "78 000 000")
            {
                string planServiceSPBBudget = @"select Sum(fact.ChargeSum) from t_S_CPPlanDebt plans, t_S_CPFactService fact where 
                    plans.RefCap = fact.RefCap and
                    plans.RefCap in (select id from f_S_Capital where (RefVariant = 0 or RefVariant = ?) and RefStatusPlan = 1) and
                    (plans.EndDate between ? and ?) and fact.RefTypeSum = 9";
                resultObj1 = db.ExecQuery(planServiceSPBBudget, QueryResultTypes.Scalar,
                    new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
                if (resultObj1 != null && resultObj1 != DBNull.Value)
                {
                    // The amount is added here, offsetting the subtraction in GetPlanDebt within
                    // ConsPlan.
                    planService += Convert.ToDecimal(resultObj1);
                }
            }
            return planService;
        }

        /// <summary>
        /// Sums planned guarantee amounts with EndDate in the range, for guarantees of variant 0 or
        /// PlaningVariant with status 0 or 5. Code 643 is taken from sum as it is. Codes 840 and
        /// 978 come from CurrencySum converted with UsdRate and EurRate. Each part that is null
        /// adds 0.
        /// </summary>
        private decimal GetContLiability(DdeCalculationParams calculationParams, DateTime startPeriod, DateTime endPeriod, IDatabase db)
        {
            string debtRurIncome = @"select Sum(sum) from t_S_PlanAttractGrnt where RefGrnt in 
                (select id from f_S_Guarantissued where (RefVariant = 0 or RefVariant = ?) and (RefSStatusPlan = 0 or RefSStatusPlan = 5)) and
                (EndDate between ? and ?) and RefOKV in (select id from d_OKV_Currency where Code = 643)";
            string debtOutside = @"select Sum(CurrencySum) from t_S_PlanAttractGrnt where RefGrnt in 
                (select id from f_S_Guarantissued where (RefVariant = 0 or RefVariant = ?) and (RefSStatusPlan = 0 or RefSStatusPlan = 5)) and
                (EndDate between ? and ?) and RefOKV in (select id from d_OKV_Currency where Code = {0})";

            object debtRurIncomeObj = db.ExecQuery(debtRurIncome, QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));

            decimal contLiability = 0;
            if (debtRurIncomeObj != null && debtRurIncomeObj != DBNull.Value)
            {
                contLiability += Convert.ToDecimal(debtRurIncomeObj);
            }

            object debtUsdObj = db.ExecQuery(string.Format(debtOutside, 840), QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
            if (debtUsdObj != null && debtUsdObj != DBNull.Value)
            {
                contLiability += Convert.ToDecimal(debtUsdObj) * calculationParams.UsdRate;
            }

            object debtEurObj = db.ExecQuery(string.Format(debtOutside, 978), QueryResultTypes.Scalar,
                new DbParameterDescriptor("p0", calculationParams.PlaningVariant), new DbParameterDescriptor("p1", startPeriod), new DbParameterDescriptor("p2", endPeriod));
            if (debtEurObj != null && debtEurObj != DBNull.Value)
            {
                contLiability += Convert.ToDecimal(debtEurObj) * calculationParams.EurRate;
            }

            return contLiability;
        }

        /// <summary>
        /// Returns the first element of the constant data found by name, as text, or an empty
        /// string when the lookup returns null.
        /// </summary>
        private string GetConstCode(string constName)
        {
            object[] constData = finSourcesRererencesUtils.GetConstDataByName(constName);
            if (constData == null)
            {
                return string.Empty;
            }

            // Looks the constant up a second time and takes element 0. An empty array would throw
            // IndexOutOfRangeException here.
            return finSourcesRererencesUtils.GetConstDataByName(constName)[0].ToString();
        }
	}
}
