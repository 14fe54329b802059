/*
 * Fills the detail tables of a securities issue from its master row, each wrapped in Stock: the
 * allocation plan, the nominal repayment plan, the coupon journal, the income payment plan and
 * tranches; it also computes the outstanding debt on a date. Each plan method builds
 * column-to-value dictionaries and hands them to ReplaceDetail, which deletes the issue's old
 * detail rows and inserts the new ones. The order of calls matters: coupons and the debt remainder
 * read the repayment plan through GetRepaidPercent, and the income plan reads the coupon journal
 * and the allocation plan from the database. No instance state is kept, so any instance gives the
 * same results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Capital
{
    /// <summary>
    /// Расчеты деталей выпуска ценных бумаг: план размещения, план погашения номинальной
    /// стоимости, журнал ставок процентов (купонов), план выплаты дохода, транши, остаток долга.
    /// </summary>
    public class CapitalServer
    {
        private static IScheme Scheme
        {
            // Resolved from navigation on every access, so all methods use the scheme that is
            // active at call time.
            get { return FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme; }
        }

        /// <summary>
        /// План размещения: весь выпуск (количество по номиналу) в дату начала размещения (без
        /// нее - 1 января года year).
        /// </summary>
        public void FillAllocationPlan(DataRow row, int year)
        {
            Stock stock = new Stock(row);
            // The null check is made on the row itself; only when StartDate is present is the
            // Stock value used.
            DateTime date = row.IsNull("StartDate") ? new DateTime(year, 1, 1) : stock.StartDate;
            // Writes a single allocation row; CurrencySum is DBNull for issues that are not in a
            // foreign currency.
            ReplaceDetail(CapitalObjectKeys.t_S_CPPlanCapital_Key, stock.ID, new[] { new Dictionary<string, object>
            {
                { "StartDate", date }, { "Quantity", stock.Count }, { "Price", stock.Nominal },
                { "Sum", stock.Nominal * stock.Count }, { "CurrencySum", stock.IsCurrency ? (object)(stock.NominalCurrency * stock.Count) : DBNull.Value },
                { "ExchangeRate", row["ExchangeRate"] }, { "RefOKV", stock.RefOKV }
            } });
        }

        /// <summary>
        /// План погашения номинальной стоимости: count равных долей (в процентах номинала, остаток
        /// округления - в последней), последняя - в дату погашения, предыдущие - через months
        /// месяцев одна от другой назад.
        /// </summary>
        public void FillNominalRepaymentPlan(DataRow row, int count, int months)
        {
            Stock stock = new Stock(row);
            // count must be positive. Example: count 3 gives share 33.33, and the last payment
            // takes 100 - 66.66 = 33.34, so the shares always add up to 100.
            decimal share = Math.Round(100m / count, 2, MidpointRounding.AwayFromZero);
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            for (int i = 0; i < count; i++)
            {
                decimal percent = i == count - 1 ? 100m - share * (count - 1) : share;
                rows.Add(new Dictionary<string, object>
                {
                    { "EndDate", stock.EndDate.AddMonths(-months * (count - 1 - i)) }, { "PercentNom", percent },
                    { "Quantity", stock.Count }, { "Sum", Math.Round(stock.Nominal * stock.Count * percent / 100, 2) },
                    { "CurrencySum", stock.IsCurrency ? (object)Math.Round(stock.NominalCurrency * stock.Count * percent / 100, 2) : DBNull.Value },
                    { "RefOKV", stock.RefOKV }
                });
            }
            ReplaceDetail(CapitalObjectKeys.t_S_CPPlanDebt_Key, stock.ID, rows);
        }

        /// <summary>
        /// Журнал ставок процентов: купонные периоды по months месяцев от начала выпуска до
        /// погашения; купон на одну бумагу - непогашенный на начало периода номинал x ставка x
        /// дни периода / 365 / 100.
        /// </summary>
        public void FillPercents(DataRow row, decimal rate, int months)
        {
            Stock stock = new Stock(row);
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            DateTime start = stock.StartDate;
            // months must be positive. With 0, end equals start, the loop never advances, and
            // PercentsWizard rejects that input.
            while (start < stock.EndDate)
            {
                // The last period is cut short at EndDate when the months step would pass it.
                DateTime end = start.AddMonths(months) < stock.EndDate ? start.AddMonths(months) : stock.EndDate;
                // The nominal is reduced by the repayments due on or before the period start, so
                // the repayment plan must be filled first to affect coupons.
                decimal nominal = stock.Nominal * (100 - GetRepaidPercent(stock.ID, start)) / 100;
                rows.Add(new Dictionary<string, object>
                {
                    { "ChargeDate", end }, { "CreditPercent", rate },
                    { "Coupon", Math.Round(nominal * rate * (end - start).Days / 365 / 100, 2, MidpointRounding.AwayFromZero) }
                });
                start = end;
            }
            ReplaceDetail(CapitalObjectKeys.t_S_CPJournalPercent, stock.ID, rows);
        }

        /// <summary>
        /// План выплаты дохода: на каждый купон журнала - период от предыдущей выплаты (начала
        /// выпуска) до даты выплаты, выплата = купон x размещенное количество.
        /// </summary>
        public void FillPaymentIncomePlan(Stock stock, int sourceID, IScheme scheme)
        {
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                // Ordering by ChargeDate matters because each period starts the day after the
                // previous payment.
                DataTable journal = (DataTable)db.ExecQuery("select ChargeDate, CreditPercent, Coupon from t_S_CPJournalPercent where RefCap = ? order by ChargeDate",
                    QueryResultTypes.DataTable, new DbParameterDescriptor("RefCap", stock.ID));
                object placed = db.ExecQuery("select sum(Quantity) from t_S_CPPlanCapital where RefCap = ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("RefCap", stock.ID));
                // Falls back to the issue's Count when the allocation plan has no rows.
                long quantity = placed == null || placed == DBNull.Value ? stock.Count : Convert.ToInt64(placed);
                List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
                DateTime start = stock.StartDate;
                foreach (DataRow coupon in journal.Rows)
                {
                    DateTime end = Convert.ToDateTime(coupon["ChargeDate"]);
                    // An empty coupon is treated as 0, so the row is still written with a zero
                    // sum.
                    decimal price = coupon.IsNull("Coupon") ? 0 : Convert.ToDecimal(coupon["Coupon"]);
                    rows.Add(new Dictionary<string, object>
                    {
                        { "SourceID", sourceID }, { "StartDate", start }, { "EndDate", end }, { "DayCount", (end - start).Days },
                        { "CreditPercent", coupon["CreditPercent"] }, { "Quantity", quantity }, { "Price", price },
                        { "Sum", price * quantity }, { "RefOKV", stock.RefOKV }
                    });
                    // The first period starts at the issue start date; later ones start the day
                    // after the previous payment date, so DayCount for them is one less than the
                    // gap between payment dates.
                    start = end.AddDays(1);
                }
                ReplaceDetail(CapitalObjectKeys.t_S_CPPlanService, stock.ID, rows);
            }
        }

        /// <summary>Транш выпуска: quantity бумаг по номиналу в дату date.</summary>
        public void AddTransh(DataRow row, DateTime date, long quantity)
        {
            Stock stock = new Stock(row);
            IEntity detail = Scheme.RootPackage.FindEntityByName(CapitalObjectKeys.t_S_CPTransh_Key);
            // Inserts one tranche row directly, with an ID from the detail's generator and Sum =
            // Nominal * quantity; other plans are not changed.
            using (IDatabase db = Scheme.SchemeDWH.DB)
                db.ExecQuery("insert into t_S_CPTransh (ID, RefCap, StartDate, Quantity, Sum) values (?, ?, ?, ?, ?)", QueryResultTypes.NonQuery,
                    new DbParameterDescriptor("ID", detail.GetGeneratorNextValue), new DbParameterDescriptor("RefCap", stock.ID),
                    new DbParameterDescriptor("StartDate", date), new DbParameterDescriptor("Quantity", quantity),
                    new DbParameterDescriptor("Sum", stock.Nominal * quantity));
        }

        /// <summary>
        /// Остаток долга по выпуску на дату date: размещенное до нее по плану размещения за вычетом
        /// погашенной к ней доли номинала.
        /// </summary>
        public decimal GetDebtRemainder(DataRow row, DateTime date)
        {
            Stock stock = new Stock(row);
            using (IDatabase db = Scheme.SchemeDWH.DB)
            {
                object placed = db.ExecQuery("select sum(Quantity) from t_S_CPPlanCapital where RefCap = ? and StartDate <= ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("RefCap", stock.ID), new DbParameterDescriptor("StartDate", date));
                // Only allocations dated on or before date count; with none, the remainder is 0.
                long quantity = placed == null || placed == DBNull.Value ? 0 : Convert.ToInt64(placed);
                // Example: nominal 1000, 500 bonds placed, 25% repaid gives 1000 * 500 * 75 / 100
                // = 375000.
                return Math.Round(stock.Nominal * quantity * (100 - GetRepaidPercent(stock.ID, date)) / 100, 2);
            }
        }

        /// <summary>Погашенная к дате date доля номинала (в процентах) по плану погашения.</summary>
        private static decimal GetRepaidPercent(int capitalID, DateTime date)
        {
            using (IDatabase db = Scheme.SchemeDWH.DB)
            {
                // Repayments dated exactly on date count as already repaid.
                object repaid = db.ExecQuery("select sum(PercentNom) from t_S_CPPlanDebt where RefCap = ? and EndDate <= ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("RefCap", capitalID), new DbParameterDescriptor("EndDate", date));
                return repaid == null || repaid == DBNull.Value ? 0 : Convert.ToDecimal(repaid);
            }
        }

        /// <summary>Заменяет записи детали detailKey выпуска capitalID записями rows.</summary>
        private static void ReplaceDetail(string detailKey, int capitalID, IEnumerable<Dictionary<string, object>> rows)
        {
            IEntity detail = Scheme.RootPackage.FindEntityByName(detailKey);
            using (IDatabase db = Scheme.SchemeDWH.DB)
                db.ExecQuery(string.Format("delete from {0} where RefCap = ?", detail.FullDBName), QueryResultTypes.NonQuery,
                    new DbParameterDescriptor("RefCap", capitalID));
            using (IDataUpdater du = detail.GetDataUpdater("RefCap = ?", null, new DbParameterDescriptor("RefCap", capitalID)))
            {
                DataTable table = new DataTable();
                du.Fill(ref table);
                foreach (Dictionary<string, object> values in rows)
                {
                    DataRow newRow = table.NewRow();
                    // ID and RefCap are set here, so the dictionaries supply only the other
                    // columns; their keys must be column names of the detail.
                    newRow["ID"] = detail.GetGeneratorNextValue;
                    newRow["RefCap"] = capitalID;
                    foreach (KeyValuePair<string, object> value in values)
                        newRow[value.Key] = value.Value ?? DBNull.Value;
                    table.Rows.Add(newRow);
                }
                du.Update(ref table);
            }
        }
    }
}
