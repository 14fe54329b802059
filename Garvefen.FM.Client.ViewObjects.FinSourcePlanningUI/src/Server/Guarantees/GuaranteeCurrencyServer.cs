/*
 * Builds a guarantee's currency payment plans in DataTables, and recalculates its current currency
 * debt balance from fact tables. The two fill methods walk the contract's date range period by
 * period, writing one row per period with both a currency amount and an amount converted by the
 * exchange rate. The interest (service) plan gets each period's bounds from GetPeriodDate and its
 * interest from GetPercentPay, while the main plan takes its period ends from GetEndPeriod or
 * custom periods and splits the principal evenly. FillCurrentBalance reads three summed amounts,
 * stores the resulting remainder on the guarantee record and returns it.
 */
using System;
using System.Data;
using System.Linq;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees
{
    /// <summary>
    /// Currency variant of GuaranteeServer whose plan rows carry both a CurrencySum and a Sum
    /// derived from an exchange rate.
    /// </summary>
    public class GuaranteeCurrencyServer : GuaranteeServer
    {
        #region Методы, заполняющие таблицы плана

        /// <summary>
        /// Процедура заполнения таблицы довзноса платежей по итерационному графику планов
        /// </summary>
        /// <param name="principalContract">Договор</param>
        /// <param name="dtData">Таблица</param>
        /// <param name="refMasterFieldName">Имя колонки со ссылкой на реквизиты</param>
        /// <param name="entity">Сущность для записи таблицы</param>
        /// <param name="calculationParams">Обязательные параметры для расчёта процентов</param>
        protected override void FillServicePlanTable(PrincipalContract principalContract, DataTable dtData, string refMasterFieldName, IEntity entity, PercentCalculationParams calculationParams, Holidays holidays)
        {
            // GetSubtractValue is negated before being passed on as the step used when computing
            // period dates.
            int shift = -Utils.GetSubtractValue(calculationParams.PaymentsPeriodicity);
            // For custom periods the whole range is taken from the first row's StartDate and the
            // last row's EndDate, so the rows must be in date order; calculationParams is changed
            // in place and the caller sees the new dates.
            if (calculationParams.PaymentsPeriodicity == PayPeriodicity.Other)
            {
                calculationParams.StartDate = Convert.ToDateTime(calculationParams.CustomPeriods.Rows[0]["StartDate"]);
                calculationParams.EndDate = Convert.ToDateTime(calculationParams.CustomPeriods.Rows[calculationParams.CustomPeriods.Rows.Count - 1]["EndDate"]);
            }
            // Unless FirstDayPayment is set, the start day itself earns no interest and the first
            // period begins the next day.
            DateTime startPeriod = ((!calculationParams.FirstDayPayment)? calculationParams.StartDate.AddDays(1) : calculationParams.StartDate);
            DateTime endPeriod = DateTime.MinValue;
            DateTime paymentDate = DateTime.MinValue;
            DateTime baseDate = startPeriod;
            decimal period = 0;
            // Numbering continues after rows already in the table, so new rows follow any existing
            // ones.
            int payment = dtData.Rows.Count;
            // Zero means the last day of the start date's month, for example 30 for a start in a
            // 30-day month.
            if (calculationParams.EndPeriodDay == 0)
                calculationParams.EndPeriodDay = DateTime.DaysInMonth(calculationParams.StartDate.Year, calculationParams.StartDate.Month);

            // Only regular periodicities get a separate first period; Single and Other go straight
            // to the loop, where endPeriod still equal to DateTime.MinValue forces at least one
            // pass.
            if (((calculationParams.PaymentsPeriodicity != PayPeriodicity.Single) && (calculationParams.EndPeriodDay >= 0) && (calculationParams.PaymentsPeriodicity != PayPeriodicity.Other)))
            {
                // The first period is always requested as payment 1, whatever rows the table
                // already holds.
                GetPeriodDate(ref startPeriod, ref endPeriod, ref baseDate, ref paymentDate, calculationParams, shift, holidays, 1);
                /// Расчитываем количество дней в платежном периоде
                period = GetPercentPeriods(startPeriod, endPeriod);

                decimal sumPay = GetPercentPay(startPeriod, endPeriod, calculationParams.PaymentsPeriodicity, principalContract, period, calculationParams.RestRound);
                // The converted sum uses the currency amount rounded away from zero, while
                // CurrencySum below rounds to even: sumPay 10.125 at rate 2 gives CurrencySum
                // 10.12 but Sum 20.26.
                decimal sumPayCons = Math.Round(sumPay, 2, MidpointRounding.AwayFromZero) * principalContract.Guarantee.ExchangeRate;

                // Periods with zero interest produce no row, yet the period still advances, so
                // Payment numbers stay consecutive over written rows only.
                if (sumPay != 0)
                {
                    DataRow row = dtData.NewRow();
                    row.BeginEdit();
                    row["ID"] = entity.GetGeneratorNextValue;
                    row["Payment"] = payment + 1;
                    row["StartDate"] = startPeriod;
                    row["EndDate"] = endPeriod;
                    // DayCount counts both ends, so a period from the 1st to the 30th gives 30.
                    row["DayCount"] = (endPeriod - startPeriod).Days + 1;
                    // PaymentDate is written only when the target table has that column.
                    if (dtData.Columns.Contains("PaymentDate"))
                        row["PaymentDate"] = paymentDate;
                    row["CreditPercent"] = principalContract.PercentRate;
                    row["CurrencySum"] = Math.Round(sumPay, 2, MidpointRounding.ToEven);
                    row["Sum"] = Math.Round(sumPayCons, 2, MidpointRounding.ToEven);
                    row["PercentRate"] = principalContract.PercentRate;
                    row["IsPrognozExchRate"] = principalContract.IsPrognozExchRate;
                    row["RefOKV"] = principalContract.RefOkv;
                    row[refMasterFieldName] = principalContract.Guarantee.ID;
                    row.EndEdit();

                    dtData.Rows.Add(row);
                    payment++;
                }

                // The next period starts the day after this one ends, whether or not a row was
                // written.
                startPeriod = endPeriod.AddDays(1);
            }

            // Ends once a period reaches or passes EndDate; this relies on GetPeriodDate moving
            // endPeriod forward on each call.
            while (endPeriod < calculationParams.EndDate)
            {
                // Here the current payment count is passed, not count plus one as used for the
                // row's Payment value.
                GetPeriodDate(ref startPeriod, ref endPeriod, ref baseDate, ref paymentDate, calculationParams, shift,holidays, payment);
                period = GetPercentPeriods(startPeriod, endPeriod);
                decimal sumPay = GetPercentPay(startPeriod, endPeriod, calculationParams.PaymentsPeriodicity, principalContract, period, calculationParams.RestRound);
                decimal sumPayCons = Math.Round(sumPay, 2, MidpointRounding.AwayFromZero) * principalContract.Guarantee.ExchangeRate;

                if (sumPay != 0)
                {
                    DataRow row = dtData.NewRow();
                    row.BeginEdit();
                    row["ID"] = entity.GetGeneratorNextValue;
                    row["Payment"] = payment + 1;
                    row["StartDate"] = startPeriod;
                    row["EndDate"] = endPeriod;
                    row["DayCount"] = (endPeriod - startPeriod).Days + 1;
                    if (dtData.Columns.Contains("PaymentDate"))
                        row["PaymentDate"] = paymentDate;
                    row["CreditPercent"] = principalContract.PercentRate;
                    row["CurrencySum"] = Math.Round(sumPay, 2, MidpointRounding.ToEven);
                    row["Sum"] = Math.Round(sumPayCons, 2, MidpointRounding.ToEven);
                    row["PercentRate"] = principalContract.PercentRate;
                    row["IsPrognozExchRate"] = principalContract.IsPrognozExchRate;
                    row["RefOKV"] = principalContract.RefOkv;
                    row[refMasterFieldName] = principalContract.Guarantee.ID;
                    row.EndEdit();

                    dtData.Rows.Add(row);
                    payment++;
                }
                startPeriod = endPeriod.AddDays(1);
            }

            // Nothing to adjust when no row was written and the table was empty.
            if (dtData.Rows.Count == 0)
                return;

            // The table's last row, which may be an existing row if no new one was added, gets its
            // PaymentDate set to its own EndDate.
            if (dtData.Columns.Contains("PaymentDate"))
                dtData.Rows[dtData.Rows.Count - 1]["PaymentDate"] = dtData.Rows[dtData.Rows.Count - 1]["EndDate"];
        }

        /// <summary>
        /// Only passes the scheme to the base server.
        /// </summary>
        internal GuaranteeCurrencyServer(IScheme scheme) : base(scheme) { }

        #region Вспомогательные методы, заполняющие таблицы плана
        /// <summary>
        /// Процедура заполнения основной таблицы платежей по календарному графику планов
        /// </summary>
        /// <param name="principalContract">Договор</param>
        /// <param name="dtData">Таблица</param>
        /// <param name="startDate">Дата начала выплаты процентов по договору без учёта пролонгации</param>
        /// <param name="endDate">Дата окончания выплаты процентов по договору без учёта пролонгации</param>
        /// <param name="payPeriodicity">Периодичность выплат</param>
        /// <param name="payDay">День выплаты</param>
        /// <param name="periods">Кастомные периоды</param>
        /// <param name="entity">Сущность для записи таблицы</param>
        protected override void FillMainPlanTable(PrincipalContract principalContract, DataTable dtData, string refMasterFieldName, DateTime startDate, DateTime endDate, PayPeriodicity payPeriodicity, int payDay, DataTable periods, IEntity entity)
        {
            /// Вычисляем количество платежей
            int payCount = Utils.GetPeriodCount(startDate, endDate, payPeriodicity, payDay, periods, true);
            // Same negated step as in the service plan, here passed to GetEndPeriod.
            int shift = -Utils.GetSubtractValue(payPeriodicity);
            if (payPeriodicity == PayPeriodicity.Other)
            {
                // Custom periods override the passed range with their first start and last end, so
                // payCount above was computed before this override.
                startDate = Convert.ToDateTime(periods.Rows[0]["StartDate"]);
                endDate = Convert.ToDateTime(periods.Rows[periods.Rows.Count - 1]["EndDate"]);
            }
            /// Вычисляем даты начала и окончания планового периода
            DateTime startPeriod = startDate;
            // Starting endPeriod at startDate makes the loop run when the range is non-empty for
            // Single and Other.
            DateTime endPeriod = startPeriod;
            decimal sumCurrency = principalContract.CurrencySum;
            decimal sum = principalContract.Sum;
            // A pay day of zero is replaced by 31 before period ends are computed.
            if (payDay == 0)
                payDay = 31;
            // Numbering always starts at 1 here, unlike the service plan.
            int payment = 0;
            if (((payPeriodicity != PayPeriodicity.Single) && (payDay >= 0) && (payPeriodicity != PayPeriodicity.Other)))
            {
                // The first period end is clamped so no row ever ends after endDate.
                endPeriod = GetEndPeriod(startPeriod, shift, payDay);
                if (endPeriod > endDate)
                    endPeriod = endDate;
                DataRow nRow = dtData.NewRow();
                nRow.BeginEdit();
                nRow["ID"] = entity.GetGeneratorNextValue;
                nRow["Payment"] = payment + 1;
                nRow["StartDate"] = startPeriod;
                nRow["EndDate"] = endPeriod;
                // Each row gets an equal rounded share, which the last row later corrects.
                nRow["Sum"] = Math.Round(sum / payCount, 2, MidpointRounding.AwayFromZero);
                nRow["CurrencySum"] = Math.Round(sumCurrency / payCount, 2, MidpointRounding.AwayFromZero);
                nRow["ExchangeRate"] = principalContract.ExchangeRate;
                nRow["RefOKV"] = principalContract.RefOkv;
                nRow["IsPrognozExchRate"] = principalContract.IsPrognozExchRate;
                nRow[refMasterFieldName] = principalContract.Guarantee.ID; ;
                nRow.EndEdit();
                dtData.Rows.Add(nRow);
                payment++;

                startPeriod = endPeriod.AddDays(1);
            }

            while (endPeriod < endDate)
            {
                // For custom periods the row index equals the number of rows written so far, so
                // periods needs a row for each pass until its last EndDate is reached.
                if (payPeriodicity == PayPeriodicity.Other)
                {
                    startPeriod = Convert.ToDateTime(periods.Rows[payment]["StartDate"]);
                    endPeriod = Convert.ToDateTime(periods.Rows[payment]["EndDate"]);
                }
                else if (payPeriodicity == PayPeriodicity.Single)
                    endPeriod = endDate;
                else
                    endPeriod = GetEndPeriod(startPeriod, shift, payDay);
                // Clamping makes the final row end exactly on endDate and stops the loop.
                if (endPeriod > endDate)
                    endPeriod = endDate;
                DataRow nRow = dtData.NewRow();
                nRow.BeginEdit();
                nRow["ID"] = entity.GetGeneratorNextValue;
                nRow["Payment"] = payment + 1;
                nRow["StartDate"] = startPeriod;
                nRow["EndDate"] = endPeriod;
                nRow["Sum"] = Math.Round(sum / payCount, 2, MidpointRounding.AwayFromZero);
                nRow["CurrencySum"] = Math.Round(sumCurrency / payCount, 2, MidpointRounding.AwayFromZero);
                nRow["ExchangeRate"] = principalContract.ExchangeRate;
                nRow["RefOKV"] = principalContract.RefOkv;
                nRow["IsPrognozExchRate"] = principalContract.IsPrognozExchRate;
                nRow[refMasterFieldName] = principalContract.Guarantee.ID;
                nRow.EndEdit();

                dtData.Rows.Add(nRow);
                startPeriod = endPeriod.AddDays(1);
                payment++;
            }
            decimal curSum = 0;
            decimal curCurSum = 0;
            // Payment values run from 1 to payment, so this sums every row except the last.
            foreach (DataRow row in dtData.Select(String.Format("Payment < {0}", payment)))
            {
                curSum += Convert.ToDecimal(row["Sum"]);
                curCurSum += Convert.ToDecimal(row["CurrencySum"]);
            }

            // The last row takes the remainder so the plan totals match the contract exactly: 100
            // over 3 payments gives 33.33, 33.33 and 100 - 66.66 = 33.34.
            if (dtData.Select(String.Format("Payment = {0}", payment)).Length > 0)
            {
                dtData.Select(String.Format("Payment = {0}", payment))[0]["Sum"] = sum - curSum;
                dtData.Select(String.Format("Payment = {0}", payment))[0]["CurrencySum"] = sumCurrency - curCurSum;
            }

        }
        #endregion
        /// <summary>
        /// Computes the guarantee's currency debt remainder as the attracted sum minus the debt sum
        /// plus the returned sum, and saves it on the guarantee record.
        /// </summary>
        public override decimal FillCurrentBalance(IScheme scheme, object guarantyId)
        {
            // The database object is disposed when the block exits, including after an early
            // return.
            using ( IDatabase db = scheme.SchemeDWH.DB)
            {
                // Each query binds guarantyId to the single positional placeholder.
                object currentTake = db.ExecQuery(@"select sum(CurrencySum) from t_S_FactAttractPrGrnt where RefGrnt = ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", guarantyId));
                object currentOwn = db.ExecQuery(@"select sum(CurrencySum) from t_S_FactDebtPrGrnt where RefGrnt = ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", guarantyId));
                // Only rows with RefTypSum -1 or 1 count as returned amounts.
                object currentReturn = db.ExecQuery(@"select sum(CurrencySum) from t_S_FactAttractGrnt where RefGrnt = ? and (RefTypSum = -1 or RefTypSum = 1)",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", guarantyId));

                // SQL SUM yields NULL when no rows match, so all three tables need at least one
                // matching row for a balance to be computed.
                if (currentTake != null && currentTake != DBNull.Value &&
                    currentOwn != null && currentOwn != DBNull.Value &&
                    currentReturn != null && currentReturn != DBNull.Value)
                {
                    // For example, take 1000, debt 300 and return 200 give 500.
                    decimal result = Convert.ToDecimal(currentTake) -
                        (Convert.ToDecimal(currentOwn) + Convert.ToDecimal(currentReturn));
                    // Placeholders bind in order, the balance first and the guarantee id second.
                    db.ExecQuery("update f_S_Guarantissued set GCurrDebtRemainder = ? where id= ?",
                        QueryResultTypes.NonQuery, new DbParameterDescriptor("p0", result),
                        new DbParameterDescriptor("p1", guarantyId));
                    return result;
                }
                // When any sum is missing, -1 is returned and the stored remainder is left
                // unchanged.
                return -1;
            }
        }
        #endregion
    }
}
