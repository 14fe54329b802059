/*
 * Builds the finance-source rows of two destination tables from guarantee and credit records held
 * in the same warehouse database. TransfertFinSourceData first deletes the destination rows
 * flagged FromFinSource = 1 in both tables. It then rebuilds guarantees and then credits; each
 * transfer step opens its own IDatabase and IDataUpdater, fills an empty destination DataTable,
 * appends one row per source record whose dates reach the calculation year, and saves the table
 * with a single Update. For each kept record, a chain of scalar SUM queries yields year-to-date
 * flows and balances as of the report date; the queries are built from constant templates, with
 * the record ID formatted in and the dates bound to the ? markers. Guarantees with a currency code
 * other than -1 are converted through the exchange-rate table, while credits and code -1
 * guarantees use stored sums directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.Common;
using CommonServiceLocator;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook
{
	/// <summary>
	/// Holds no state besides the scheme, so one instance can run several transfers; every public
	/// method opens and disposes its own database object and updater.
	/// </summary>
	public class TransfertDataService
	{
		#region Запросы для гарантий
		/// <summary>
		/// Currency-guarantee flow template: multiplies each principal-attraction fact dated within
		/// the ? to ? range by the rate of currency {1} fixed on the latest DateFixing not after
		/// that fact's own date, then sums. {0} is the guarantee ID and {1} the currency code,
		/// filled by string.Format, and the two ? markers take p0 and p1 in order. When no rows
		/// match, SUM gives NULL, which callers receive as DBNull and skip.
		/// </summary>
		private const string upDebtCurrency = "select Sum(exch.ExchangeRate*factAttract.CurrencySum) " +
			"from t_S_FactAttractPrGrnt factAttract, d_S_ExchangeRate exch " +
			"where factAttract.RefGrnt = {0} " +
			"and factAttract.FactDate BETWEEN ? and ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= factAttract.FactDate and RefOKV = {1}))";
		/// <summary>
		/// Same per-date conversion for planned service rows whose EndDate falls in the range.
		/// CurrencySum, CurrencyMargin and CurrencyCommission are COALESCEd to zero first, because
		/// in SQL one NULL term makes that row's total NULL and SUM would then drop the whole row.
		/// </summary>
		private const string upServiceCurrency = "select Sum(exch.ExchangeRate*(COALESCE(planService.CurrencySum, 0) + COALESCE(planService.CurrencyMargin, 0) + " +
			"COALESCE(planService.CurrencyCommission, 0))) " +
			"from t_S_PlanServicePrGrnt planService, d_S_ExchangeRate exch " +
			"where planService.RefGrnt = {0} " +
			"and planService.EndDate BETWEEN ? and ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= planService.EndDate and RefOKV = {1}))";
		/// <summary>
		/// Principal repayment facts in the range, converted per fact date; the caller adds this
		/// and downDebtCurrency2 into one figure.
		/// </summary>
		private const string downDebtCurrency1 = "select Sum(exch.ExchangeRate*factDebt.CurrencySum) " +
			"from t_S_FactDebtPrGrnt factDebt, d_S_ExchangeRate exch " +
			"where factDebt.RefGrnt = {0} " +
			"and factDebt.FactDate BETWEEN ? and ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= factDebt.FactDate and RefOKV = {1}))";
		/// <summary>
		/// Same as downDebtCurrency1 but over guarantee attraction facts with RefTypSum = 1 only;
		/// downServiceCurrency2 takes codes 2 through 7, so no fact is counted in both.
		/// </summary>
		private const string downDebtCurrency2 = "select Sum(exch.ExchangeRate*factGrnt.CurrencySum) " +
			"from t_S_FactAttractGrnt factGrnt, d_S_ExchangeRate exch " +
			"where factGrnt.RefGrnt = {0} " +
			"and factGrnt.RefTypSum = 1 " +
			"and factGrnt.FactDate BETWEEN ? and ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= factGrnt.FactDate and RefOKV = {1}))";
		/// <summary>
		/// Paid-percent facts in the range, converted per fact date, with the three amount columns
		/// COALESCEd as in upServiceCurrency.
		/// </summary>
		private const string downServiceCurrency1 = "select Sum(exch.ExchangeRate*(COALESCE(factService.CurrencySum, 0) + COALESCE(factService.CurrencyMargin, 0) + " +
			"COALESCE(factService.CurrencyCommission, 0))) " +
			"from t_S_FactPercentPrGrnt factService, d_S_ExchangeRate exch " +
			"where factService.RefGrnt = {0} " +
			"and factService.FactDate BETWEEN ? and ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= factService.FactDate and RefOKV = {1}))";
		/// <summary>
		/// Guarantee attraction facts with RefTypSum between 2 and 7 inclusive, converted per fact
		/// date; the caller adds the result to downServiceCurrency1.
		/// </summary>
		private const string downServiceCurrency2 = "select Sum(exch.ExchangeRate*factGrnt.CurrencySum) " +
			"from t_S_FactAttractGrnt factGrnt, d_S_ExchangeRate exch " +
			"where factGrnt.RefGrnt = {0} " +
			"and factGrnt.RefTypSum BETWEEN 2 and 7 " +
			"and factGrnt.FactDate BETWEEN ? and ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= factGrnt.FactDate " +
				" and RefOKV = {1}))";
		/// <summary>
		/// Guarantee attraction facts of any RefTypSum in the range, so its total spans the code-1
		/// rows of downDebtCurrency2, the code 2-7 rows of downServiceCurrency2 and any other
		/// codes.
		/// </summary>
		private const string downGuarantCurency = "select Sum(exch.ExchangeRate*factGrnt.CurrencySum) " +
			"from t_S_FactAttractGrnt factGrnt, d_S_ExchangeRate exch " +
			"where factGrnt.RefGrnt = {0} " +
			"and factGrnt.FactDate BETWEEN ? and ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= factGrnt.FactDate and RefOKV = {1}))";
		/// <summary>
		/// Balance-side template: sums facts up to the first ? marker, but converts all of them at
		/// one rate, the one fixed on the latest DateFixing not after the second ? marker. Callers
		/// bind both markers to the report date, so balances are valued at the report-date rate. If
		/// no rate exists on or before that date, the ID subquery finds nothing, no row matches,
		/// and the NULL result is read as zero.
		/// </summary>
		private const string capitalDebtCurrency1 = "select Sum(exch.ExchangeRate*factPrinc.CurrencySum) " +
			"from t_S_FactAttractPrGrnt factPrinc, d_S_ExchangeRate exch " +
			"where factPrinc.RefGrnt = {0} " +
			"and factPrinc.FactDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Principal repaid up to the report date at the report-date rate; subtracted from
		/// capitalDebtCurrency1.
		/// </summary>
		private const string capitalDebtCurrency2 = "select Sum(exch.ExchangeRate*factDebt.CurrencySum) " +
			"from t_S_FactDebtPrGrnt factDebt, d_S_ExchangeRate exch " +
			"where factDebt.RefGrnt = {0} " +
			"and factDebt.FactDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Code-1 guarantee attraction facts up to the report date at the report-date rate; also
		/// subtracted from the capital balance.
		/// </summary>
		private const string capitalDebtCurrency3 = "select Sum(exch.ExchangeRate*factGrnt.CurrencySum) " +
			"from t_S_FactAttractGrnt factGrnt, d_S_ExchangeRate exch " +
			"where factGrnt.RefGrnt = {0} " +
			"and factGrnt.RefTypSum = 1 " +
			"and factGrnt.FactDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Planned service due by the report date, all three amount columns included, at the
		/// report-date rate; the starting figure of the currency service balance.
		/// </summary>
		private const string serviceDebtCurrency1 = "select Sum(exch.ExchangeRate*(COALESCE(planService.CurrencySum, 0) + COALESCE(planService.CurrencyMargin, 0) + " +
			"COALESCE(planService.CurrencyCommission, 0))) " +
			"from t_S_PlanServicePrGrnt planService, d_S_ExchangeRate exch " +
			"where planService.RefGrnt = {0} " +
			"and planService.EndDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Paid percents up to the report date at the report-date rate; subtracted from
		/// serviceDebtCurrency1.
		/// </summary>
		private const string serviceDebtCurrency2 = "select Sum(exch.ExchangeRate*(COALESCE(factService.CurrencySum, 0) + COALESCE(factService.CurrencyMargin, 0) + " +
			"COALESCE(factService.CurrencyCommission, 0))) " +
			"from t_S_FactPercentPrGrnt factService, d_S_ExchangeRate exch " +
			"where factService.RefGrnt = {0} " +
			"and factService.FactDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Code 2-7 guarantee attraction facts up to the report date; also subtracted from the
		/// service balance.
		/// </summary>
		private const string serviceDebtCurrency3 = "select Sum(exch.ExchangeRate*factGrnt.CurrencySum) " +
			"from t_S_FactAttractGrnt factGrnt, d_S_ExchangeRate exch " +
			"where factGrnt.RefGrnt = {0} " +
			"and factGrnt.RefTypSum BETWEEN 2 and 7 " +
			"and factGrnt.FactDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? " +
				" and RefOKV = {1}))";
		/// <summary>
		/// Planned principal repayments with EndDate up to the report date, converted at the
		/// report-date rate.
		/// </summary>
		private const string stalePrincipalDebtCurrency1 = "select Sum(exch.ExchangeRate*planDebt.CurrencySum) " +
			"from t_S_PlanDebtPrGrnt planDebt, d_S_ExchangeRate exch " +
			"where planDebt.RefGrnt = {0} " +
			"and planDebt.EndDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Same planned-service total as serviceDebtCurrency1; GetCurrencyGuaranteeRow starts the
		/// stale principal figure from it.
		/// </summary>
		private const string stalePrincipalDebtCurrency2 = "select Sum(exch.ExchangeRate*(COALESCE(planService.CurrencySum, 0) + COALESCE(planService.CurrencyMargin, 0) + " +
			"COALESCE(planService.CurrencyCommission, 0))) " +
			"from t_S_PlanServicePrGrnt planService, d_S_ExchangeRate exch " +
			"where planService.RefGrnt = {0} " +
			"and planService.EndDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Principal repaid up to the report date, converted at the report-date rate.
		/// </summary>
		private const string stalePrincipalDebtCurrency3 = "select Sum(exch.ExchangeRate*factDebt.CurrencySum) " +
			"from t_S_FactDebtPrGrnt factDebt, d_S_ExchangeRate exch " +
			"where factDebt.RefGrnt = {0} " +
			"and factDebt.FactDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Paid percents up to the report date with COALESCEd parts; the caller subtracts it from
		/// stalePrincipalDebtCurrency2.
		/// </summary>
		private const string stalePrincipalDebtCurrency4 = "select Sum(exch.ExchangeRate*(COALESCE(factService.CurrencySum, 0) + COALESCE(factService.CurrencyMargin, 0) + " +
			"COALESCE(factService.CurrencyCommission, 0))) " +
			"from t_S_FactPercentPrGrnt factService, d_S_ExchangeRate exch " +
			"where factService.RefGrnt = {0} " +
			"and factService.FactDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Planned code 2-7 guarantee attraction rows due by the report date, converted at the
		/// report-date rate; the starting figure of the stale guarantee debt.
		/// </summary>
		private const string staleGarantDebtCurrency1 = "select Sum(exch.ExchangeRate*planGrnt.CurrencySum) " +
			"from t_S_PlanAttractGrnt planGrnt, d_S_ExchangeRate exch " +
			"where planGrnt.RefGrnt = {0} " +
			"and planGrnt.RefTypSum BETWEEN 2 and 7 " +
			"and planGrnt.EndDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? " +
				" and RefOKV = {1}))";
		/// <summary>
		/// Actual code 2-7 guarantee attraction facts up to the report date; subtracted from
		/// staleGarantDebtCurrency1.
		/// </summary>
		private const string staleGarantDebtCurrency2 = "select Sum(exch.ExchangeRate*factGrnt.CurrencySum) " +
			"from t_S_FactAttractGrnt factGrnt, d_S_ExchangeRate exch " +
			"where factGrnt.RefGrnt = {0} " +
			"and factGrnt.RefTypSum BETWEEN 2 and 7 " +
			"and factGrnt.FactDate <= ? " +
			"and exch.ID = (select ID from d_S_ExchangeRate where RefOKV = {1} and DateFixing = " +
				"(select Max(DateFixing) from d_S_ExchangeRate where DateFixing <= ? and RefOKV = {1}))";
		/// <summary>
		/// Non-currency templates from here on read the Sum columns directly and bind only dates,
		/// with {0} still the guarantee ID; this one sums principal repayments in the range.
		/// </summary>
		private const string downDebt1 = "select Sum(factDebt.Sum) from t_S_FactDebtPrGrnt factDebt " +
			"where factDebt.RefGrnt = {0} and factDebt.FactDate BETWEEN ? and ?";
		/// <summary>
		/// Code-1 guarantee attraction facts in the range; added to downDebt1 by the caller.
		/// </summary>
		private const string downDebt2 = "select Sum(factGrnt.Sum) from t_S_FactAttractGrnt factGrnt " +
			"where factGrnt.RefGrnt = {0} and factGrnt.RefTypSum = 1 " +
			"and factGrnt.FactDate BETWEEN ? and ?";
		/// <summary>
		/// Paid percents in the range, with Sum, Margin and Commission COALESCEd so that one
		/// missing part does not drop the row.
		/// </summary>
		private const string downService1 = "select Sum(COALESCE(factService.Sum, 0) + COALESCE(factService.Margin, 0) + COALESCE(factService.Commission, 0)) " +
			"from t_S_FactPercentPrGrnt factService where factService.RefGrnt = {0} and " +
			"factService.FactDate BETWEEN ? and ?";
		/// <summary>
		/// Code 2-7 guarantee attraction facts in the range; added to downService1.
		/// </summary>
		private const string downService2 = "select Sum(factGrnt.Sum) from t_S_FactAttractGrnt factGrnt where factGrnt.RefGrnt = {0} and " +
			"factGrnt.RefTypSum BETWEEN 2 and 7 and factGrnt.FactDate BETWEEN ? and ?";
		/// <summary>
		/// Guarantee attraction facts in the range, regardless of RefTypSum.
		/// </summary>
		private const string downGuarantQuery = "select Sum(factGrnt.Sum) from t_S_FactAttractGrnt factGrnt " +
			"where factGrnt.RefGrnt = {0} and factGrnt.FactDate BETWEEN ? and ?";
		/// <summary>
		/// Total contracted principal of the guarantee; it has no date filter and no ? marker, so
		/// the caller binds no parameter.
		/// </summary>
		private const string capitalDebtQuery1 = "select Sum(principalContr.Sum) from t_S_PrincipalContrGrnt principalContr " +
			"where principalContr.RefGrnt = {0}";
		/// <summary>
		/// Principal repaid up to the report date; subtracted from capitalDebtQuery1.
		/// </summary>
		private const string capitalDebtQuery2 = "select Sum(factDebt.Sum) from t_S_FactDebtPrGrnt factDebt " +
			"where factDebt.RefGrnt = {0} and factDebt.FactDate <= ?";
		/// <summary>
		/// Planned service over all dates, Sum column only; GetGuaranteeRow treats a NULL result as
		/// having no service plan at all.
		/// </summary>
		private const string serviceDebt1 = "select Sum(planService.Sum) from t_S_PlanServicePrGrnt planService where planService.RefGrnt = {0}";
		/// <summary>
		/// Paid percents up to the report date, three columns COALESCEd; read only when
		/// serviceDebt1 returned a value.
		/// </summary>
		private const string serviceDebt2 = "select Sum(COALESCE(factService.Sum, 0) + COALESCE(factService.Margin, 0) + COALESCE(factService.Commission, 0)) from t_S_FactPercentPrGrnt factService " +
			"where factService.RefGrnt = {0} and factService.FactDate <= ?";
		/// <summary>
		/// Planned service due by the report date, with all three amount columns.
		/// </summary>
		private const string stalePrincipalDebt1 = "select Sum(COALESCE(planService.Sum, 0) + COALESCE(planService.Margin, 0) + COALESCE(planService.Commission, 0)) " +
			"from t_S_PlanServicePrGrnt planService where " +
			"planService.RefGrnt = {0} and planService.EndDate <= ?";
		/// <summary>
		/// Paid percents up to the report date; subtracted from stalePrincipalDebt1.
		/// </summary>
		private const string stalePrincipalDebt2 = "select Sum(COALESCE(factService.Sum, 0) + COALESCE(factService.Margin, 0) + COALESCE(factService.Commission, 0)) from t_S_FactPercentPrGrnt factService " +
			"where factService.RefGrnt = {0} and factService.FactDate <= ?";
		/// <summary>
		/// Planned code 2-7 guarantee attraction rows due by the report date.
		/// </summary>
		private const string staleGarantDebt1 = "select Sum(planGrnt.Sum) from t_S_PlanAttractGrnt planGrnt where planGrnt.RefGrnt = {0} " +
			"and planGrnt.RefTypSum BETWEEN 2 and 7 and planGrnt.EndDate <= ?";
		/// <summary>
		/// Actual code 2-7 guarantee attraction facts up to the report date; subtracted from
		/// staleGarantDebt1.
		/// </summary>
		private const string staleGarantDebt2 = "select Sum(factGrnt.Sum) from t_S_FactAttractGrnt factGrnt where factGrnt.RefGrnt = {0} and " +
			"factGrnt.RefTypSum BETWEEN 2 and 7 and factGrnt.FactDate <= ?";
		#endregion
		/// <summary>
		/// Supplies the warehouse database and the entity lookup by name; set once in a constructor
		/// and read by every transfer step.
		/// </summary>
		private readonly IScheme scheme;

		/// <summary>
		/// Сервис передачи данных на витрину
		/// </summary>
		public TransfertDataService() : this(ServiceLocator.Current.GetInstance<IScheme>())
		{
		}

		/// <summary>
		/// Takes the scheme from the caller instead of the service locator; nothing checks it for
		/// null, so a null scheme fails only at the first transfer call.
		/// </summary>
		public TransfertDataService(IScheme scheme)
		{
			this.scheme = scheme;
		}

		#region Функции трансфера данных на витрину
		/// <summary>
		/// Перенос информации по гарантиям и кредитам
		/// </summary>
		/// <param name="calculateDate">Дата таблицы дебиторки/кредиторки</param>
		/// <param name="transfertYear">Год загрузки данных</param>
		/// <param name="currentVariantId">Текущий вариант</param>
		/// <param name="currentSourceId">Текущий источник данных</param>
		/// <param name="currentRegion">Текущая территория</param>
		public void TransfertFinSourceData(DateTime calculateDate, int transfertYear, int currentVariantId,
			int currentSourceId, int currentRegion)
		{
			// Order matters here. The delete removes the FromFinSource = 1 rows in both
			// destination tables, and the two steps after it write rows with that same flag, so
			// deleting afterwards would wipe this run's output. Rerunning the whole method
			// therefore replaces earlier finance-source rows instead of adding beside them.
			DeletePrevData();
			GuaranteeTransfert(calculateDate, transfertYear, currentVariantId, currentSourceId, currentRegion);
			// Credits run after guarantees; the two steps write to different destination entities
			// and share nothing but the parameters.
			CreditPlaningDataTransfert(calculateDate, transfertYear, currentVariantId, currentSourceId, currentRegion);
		}

        /// <summary>
        /// Удаление прежних данных из таблицы
        /// </summary>
        private void DeletePrevData()
        {
            // Both deletes run through one database object that is disposed at the end of the
            // block.
            using (IDatabase dbDestination = scheme.SchemeDWH.DB)
            {
                // The two entities are found by fixed names, the same names the transfer steps use
                // for their destinations; FullDBName supplies the table name for each delete.
                IEntity creditGrantees = scheme.RootPackage.FindEntityByName("43c55c92-c819-4e0b-95a1-3b941bc2789f");
                IEntity guarantees = scheme.RootPackage.FindEntityByName("6930d45e-89a3-4f28-b1c4-b28502593750");

                // Only rows flagged FromFinSource = 1 are removed; destination rows with any other
                // flag value stay.
                string deleteExpression = string.Format("delete from {0} where FromFinSource = 1", creditGrantees.FullDBName);
                dbDestination.ExecQuery(deleteExpression, QueryResultTypes.NonQuery);
                deleteExpression = string.Format("delete from {0} where FromFinSource = 1", guarantees.FullDBName);
                dbDestination.ExecQuery(deleteExpression, QueryResultTypes.NonQuery);
            }
        }

		/// <summary>
		/// Трансферт информации по гарантиям
		/// </summary>
		public void GuaranteeTransfert(DateTime calculateDate, int currentYear, int currentVariantId,
			int currentSourceId, int currentRegion)
		{
            // Source query: each guarantee with RefVariant 0 or -2, joined to its contract type. A
            // guarantee whose RefTypeContract has no matching type row is dropped by the join. ID
            // drives the per-guarantee queries; the other columns are copied or tested below.
            string selectAllGuaranteeQuery = "select guarantee.ID, guarantee.RegNum, creditType.Name, guarantee.Num, " +
                    "guarantee.StartDate, guarantee.EndDate, guarantee.RenewalDate, guarantee.RegDate, guarantee.Occasion, " +
                    "guarantee.RefOrganizations, guarantee.RefOrganizationsPlan3, guarantee.Sum, guarantee.CurrencySum, guarantee.DebtSum, " +
                    "guarantee.RefOKV, guarantee.Regress, guarantee.Recourse, guarantee.DateDoc, guarantee.GuarantPeriod, " +
                    "guarantee.Antecedent, guarantee.Antecedent, guarantee.RefTypeContract " +
					"from f_S_Guarantissued guarantee, d_S_TypeContract creditType " +
                    "where guarantee.RefTypeContract = creditType.ID and (guarantee.RefVariant = 0 or guarantee.RefVariant = -2) ";

			using (IDatabase dbDestination = scheme.SchemeDWH.DB)
			{
                IEntity guaranteeIssued = scheme.RootPackage.FindEntityByName("6930d45e-89a3-4f28-b1c4-b28502593750");
				// A filter of 1 = 2 matches no row, so Fill yields an empty table with the
				// destination's columns. NewRow then builds rows with those columns, and every row
				// present at Update was added by this loop.
				IDataUpdater updater = guaranteeIssued.GetDataUpdater("1 = 2", null, null);

				try
				{
					DataTable destinationTable = new DataTable();
					updater.Fill(ref destinationTable);
					// The whole source set is loaded at once; the per-guarantee queries below run
					// on the same database object while it is being iterated.
					DataTable guaranteeIssueTable = (DataTable)dbDestination.ExecQuery(selectAllGuaranteeQuery, QueryResultTypes.DataTable);
					// Contract amendments dated on or before the calculation date with BaseDoc =
					// 0, oldest first; {0} is the guarantee ID and the single ? takes p0.
					string selectContractQuery = "select NumberContract, DataContract " +
						"from t_S_ListContractGrnt where RefGrnt = {0} and DataContract <= ? and BaseDoc = 0 order by DataContract ASC";

					foreach (DataRow guaranteeIssueRow in guaranteeIssueTable.Rows)
					{
						// StartDate must be non-null: Convert.ToDateTime throws on DBNull, which
						// ends the method before Update, so no guarantee row from this run is
						// saved.
						DateTime guaranteeStartDate = Convert.ToDateTime(guaranteeIssueRow["StartDate"]);
						DateTime guaranteeEndDate = DateTime.MinValue;
                        // RenewalDate wins over EndDate when it parses. A DBNull value turns into
                        // an empty string, TryParse fails, and EndDate is tried next. If that also
                        // fails, TryParse leaves DateTime.MinValue, whose year 1 fails the year
                        // test below, so the guarantee is skipped.
                        if (!DateTime.TryParse(guaranteeIssueRow["RenewalDate"].ToString(), out guaranteeEndDate))
                            DateTime.TryParse(guaranteeIssueRow["EndDate"].ToString(), out guaranteeEndDate);
						
                        // Keeps guarantees that started by the calculation date and whose end year
                        // is not before the calculation year. Only the year of the end is
                        // compared, so a guarantee ending in March still passes for an October
                        // calculation date of the same year.
                        if (guaranteeStartDate <= calculateDate && guaranteeEndDate.Year >= calculateDate.Year)
						{
							// Reads all collateral names of the guarantee, to be joined with "; ";
							// with no collateral rows, the join gives an empty string.
							DataTable colleterallsTable = (DataTable)dbDestination.ExecQuery(string.Format("select Name from t_S_CollateralGrnt where RefGrnt = {0}",
								guaranteeIssueRow["ID"]), QueryResultTypes.DataTable);
							string[] colleterallsNames = new string[colleterallsTable.Rows.Count];
							for (int i = 0; i <= colleterallsTable.Rows.Count - 1; i++)
								colleterallsNames[i] = colleterallsTable.Rows[i][0].ToString();

							string colleteralName = string.Join("; ", colleterallsNames);
							// RefOKV must be non-null; it chooses both the Sum source and the
							// filler method below.
							int refOKV = Convert.ToInt32(guaranteeIssueRow["RefOKV"]);

							List<string> contractNumberList = new List<string>();
							// Each amendment becomes "№ number от date", with the date in the
							// current culture's short format; the list is later joined into
							// FurtherConvention.
							DataTable contractDataTable = (DataTable)dbDestination.ExecQuery(
								string.Format(selectContractQuery, guaranteeIssueRow["ID"]),
								QueryResultTypes.DataTable, new DbParameterDescriptor("p0", calculateDate));
							foreach (DataRow row in contractDataTable.Rows)
								contractNumberList.Add(string.Format("№ {0} от {1}", row[0], Convert.ToDateTime(row[1]).ToShortDateString()));

							DataRow destinationRow = destinationTable.NewRow();
							destinationRow.BeginEdit();

							// Variant, source and region come from the caller, and TaskID and
							// PumpID are fixed at -1 for each guarantee row.
							destinationRow["RefVariant"] = currentVariantId;
							destinationRow["SourceID"] = currentSourceId;
							destinationRow["TaskID"] = -1;
							destinationRow["PumpID"] = -1;
							destinationRow["RefRegion"] = currentRegion;

							destinationRow["RegNum"] = guaranteeIssueRow["RegNum"];
							destinationRow["Num"] = guaranteeIssueRow["Num"];
							destinationRow["Occasion"] = guaranteeIssueRow["Occasion"];
							// DateDoc takes the registration date as a short date string, or
							// DBNull when RegDate is null.
							destinationRow["DateDoc"] = guaranteeIssueRow.IsNull("RegDate") ? (object)DBNull.Value : Convert.ToDateTime(guaranteeIssueRow["RegDate"]).ToShortDateString();
							// A currency code of -1 takes the Sum column; any other code takes
							// CurrencySum. GetGuaranteeRow later reads this cell back as the
							// guarantee total, so this line must stay before the filler call.
							destinationRow["Sum"] = refOKV == -1 ? guaranteeIssueRow["Sum"] : guaranteeIssueRow["CurrencySum"];						
							// Regress is filled from the Recourse column, not from the Regress
							// column selected above.
							destinationRow["Regress"] = guaranteeIssueRow["Recourse"];
							destinationRow["Collateral"] = colleteralName;
							destinationRow["FurtherConvention"] = string.Join("; ", contractNumberList.ToArray());

							destinationRow["StartDate"] = Convert.ToDateTime(guaranteeIssueRow["StartDate"]).ToShortDateString();
                            // EndDate is written from the EndDate column even when the filter used
                            // RenewalDate; a null EndDate makes Convert.ToDateTime throw here.
                            destinationRow["EndDate"] = Convert.ToDateTime(guaranteeIssueRow["EndDate"]).ToShortDateString();
							destinationRow["RefOrganizations"] = guaranteeIssueRow["RefOrganizations"];
							destinationRow["RefOrganizationsPlan3"] = guaranteeIssueRow["RefOrganizationsPlan3"];
							destinationRow["refOKV"] = refOKV;
							destinationRow["RefTypeContract"] = guaranteeIssueRow["RefTypeContract"];
							// DeletePrevData uses this flag on the next run to find the rows
							// written now.
							destinationRow["FromFinSource"] = 1;

							// Both fillers write the same debt columns but compute them
							// differently: the -1 path uses stored sums and caps them against
							// DebtSum, while the other path converts currency amounts through
							// exchange rates.
							if (refOKV == -1)
								GetGuaranteeRow(guaranteeIssueRow["ID"], Convert.ToDecimal(guaranteeIssueRow["DebtSum"]), destinationRow, calculateDate, currentYear, dbDestination);
							else
								GetCurrencyGuaranteeRow(guaranteeIssueRow["ID"], destinationRow, refOKV, calculateDate, currentYear, dbDestination);
							
							// This runs after the filler, so the zero replaces the
							// StalePrincipalDebt value that either filler computed.
							destinationRow["StalePrincipalDebt"] = 0;

							destinationRow.EndEdit();
							destinationTable.Rows.Add(destinationRow);
						}
					}
					// One Update for the whole table, after every guarantee has been processed; an
					// exception anywhere in the loop skips it.
					updater.Update(ref destinationTable);
				}
				finally
				{
					// Disposes the updater even when Fill, a query or Update throws; the using
					// block then disposes the database object.
					if (updater != null)
						updater.Dispose();
				}
			}
		}

		/// <summary>
		/// Заполнитель валютных данных по гарантиям
		/// </summary>
		/// <param name="guaranteeID">ID гарантии в витрине</param>
		/// <param name="guaranteeRow">Строка трансфера</param>
		/// <param name="refOKV">Код валюты</param>
		/// <param name="reportDate">Дата дебиторки</param>
		/// <param name="currentYear">Текущий год</param>
		/// <param name="db">БД в которой происходит заполнение</param>
		private void GetCurrencyGuaranteeRow(object guaranteeID, DataRow guaranteeRow, int refOKV, DateTime reportDate, int currentYear, IDatabase db)
		{
			// Flows cover January 1 of currentYear through reportDate, with both ends included by
			// BETWEEN; balances take everything up to reportDate. Each scalar is DBNull when SUM
			// found no rows, and is then skipped, so the figure keeps its previous value.
			DateTime yearStart = new DateTime(currentYear, 1, 1);
			// Краткосрочная задолженность
			decimal shortTermDebt = new decimal(0);
			//По приему выполнения работ
			object objectValue = db.ExecQuery(string.Format(upDebtCurrency, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				shortTermDebt += Convert.ToDecimal(objectValue);
			//Просроченная задолженность
			decimal freezedDebt = new decimal(0);
			//По процентам с Привлечение
			objectValue = db.ExecQuery(string.Format(upServiceCurrency, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				freezedDebt += Convert.ToDecimal(objectValue);
			//Долгосрочная задолженность
			decimal longTermDebt = new decimal(0);
			//По выполнению работ
			objectValue = db.ExecQuery(string.Format(downDebtCurrency1, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				longTermDebt += Convert.ToDecimal(objectValue);
			// Both principal-side flow queries add into longTermDebt, so their order does not
			// change the total.
			objectValue = db.ExecQuery(string.Format(downDebtCurrency2, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				longTermDebt += Convert.ToDecimal(objectValue);
			//По процентам
			decimal percentTermDebt = new decimal(0);
			//По выполнению работ
			objectValue = db.ExecQuery(string.Format(downServiceCurrency1, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				percentTermDebt += Convert.ToDecimal(objectValue);
			objectValue = db.ExecQuery(string.Format(downServiceCurrency2, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				percentTermDebt += Convert.ToDecimal(objectValue);
			//Уменьшение обязательств
			decimal guarantDebt = new decimal(0);
			// This counts every RefTypSum, so it overlaps the code-1 and code 2-7 parts summed
			// above.
			objectValue = db.ExecQuery(string.Format(downGuarantCurency, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				guarantDebt += Convert.ToDecimal(objectValue);
			//Остаток долга
			decimal capitalDebt = new decimal(0);
			//Привлечение
			objectValue = db.ExecQuery(string.Format(capitalDebtCurrency1, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				capitalDebt += Convert.ToDecimal(objectValue);
			//Выполнение работ
			objectValue = db.ExecQuery(string.Format(capitalDebtCurrency2, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				capitalDebt -= Convert.ToDecimal(objectValue);
			objectValue = db.ExecQuery(string.Format(capitalDebtCurrency3, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				capitalDebt -= Convert.ToDecimal(objectValue);
			//Остаток по срочным обязательствам по уплате процентов - Услуги
			decimal serviceDebt = new decimal(0);
			// Service balance is planned service due minus paid percents minus code 2-7 attraction
			// facts; for example, 400 planned, 150 paid and 50 code 2-7 leave 200.
			objectValue = db.ExecQuery(string.Format(serviceDebtCurrency1, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				serviceDebt += Convert.ToDecimal(objectValue);
			objectValue = db.ExecQuery(string.Format(serviceDebtCurrency2, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				serviceDebt -= Convert.ToDecimal(objectValue);
			objectValue = db.ExecQuery(string.Format(serviceDebtCurrency3, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				serviceDebt -= Convert.ToDecimal(objectValue);
			//Просроченная задолженность по основному долгу
			decimal stalePrincipalDebt = new decimal(0);
			// Only the planned-service and paid-percent queries feed this figure, so it equals
			// serviceDebt before the code 2-7 subtraction; GuaranteeTransfert later sets the
			// stored column to zero.
			objectValue = db.ExecQuery(string.Format(stalePrincipalDebtCurrency2, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				stalePrincipalDebt += Convert.ToDecimal(objectValue);
			objectValue = db.ExecQuery(string.Format(stalePrincipalDebtCurrency4, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				stalePrincipalDebt -= Convert.ToDecimal(objectValue);
			//Просроченная задолженность по гарантии
			decimal staleGarantDebt = new decimal(0);
			// Planned code 2-7 amounts due by reportDate minus those actually recorded by then; a
			// negative result is kept as it is.
			objectValue = db.ExecQuery(string.Format(staleGarantDebtCurrency1, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				staleGarantDebt += Convert.ToDecimal(objectValue);
			objectValue = db.ExecQuery(string.Format(staleGarantDebtCurrency2, guaranteeID, refOKV), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				staleGarantDebt -= Convert.ToDecimal(objectValue);

			//Заполнение строки трансфера
			guaranteeRow["UpDebt"] = shortTermDebt;
			guaranteeRow["UpService"] = freezedDebt;
			// DownDebt, DownService and DownGarant receive the year-to-date repayment, percent and
			// all-type guarantee flows; GetGuaranteeRow fills these columns from different
			// figures.
			guaranteeRow["DownDebt"] = longTermDebt;
			guaranteeRow["DownService"] = percentTermDebt;
			guaranteeRow["DownGarant"] = guarantDebt;
			guaranteeRow["CapitalDebt"] = capitalDebt;
			guaranteeRow["StalePrincipalDebt"] = stalePrincipalDebt;
			guaranteeRow["StaleGarantDebt"] = staleGarantDebt;
			guaranteeRow["ServiceDebt"] = serviceDebt;
			// TotalDebt is capital plus service balance, for example 500 + 200 = 700; the stale
			// figures are not included.
			guaranteeRow["TotalDebt"] = capitalDebt + serviceDebt;
		}

		/// <summary>
		/// Заполнитель гарантийных данных по гарантиям
		/// </summary>
		/// <param name="guaranteeID">ID гарантии в витрине</param>
		/// <param name="guaranteeDebtSum">Сумма долга к уплате</param>
		/// <param name="guaranteeRow">Строка трансфера</param>
		/// <param name="reportDate">Дата дебиторки</param>
		/// <param name="currentYear">Текущий год</param>
		/// <param name="db">БД в которой происходит заполнение</param>
		private void GetGuaranteeRow(object guaranteeID, decimal guaranteeDebtSum, DataRow guaranteeRow, DateTime reportDate, int currentYear, IDatabase db)
		{
			// Uses the same date range as the currency filler, but reads amounts directly; DebtSum
			// and the Sum already written to the row bound the balances.
			DateTime yearStart = new DateTime(currentYear, 1, 1);
			// Краткосрочная задолженность
			decimal shortTermDebt = new decimal(0);
			//По выполнению работ
			object objectValue = db.ExecQuery(string.Format(downDebt1, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				shortTermDebt += Convert.ToDecimal(objectValue);
			// shortTermDebt collects principal repayments plus code-1 guarantee attraction facts
			// in the range.
			objectValue = db.ExecQuery(string.Format(downDebt2, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				shortTermDebt += Convert.ToDecimal(objectValue);
			//Просроченная задолженность
			decimal freezedDebt = new decimal(0);
			//По выполнению работ
			objectValue = db.ExecQuery(string.Format(downService1, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				freezedDebt += Convert.ToDecimal(objectValue);
			// freezedDebt collects paid percents plus code 2-7 guarantee attraction facts in the
			// range.
			objectValue = db.ExecQuery(string.Format(downService2, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				freezedDebt += Convert.ToDecimal(objectValue);
			//Долгосрочная задолженность
			decimal longTermDebt = new decimal(0);
			//За выполнение гарантии
			objectValue = db.ExecQuery(string.Format(downGuarantQuery, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", reportDate));
			if (!(objectValue is DBNull))
				longTermDebt += Convert.ToDecimal(objectValue);
			//Сумма гарантии
			decimal capitalDebt = Convert.ToDecimal(guaranteeRow["Sum"]);
			//Долг к уплате
			decimal capitalDebtWithoutStale = guaranteeDebtSum;
			//Остаток долга
			decimal outOfdateDebtSum = new decimal(0);
			// Capital balance is total contracted principal minus principal repaid by reportDate,
			// capped at DebtSum. Example: 1 000 contracted and 300 repaid give 700, which a
			// DebtSum of 600 lowers to 600. Without contract rows the balance starts at zero.
			objectValue = db.ExecQuery(string.Format(capitalDebtQuery1, guaranteeID), QueryResultTypes.Scalar);
			if (!(objectValue is DBNull))
				outOfdateDebtSum = Convert.ToDecimal(objectValue);
			objectValue = db.ExecQuery(string.Format(capitalDebtQuery2, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate));
			if (!(objectValue is DBNull))
				outOfdateDebtSum -= Convert.ToDecimal(objectValue);
			// Only the upper bound is applied; a negative balance passes unchanged.
			if (outOfdateDebtSum > capitalDebtWithoutStale)
				outOfdateDebtSum = capitalDebtWithoutStale;

			//Остаток по срочным обязательствам по уплате процентов - Услуги
			decimal serviceDebt = new decimal(0);
			// The service balance is capped at Sum minus DebtSum. With planned service, 500
			// planned and 200 paid give 300, and a Sum of 800 with a DebtSum of 600 caps it to
			// 200. When the plan query returns NULL, the paid percents are never read and the
			// balance is set to Sum minus DebtSum outright.
			objectValue = db.ExecQuery(string.Format(serviceDebt1, guaranteeID), QueryResultTypes.Scalar);
			if (!(objectValue is DBNull))
			{
				serviceDebt += Convert.ToDecimal(objectValue);
				objectValue = db.ExecQuery(string.Format(serviceDebt2, guaranteeID), QueryResultTypes.Scalar,
					new DbParameterDescriptor("p0", reportDate));
				if (!(objectValue is DBNull))
					serviceDebt -= Convert.ToDecimal(objectValue);
				if (serviceDebt > (capitalDebt - capitalDebtWithoutStale))
					serviceDebt = capitalDebt - capitalDebtWithoutStale;
			}
			else
				serviceDebt = capitalDebt - capitalDebtWithoutStale;
			//Просроченная задолженность по основному долгу
			decimal stalePrincipalDebt = new decimal(0);
			// Planned service due by reportDate minus paid percents by then, with no cap; the
			// caller later writes zero over the stored value.
			objectValue = db.ExecQuery(string.Format(stalePrincipalDebt1, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate));
			if (!(objectValue is DBNull))
				stalePrincipalDebt += Convert.ToDecimal(objectValue);
			objectValue = db.ExecQuery(string.Format(stalePrincipalDebt2, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate));
			if (!(objectValue is DBNull))
				stalePrincipalDebt -= Convert.ToDecimal(objectValue);
			//Просроченная задолженность по гарантии
			decimal staleGarantDebt = new decimal(0);
			// Planned minus actual code 2-7 guarantee attraction up to reportDate, with no cap.
			objectValue = db.ExecQuery(string.Format(staleGarantDebt1, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate));
			if (!(objectValue is DBNull))
				staleGarantDebt += Convert.ToDecimal(objectValue);
			objectValue = db.ExecQuery(string.Format(staleGarantDebt2, guaranteeID), QueryResultTypes.Scalar,
				new DbParameterDescriptor("p0", reportDate));
			if (!(objectValue is DBNull))
				staleGarantDebt -= Convert.ToDecimal(objectValue);

			//Заполнение строки трансфера
			guaranteeRow["UpDebt"] = capitalDebtWithoutStale;
			// UpDebt holds DebtSum and UpService the rest of the guarantee total, so a Sum of 800
			// with a DebtSum of 600 gives 600 and 200; the Down columns take the year-to-date
			// flows.
			guaranteeRow["UpService"] = capitalDebt - capitalDebtWithoutStale;
			guaranteeRow["DownDebt"] = shortTermDebt;
			guaranteeRow["DownService"] = freezedDebt;
			guaranteeRow["DownGarant"] = longTermDebt;
			guaranteeRow["CapitalDebt"] = outOfdateDebtSum;
			guaranteeRow["StalePrincipalDebt"] = stalePrincipalDebt;
			guaranteeRow["StaleGarantDebt"] = staleGarantDebt;
			guaranteeRow["ServiceDebt"] = serviceDebt;
			// TotalDebt adds the capped capital and service balances, for example 600 + 200 = 800.
			guaranteeRow["TotalDebt"] = outOfdateDebtSum + serviceDebt;
		}

		/// <summary>
		/// Перенос информации по кредитам
		/// </summary>
		/// <param name="periodTime">Дата таблицы дебиторки/кредиторки</param>
		/// <param name="currentYear">Год загрузки данных</param>
		/// <param name="currentVariantId">Текущий вариант</param>
		/// <param name="currentSourceId">Текущий источник данных</param>
		/// <param name="currentRegion">Текущая территория</param>
		public void CreditPlaningDataTransfert(DateTime periodTime, int currentYear, int currentVariantId, int currentSourceId, int currentRegion)
		{
			// Each filter string is appended after a trailing "and " in the source query, so it
			// must be a complete boolean SQL expression on the credit alias. Type 0 goes through
			// the Org path and type 1 through the Bud path; credits with any other RefSTypeCredit
			// are not transferred.
			TransfertOrgCredits(periodTime, currentYear, "(credit.RefSTypeCredit = 0)", currentVariantId, currentSourceId, currentRegion);
			// Both steps write to the same destination entity, each with its own updater and a
			// single Update of its own.
			TransfertBudCredits(periodTime, currentYear, "(credit.RefSTypeCredit = 1)", currentVariantId, currentSourceId, currentRegion);
		}
		
		/// <summary>
		/// Перенос информации по кредитам от юридических и физических лиц
		/// </summary>
		/// <param name="periodTime">Дата таблицы дебиторки/кредиторки</param>
		/// <param name="currentYear">Год загрузки данных</param>
		/// <param name="CreditsFilter">Фильтр кредитов</param>
		/// <param name="currentVariantId">Текущий вариант></param>
		/// <param name="currentSourceId">Текущий источник данных</param>
		/// <param name="currentRegion">Текущая территория</param>
		private void TransfertOrgCredits(DateTime periodTime, int currentYear, string CreditsFilter, int currentVariantId, int currentSourceId, int currentRegion)
		{
			// The source and contract-type entities are looked up by name so that their FullDBName
			// can be formatted into the query.
			IEntity CreditIssued = scheme.RootPackage.FindEntityByName("d3a9668b-0a65-4a6a-bca6-090768c822d0");
			IEntity contractKind = scheme.RootPackage.FindEntityByName("86eaa846-10fd-4645-adc3-ae19c3f69353");
			string selectAllCreditQueryTemplate = "select credit.ID, credit.Num, credit.RegNum, " +
				"credit.StartDate, credit.EndDate, credit.RenewalDate, credit.ContractDate, " +
				"credit.PretermDischarge, credit.Sum, credit.Occasion, credit.CreditPercent, " +
				"credit.RefSTypeCredit, credit.RefTypeContract, credit.RefOrganizations, " +
				"creditType.Name " +
				"from {0} credit, {1} creditType " +
				"where credit.RefTypeContract = creditType.ID and (RefVariant = 0 or RefVariant = -2) and ";
			// {0} becomes the credit table and {1} the contract-type table; CreditsFilter is
			// concatenated before formatting, so any braces in the filter would be read as format
			// items.
			string selectAllCreditQuery = string.Format(selectAllCreditQueryTemplate + CreditsFilter,
				CreditIssued.FullDBName, contractKind.FullDBName);

			using (IDatabase dbDestination = scheme.SchemeDWH.DB)
			{
				// January 1 of currentYear starts every year-to-date range below; balances take
				// everything up to periodTime.
				DateTime yearStart = new DateTime(currentYear, 1, 1);

				// The destination entity differs from the source entity above; the 1 = 2 filter
				// again yields an empty table with the destination's columns.
				var creditIssued = scheme.RootPackage.FindEntityByName("43c55c92-c819-4e0b-95a1-3b941bc2789f");
				IDataUpdater updater = creditIssued.GetDataUpdater("1 = 2", null, null);

				try
				{
					DataTable destinationTable = new DataTable();
					updater.Fill(ref destinationTable);

					DataTable creditIssueTable = (DataTable)dbDestination.ExecQuery(selectAllCreditQuery, QueryResultTypes.DataTable);
					foreach (DataRow creditIssueRow in creditIssueTable.Rows)
					{
						// Uses the same date filter as for guarantees: StartDate must be non-null,
						// RenewalDate takes precedence over EndDate, and only the end year is
						// compared with the year of periodTime.
						DateTime creditStartDate = Convert.ToDateTime(creditIssueRow["StartDate"]);
						DateTime creditEndDate = DateTime.MinValue;
                        if (!DateTime.TryParse(creditIssueRow["RenewalDate"].ToString(), out creditEndDate))
                            DateTime.TryParse(creditIssueRow["EndDate"].ToString(), out creditEndDate);

						if (creditStartDate <= periodTime && creditEndDate.Year >= periodTime.Year)
						{
							// Capital balance is the amount attracted up to periodTime minus the
							// amount repaid up to periodTime; for example, 1 000 attracted and 400
							// repaid leave 600.
							decimal capitalDebt = new decimal(0);
							object objectValue = dbDestination.ExecQuery(
								string.Format("select Sum(sum) from t_S_FactAttractCI where RefCreditInc = {0} and FactDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								capitalDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(
								string.Format("select Sum(sum) from t_S_FactDebtCI where RefCreditInc = {0} and FactDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								capitalDebt -= Convert.ToDecimal(objectValue);

							// Service balance is planned service due, minus paid percents, plus
							// debt penalties charged, minus debt penalties paid, plus percent
							// penalties charged, minus percent penalties paid, all up to
							// periodTime. Charges are dated by StartDate and the rest by FactDate
							// or EndDate. Example: 100 − 60 + 10 − 4 + 6 − 6 = 46.
							decimal serviceDebt = new decimal(0);
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_PlanServiceCI where RefCreditInc = {0} and EndDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt = Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPercentCI where RefCreditInc = {0} and FactDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt -= Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_ChargePenaltyDebtCI where RefCreditInc = {0} and StartDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPenaltyDebtCI where RefCreditInc = {0} and FactDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt -= Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_CIChargePenaltyPercent where RefCreditInc = {0} and StartDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPenaltyPercentCI where RefCreditInc = {0} and FactDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt -= Convert.ToDecimal(objectValue);

							// The Org path stores this balance again as StaleDebt; the Bud path
							// writes zero there instead.
							decimal staleDebt = serviceDebt;

							// Year-to-date flows run from January 1 of currentYear to periodTime
							// inclusive: principal repaid goes to Discharge, planned service plus
							// charged penalties to PlanService, and percents plus penalties paid
							// to FactService.
							decimal shortTermDebt = new decimal(0);
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactDebtCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								shortTermDebt = Convert.ToDecimal(objectValue);

							decimal freezedDebt = new decimal(0);
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_PlanServiceCI where RefCreditInc = {0} and EndDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								freezedDebt = Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_ChargePenaltyDebtCI where RefCreditInc = {0} and StartDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								freezedDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_CIChargePenaltyPercent where RefCreditInc = {0} and StartDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								freezedDebt += Convert.ToDecimal(objectValue);

							decimal percentTermDebt = new decimal(0);
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPercentCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								percentTermDebt = Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPenaltyDebtCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								percentTermDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPenaltyPercentCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								percentTermDebt += Convert.ToDecimal(objectValue);

							// Attract starts at the contract Sum and keeps it only when the credit
							// has no attraction facts at all. Once any fact exists, it becomes
							// zero, and then the year-to-date attraction total when there is one.
							decimal attract = Convert.ToDecimal(creditIssueRow["Sum"]);
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactAttractCI where RefCreditInc = {0}",
								creditIssueRow["ID"]), QueryResultTypes.Scalar);
							if (!(objectValue is DBNull))
								attract = new decimal(0);
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactAttractCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								attract = Convert.ToDecimal(objectValue);

							// Collects every repayment date of the credit, earliest first and
							// regardless of year, to be joined with "; " into FactDate; with none,
							// the join gives an empty string.
							DataTable factDateTempTable = (DataTable)dbDestination.ExecQuery(
								string.Format("select FactDate from t_S_FactDebtCI where RefCreditInc = {0} order by FactDate", creditIssueRow["ID"]),
								QueryResultTypes.DataTable);
							string[] factDateStringArray = new string[factDateTempTable.Rows.Count];
							for (int i = 0; i <= factDateTempTable.Rows.Count - 1; i++)
								factDateStringArray[i] = Convert.ToDateTime(factDateTempTable.Rows[i][0]).ToShortDateString();

							// The percent journal is loaded whole and filtered in memory:
							// DataTable.Select keeps entries charged strictly before periodTime,
							// sorted ascending, and each becomes its charge date and rate.
							DataTable creditPercentTempTable = (DataTable)dbDestination.ExecQuery(
								string.Format("select CreditPercent, ChargeDate from t_S_JournalPercentCI where RefCreditInc = {0}",
								creditIssueRow["ID"]), QueryResultTypes.DataTable);
							DataRow[] creditPercentTemprows = creditPercentTempTable.Select(string.Format("ChargeDate < '{0}'", periodTime),
								"ChargeDate ASC");
							string[] creditPercentStringArray = new string[creditPercentTemprows.Length];
							for (int i = 0; i <= creditPercentTemprows.Length - 1; i++)
								creditPercentStringArray[i] = string.Format("с {0} - {1}",
									Convert.ToDateTime(creditPercentTemprows[i]["ChargeDate"]).ToShortDateString(), creditPercentTemprows[i]["CreditPercent"]);
							// With no earlier journal entry, the contract start date and
							// CreditPercent form the single entry.
							if (creditPercentStringArray.Length == 0)
							{
								creditPercentStringArray = new string[1];
								creditPercentStringArray[0] = string.Format("c {0} - {1}",
									Convert.ToDateTime(creditIssueRow["StartDate"]).ToShortDateString(), creditIssueRow["CreditPercent"]);
							}

							// Builds the same amendment list as for guarantees, read from
							// t_S_ListContractCl by credit ID.
							List<string> contractNumberList = new List<string>();
							DataTable contractDataTable = (DataTable)dbDestination.ExecQuery(
								string.Format("select NumberContract, DataContract " +
								"from t_S_ListContractCl where RefCreditInc = {0} and DataContract <= ? and BaseDoc = 0 order by DataContract ASC",
								creditIssueRow["ID"]),
								QueryResultTypes.DataTable, new DbParameterDescriptor("p0", periodTime));
							foreach (DataRow row in contractDataTable.Rows)
								contractNumberList.Add(string.Format("№ {0} от {1}", row[0], Convert.ToDateTime(row[1]).ToShortDateString()));

							// Collateral is read as one scalar instead of joining all rows, and
							// the column is set only when that value is neither null nor DBNull.
							var colleretalsObj = dbDestination.ExecQuery(string.Format("select Name from t_S_CollateralCI where RefCreditInc = {0}",
								creditIssueRow["ID"]), QueryResultTypes.Scalar);

							DataRow destinationRow = destinationTable.NewRow();
							destinationRow.BeginEdit();

							// Credit rows take their ID from the destination entity's generator,
							// one value per row; guarantee rows leave ID unset.
							destinationRow["ID"] = creditIssued.GetGeneratorNextValue;
							destinationRow["RefVariant"] = currentVariantId;
							destinationRow["SourceID"] = currentSourceId;
							destinationRow["RefRegion"] = currentRegion;

							destinationRow["RegNum"] = creditIssueRow["RegNum"];
							destinationRow["Num"] = creditIssueRow["Num"];
							destinationRow["ContractDate"] = creditIssueRow["ContractDate"];
							destinationRow["Occasion"] = creditIssueRow["Occasion"];
							destinationRow["Sum"] = creditIssueRow["Sum"];
							destinationRow["CreditPercent"] = string.Join("; ", creditPercentStringArray);
                            if (colleretalsObj != null && colleretalsObj != DBNull.Value)
							    destinationRow["Collateral"] = colleretalsObj;
							destinationRow["FurtherConvention"] = string.Join("; ", contractNumberList.ToArray());

							// A null StartDate or EndDate is written as an empty string, since
							// DBNull.Value.ToString() returns String.Empty.
							destinationRow["StartDate"] = creditIssueRow.IsNull("StartDate")
								? DBNull.Value.ToString()
								: Convert.ToDateTime(creditIssueRow["StartDate"]).ToShortDateString();
							destinationRow["EndDate"] = creditIssueRow.IsNull("EndDate")
								? DBNull.Value.ToString()
								: Convert.ToDateTime(creditIssueRow["EndDate"]).ToShortDateString();
							destinationRow["FactDate"] = string.Join("; ", factDateStringArray); 
							destinationRow["Attract"] = attract;
							destinationRow["Discharge"] = shortTermDebt;
							destinationRow["PlanService"] = freezedDebt;
							destinationRow["FactService"] = percentTermDebt;
							destinationRow["CapitalDebt"] = capitalDebt;
							destinationRow["ServiceDebt"] = serviceDebt;
							destinationRow["StaleDebt"] = staleDebt;
							destinationRow["RefTypeCredit"] = creditIssueRow["RefSTypeCredit"];
							destinationRow["RefTypeContract"] = creditIssueRow["RefTypeContract"];
							destinationRow["RefOrganizations"] = creditIssueRow["RefOrganizations"];
							// DeletePrevData uses this flag on the next run to find these rows.
							destinationRow["FromFinSource"] = 1;
							destinationRow.EndEdit();
							destinationTable.Rows.Add(destinationRow);
						}
					}
					// Saved once after the loop, as in GuaranteeTransfert.
					updater.Update(ref destinationTable);
				}
				finally
				{
					if (updater != null)
						updater.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Перенос информации по бюджетным кредитам
		/// </summary>
		/// <param name="periodTime">Дата таблицы дебиторки/кредиторки></param>
		/// <param name="currentYear">Год загрузки данных</param>
		/// <param name="CreditsFilter">Фильтр кредитов</param>
		/// <param name="currentVariantId">Текущий вариант></param>
		/// <param name="currentSourceId">Текущий источник данных</param>
		/// <param name="currentRegion">Текущая территория</param>
		private void TransfertBudCredits(DateTime periodTime, int currentYear, string CreditsFilter, int currentVariantId, int currentSourceId, int currentRegion)
		{
			// Uses the same source and contract-type entities and the same query shape as
			// TransfertOrgCredits, but the selection adds PercentRate, read by GetBudPercent, and
			// drops PretermDischarge.
			IEntity ALBudCredit = scheme.RootPackage.FindEntityByName("d3a9668b-0a65-4a6a-bca6-090768c822d0");
			IEntity ALClassContractKind = scheme.RootPackage.FindEntityByName("86eaa846-10fd-4645-adc3-ae19c3f69353");
			string selectAllCreditQueryTemplate = "select credit.ID, credit.Num, credit.RegNum, " +
				"credit.StartDate, credit.EndDate, credit.RenewalDate, credit.ContractDate, " +
				"credit.Sum, credit.Occasion, credit.CreditPercent, credit.PercentRate, " +
				"credit.RefSTypeCredit, credit.RefTypeContract, credit.RefOrganizations, " +
				"creditType.Name " +
				"from {0} credit, {1} creditType " +
				"where credit.RefTypeContract = creditType.ID and (RefVariant = 0 or RefVariant = -2) and ";
			string selectAllCreditQuery = string.Format(selectAllCreditQueryTemplate + CreditsFilter,
				ALBudCredit.FullDBName, ALClassContractKind.FullDBName);

			using (IDatabase dbDestination = scheme.SchemeDWH.DB)
			{
				DateTime yearStart = new DateTime(currentYear, 1, 1);

				var creditIssued = scheme.RootPackage.FindEntityByName("43c55c92-c819-4e0b-95a1-3b941bc2789f");
				IDataUpdater updater = creditIssued.GetDataUpdater("1 = 2", null, null);

				try
				{
					DataTable destinationTable = new DataTable();
					updater.Fill(ref destinationTable);

					DataTable creditIssueTable = (DataTable)dbDestination.ExecQuery(selectAllCreditQuery, QueryResultTypes.DataTable);
					foreach (DataRow creditIssueRow in creditIssueTable.Rows)
					{
						DateTime creditStartDate = Convert.ToDateTime(creditIssueRow["StartDate"]);
						DateTime creditEndDate = DateTime.MinValue;
						if (!DateTime.TryParse(creditIssueRow["RenewalDate"].ToString(), out creditEndDate))
							DateTime.TryParse(creditIssueRow["EndDate"].ToString(), out creditEndDate);

						if (creditStartDate <= periodTime && creditEndDate.Year >= periodTime.Year)
						{
							decimal capitalDebt = new decimal(0);
							// Capital and service balances follow the same formulas as in
							// TransfertOrgCredits; this p0 is the only descriptor in the file
							// given an explicit DbType.DateTime.
							object objectValue = dbDestination.ExecQuery(
								string.Format("select Sum(sum) from t_S_FactAttractCI where RefCreditInc = {0} and FactDate <= ?", creditIssueRow["ID"]),
								QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime, DbType.DateTime));
							if (!(objectValue is DBNull))
								capitalDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(
								string.Format("select Sum(sum) from t_S_FactDebtCI where RefCreditInc = {0} and FactDate <= ?", creditIssueRow["ID"]),
								QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								capitalDebt -= Convert.ToDecimal(objectValue);

							decimal serviceDebt = new decimal(0);
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_PlanServiceCI where RefCreditInc = {0} and EndDate <= ?"
								, creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt = Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPercentCI where RefCreditInc = {0} and FactDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt -= Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_ChargePenaltyDebtCI where RefCreditInc = {0} and StartDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPenaltyDebtCI where RefCreditInc = {0} and FactDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt -= Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_CIChargePenaltyPercent where RefCreditInc = {0} and StartDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPenaltyPercentCI where RefCreditInc = {0} and FactDate <= ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", periodTime));
							if (!(objectValue is DBNull))
								serviceDebt -= Convert.ToDecimal(objectValue);

							// Year-to-date flows are computed exactly as in TransfertOrgCredits.
							decimal shortTermDebt = new decimal(0);
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactDebtCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								shortTermDebt = Convert.ToDecimal(objectValue);

							decimal freezedDebt = new decimal(0);
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_PlanServiceCI where RefCreditInc = {0} and EndDate between ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								freezedDebt = Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_ChargePenaltyDebtCI where RefCreditInc = {0} and StartDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								freezedDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_CIChargePenaltyPercent where RefCreditInc = {0} and StartDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								freezedDebt += Convert.ToDecimal(objectValue);

							decimal percentTermDebt = new decimal(0);
							objectValue = dbDestination.ExecQuery(
								string.Format("select Sum(sum) from t_S_FactPercentCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?", creditIssueRow["ID"]),
								QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								percentTermDebt = Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPenaltyDebtCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								percentTermDebt += Convert.ToDecimal(objectValue);

							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactPenaltyPercentCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								percentTermDebt += Convert.ToDecimal(objectValue);

							// Unlike the Org path, Attract never falls back to the contract Sum:
							// with no attraction in the period, it stays zero.
							decimal attract = new decimal(0);
							// Sums the Sum column over all attraction rows in the period.
							objectValue = dbDestination.ExecQuery(string.Format("select Sum(sum) from t_S_FactAttractCI where RefCreditInc = {0} and FactDate BETWEEN ? and ?",
								creditIssueRow["ID"]), QueryResultTypes.Scalar, new DbParameterDescriptor("p0", yearStart), new DbParameterDescriptor("p1", periodTime));
							if (!(objectValue is DBNull))
								attract = Convert.ToDecimal(objectValue);

							// Repayment dates here are limited to the calendar year currentYear,
							// from January 1 through December 31 at midnight, and not to
							// periodTime.
							DataTable factDateTempTable = (DataTable)dbDestination.ExecQuery(
								string.Format("select FactDate from t_S_FactDebtCI where RefCreditInc = {0} and FactDate Between ? and ? order by FactDate", creditIssueRow["ID"]),
								QueryResultTypes.DataTable, new DbParameterDescriptor("p0", new DateTime(currentYear, 1, 1)),
								new DbParameterDescriptor("p1", new DateTime(currentYear, 12, 31)));

							string[] factDateStringArray = new string[factDateTempTable.Rows.Count];
							for (int i = 0; i <= factDateTempTable.Rows.Count - 1; i++)
								factDateStringArray[i] = Convert.ToDateTime(factDateTempTable.Rows[i][0]).ToShortDateString();

							DataTable creditPercentTempTable = (DataTable)dbDestination.ExecQuery(
								string.Format("select CreditPercent, ChargeDate from t_S_JournalPercentCI where RefCreditInc = {0}",
								creditIssueRow["ID"]), QueryResultTypes.DataTable);
							DataRow[] creditPercentTemprows = creditPercentTempTable.Select(string.Empty, "ChargeDate ASC");
							string[] creditPercentStringArray = new string[creditPercentTemprows.Length];
							for (int i = 0; i <= creditPercentTemprows.Length - 1; i++)
								creditPercentStringArray[i] = string.Format("с {0} - {1}",
									Convert.ToDateTime(creditPercentTemprows[i]["ChargeDate"]).ToShortDateString(), creditPercentTemprows[i]["CreditPercent"]);
							if (creditPercentStringArray.Length == 0)
							{
								creditPercentStringArray = new string[1];
								creditPercentStringArray[0] = string.Format("c {0} - {1}",
									Convert.ToDateTime(creditIssueRow["StartDate"]).ToShortDateString(), creditIssueRow["CreditPercent"]);
							}

							// Collateral follows the same rule as in the Org path: it is written
							// only when the scalar is neither null nor DBNull.
							object colleterallObj = dbDestination.ExecQuery(string.Format("select Name from t_S_CollateralCI where RefCreditInc = {0}",
								creditIssueRow["ID"]), QueryResultTypes.Scalar);

							DataRow destinationRow = destinationTable.NewRow();
							destinationRow.BeginEdit();

							destinationRow["ID"] = creditIssued.GetGeneratorNextValue;
							destinationRow["RefVariant"] = currentVariantId;
							destinationRow["SourceID"] = currentSourceId;
							destinationRow["RefRegion"] = currentRegion;

							destinationRow["RegNum"] = creditIssueRow["RegNum"];
							destinationRow["Num"] = creditIssueRow["Num"];
							destinationRow["ContractDate"] = creditIssueRow["ContractDate"];
							destinationRow["Occasion"] = creditIssueRow["Occasion"];
							destinationRow["Sum"] = creditIssueRow["Sum"];
							// CreditPercent comes from the contract's PercentRate or CreditPercent
							// through GetBudPercent, not from the journal.
							destinationRow["CreditPercent"] = GetBudPercent(creditIssueRow);
							if (colleterallObj != null && colleterallObj != DBNull.Value)
								destinationRow["Collateral"] = colleterallObj;

							destinationRow["StartDate"] = creditIssueRow.IsNull("StartDate")
								? DBNull.Value.ToString()
								: Convert.ToDateTime(creditIssueRow["StartDate"]).ToShortDateString();
							destinationRow["EndDate"] = creditIssueRow.IsNull("EndDate")
								? DBNull.Value.ToString()
								: Convert.ToDateTime(creditIssueRow["EndDate"]).ToShortDateString();
							// With no repayment in the year, FactDate is an empty string, the same
							// value the Org path gets from joining an empty array.
							destinationRow["FactDate"] = factDateStringArray.Length == 0 ? DBNull.Value.ToString() : string.Join("; ", factDateStringArray);
							destinationRow["Attract"] = attract;
							destinationRow["Discharge"] = shortTermDebt;
							destinationRow["PlanService"] = freezedDebt;
							destinationRow["FactService"] = percentTermDebt;
							destinationRow["CapitalDebt"] = capitalDebt;
							destinationRow["ServiceDebt"] = serviceDebt;
							// StaleDebt is zero for every budget credit.
							destinationRow["StaleDebt"] = 0;
							destinationRow["RefTypeCredit"] = creditIssueRow["RefSTypeCredit"];
							destinationRow["RefTypeContract"] = creditIssueRow["RefTypeContract"];
							destinationRow["RefOrganizations"] = creditIssueRow["RefOrganizations"];
							destinationRow["FromFinSource"] = 1;
							destinationRow.EndEdit();
							destinationTable.Rows.Add(destinationRow);
						}
					}
					updater.Update(ref destinationTable);
				}
				finally
				{
					if (updater != null)
						updater.Dispose();
				}
			}
		}
		#endregion

		#region Вспомогательные функции
		/// <summary>
		/// With no PercentRate, returns CreditPercent followed by " %"; otherwise returns
		/// PercentRate as a reduced fraction followed by its raw value in parentheses, so a rate of
		/// 7.25 gives 29/4 before the parentheses.
		/// </summary>
		private string GetBudPercent(DataRow creditRow)
		{
			if (creditRow.IsNull("PercentRate"))
				return string.Format("{0} %", creditRow["CreditPercent"]);
			
			return string.Format("{0} ({1} %)", GetFraction(Convert.ToDecimal(creditRow["PercentRate"])), creditRow["PercentRate"]);
		}

		/// <summary>
		/// Turns a decimal into numerator/denominator by reading its fractional digits as text.
		/// Example: 7.25 gives integerPart 7 and remainingPart 0.25. Its text with the first two
		/// characters removed is "25", so the value becomes 7 × 100 + 25 = 725 over 100, and the
		/// divisor 25 reduces this to 29/4. Whole numbers return early as n/1.
		/// </summary>
		private string GetFraction(decimal value)
		{
			decimal integerPart = Math.Truncate(value);
			decimal remainingPart = value - integerPart;
			if (remainingPart == new decimal(0))
				return string.Format("{0}/{1}", integerPart, 1);
			
			// The first two characters are the leading zero and separator of a value between 0 and
			// 1; TrimEnd drops trailing zeros, so 0.50 yields "5" and a denominator of 10 rather
			// than 100.
			string fractionDigits = remainingPart.ToString().Remove(0, 2).TrimEnd(new char[]{'0'});
			remainingPart = Convert.ToDecimal(fractionDigits);

			// firstValue is the whole value scaled to an integer and secondValue the matching
			// power of ten; Convert.ToInt32 throws when the scaled value exceeds the Int32 range.
			int firstValue = Convert.ToInt32(integerPart * (decimal)Math.Pow(10, fractionDigits.Length) + remainingPart);
			var secondValue = Convert.ToInt32(Math.Pow(10, fractionDigits.Length));

			// No common divisor can exceed the smaller number; 1 divides both, so
			// commonDenominator ends at least 1 when both values are positive.
			int loopCount = secondValue > firstValue ? firstValue : secondValue;
			// Takes the largest common divisor of the two numbers up to the smaller of them.
			int commonDenominator = 0;
			for (int i = 1; i <= loopCount; i++)
			{
				if (secondValue % i == 0 && firstValue % i == 0)
					commonDenominator = i;
			}

			// Dividing both parts by the found divisor gives lowest terms: 725 / 25 = 29 and 100 /
			// 25 = 4.
			firstValue = firstValue / commonDenominator;
			secondValue = secondValue / commonDenominator;
			return string.Format("{0}/{1}", firstValue, secondValue);
		}
		#endregion
	}
}
