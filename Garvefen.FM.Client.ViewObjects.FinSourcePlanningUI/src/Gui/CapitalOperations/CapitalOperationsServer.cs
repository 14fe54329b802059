using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations
{
    /// <summary>
    /// Расчеты операций с облигационным займом: количество облигаций в обращении на дату, цена
    /// облигации по эффективной доходности к погашению и доходность по цене.
    /// </summary>
    /// <remarks>
    /// Цена - "грязная" (с НКД) цена одной облигации в рублях, равная сумме будущих выплат по ней
    /// (купонов журнала ставок и погашений номинала по плану), дисконтированных по эффективной
    /// доходности: P = Σ CF / (1 + YTM / 100) ^ (дней от даты до выплаты / 365).
    /// </remarks>
    public class CapitalOperationsServer
    {
        /// <summary>
        /// Номинал одной облигации, от которого интерфейсы выкупа и замены займа считают
        /// непогашенный номинал (1000 - 1000 x погашенный процент / 100).
        /// </summary>
        private const decimal Nominal = 1000;

        private readonly IScheme scheme;

        public CapitalOperationsServer(IScheme scheme)
        {
            this.scheme = scheme;
        }

        /// <summary>
        /// Количество облигаций выпуска в обращении на дату: размещенные по итогам размещения до
        /// даты (включительно) за вычетом погашенных по факту погашения номинальной стоимости.
        /// </summary>
        public long GetCapitalCount(long capitalId, DateTime date)
        {
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                object placed = db.ExecQuery("select sum(Quantity) from t_S_CPFactCapital where RefCap = ? and DateDoc <= ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", capitalId), new DbParameterDescriptor("p1", date));
                object repaid = db.ExecQuery("select sum(Quantity) from t_S_CPFactDebt where RefCap = ? and DateDischarge <= ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", capitalId), new DbParameterDescriptor("p1", date));
                return ToInt64(placed) - ToInt64(repaid);
            }
        }

        /// <summary>
        /// На дату date по выпуску capitalId: для CalculatedValue.CurrPrice - цена облигации с НКД
        /// (руб.) по доходности value (% годовых); для CalculatedValue.YTM - эффективная доходность
        /// к погашению (% годовых) по цене облигации с НКД value. Без будущих выплат - 0.
        /// </summary>
        public decimal Calculate(DateTime date, long capitalId, decimal value, CalculatedValue calculatedValue)
        {
            return Calculate(GetPayments(capitalId, date, null), value, calculatedValue);
        }

        /// <summary>
        /// То же для планируемого размещения: купоны - не из журнала ставок, а по ставке couponRate
        /// (% годовых) на непогашенный к началу купонного периода номинал за дни периода / 365;
        /// купонные периоды - от начала выпуска до дат выплаты журнала.
        /// </summary>
        public decimal Calculate(DateTime date, long capitalId, decimal couponRate, decimal value, CalculatedValue calculatedValue)
        {
            return Calculate(GetPayments(capitalId, date, couponRate), value, calculatedValue);
        }

        /// <summary>
        /// Ставка купона (% годовых) планируемого размещения, при которой цена облигации с НКД по
        /// доходности ytm равна price. Цена линейна по ставке: P(c) = P(0) + c x (P(1) - P(0)).
        /// Без купонных периодов - 0.
        /// </summary>
        public decimal CalculateCouponRate(DateTime date, long capitalId, decimal ytm, decimal price)
        {
            double withoutCoupons = Price(GetPayments(capitalId, date, 0), (double)ytm);
            double perPercent = Price(GetPayments(capitalId, date, 1), (double)ytm) - withoutCoupons;
            return perPercent == 0 ? 0 : Convert.ToDecimal(Math.Round(((double)price - withoutCoupons) / perPercent, 8));
        }

        private static decimal Calculate(List<KeyValuePair<double, double>> payments, decimal value, CalculatedValue calculatedValue)
        {
            if (payments.Count == 0)
            {
                return 0;
            }

            if (calculatedValue == CalculatedValue.CurrPrice)
            {
                return Convert.ToDecimal(Price(payments, (double)value));
            }

            // Цена убывает с ростом доходности: корень ищется делением отрезка пополам.
            double price = (double)value;
            double low = -99.999999;
            double high = 100;
            while (Price(payments, high) > price && high < 1e6)
            {
                high *= 2;
            }
            for (int i = 0; i < 200; i++)
            {
                double middle = (low + high) / 2;
                if (Price(payments, middle) > price)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            return Convert.ToDecimal(Math.Round((low + high) / 2, 8));
        }

        /// <summary>
        /// Будущие выплаты по одной облигации после даты date: (доля года от даты, сумма).
        /// Купоны - из журнала ставок (или по ставке couponRate), погашения номинала - из плана
        /// погашения; непогашенный по плану остаток номинала выплачивается в дату погашения выпуска.
        /// </summary>
        private List<KeyValuePair<double, double>> GetPayments(long capitalId, DateTime date, decimal? couponRate)
        {
            var payments = new List<KeyValuePair<double, double>>();
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                var debt = (DataTable)db.ExecQuery("select EndDate, PercentNom from t_S_CPPlanDebt where RefCap = ?",
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", capitalId));
                object start = db.ExecQuery("select StartDate from f_S_Capital where ID = ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", capitalId));
                DateTime periodStart = start == null || start == DBNull.Value ? date : Convert.ToDateTime(start);
                var coupons = (DataTable)db.ExecQuery("select ChargeDate, Coupon from t_S_CPJournalPercent where RefCap = ? order by ChargeDate",
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", capitalId));
                foreach (DataRow row in coupons.Rows)
                {
                    DateTime chargeDate = Convert.ToDateTime(row["ChargeDate"]);
                    if (chargeDate > date && couponRate.HasValue)
                    {
                        decimal nominal = Nominal * (100 - RepaidPercent(debt, periodStart)) / 100;
                        AddPayment(payments, date, chargeDate, nominal * couponRate.Value * (chargeDate - periodStart).Days / 365 / 100);
                    }
                    else if (chargeDate > date && !row.IsNull("Coupon"))
                    {
                        AddPayment(payments, date, chargeDate, Convert.ToDecimal(row["Coupon"]));
                    }
                    periodStart = chargeDate;
                }

                decimal repaidPercent = 0;
                foreach (DataRow row in debt.Rows)
                {
                    decimal percent = row.IsNull("PercentNom") ? 0 : Convert.ToDecimal(row["PercentNom"]);
                    repaidPercent += percent;
                    if (!row.IsNull("EndDate") && Convert.ToDateTime(row["EndDate"]) > date)
                    {
                        AddPayment(payments, date, Convert.ToDateTime(row["EndDate"]), Nominal * percent / 100);
                    }
                }

                object discharge = db.ExecQuery("select DateDischarge from f_S_Capital where ID = ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", capitalId));
                if (repaidPercent < 100 && discharge != null && discharge != DBNull.Value && Convert.ToDateTime(discharge) > date)
                {
                    AddPayment(payments, date, Convert.ToDateTime(discharge), Nominal * (100 - repaidPercent) / 100);
                }
            }
            return payments;
        }

        /// <summary>Погашенная по плану к дате date доля номинала (в процентах).</summary>
        private static decimal RepaidPercent(DataTable debt, DateTime date)
        {
            decimal percent = 0;
            foreach (DataRow row in debt.Rows)
            {
                if (!row.IsNull("EndDate") && !row.IsNull("PercentNom") && Convert.ToDateTime(row["EndDate"]) <= date)
                {
                    percent += Convert.ToDecimal(row["PercentNom"]);
                }
            }
            return percent;
        }

        private static void AddPayment(List<KeyValuePair<double, double>> payments, DateTime date, DateTime paymentDate, decimal sum)
        {
            payments.Add(new KeyValuePair<double, double>((paymentDate - date).Days / 365.0, (double)sum));
        }

        /// <summary>
        /// Сумма выплат, дисконтированных по доходности ytm (% годовых).
        /// </summary>
        private static double Price(List<KeyValuePair<double, double>> payments, double ytm)
        {
            double price = 0;
            foreach (KeyValuePair<double, double> payment in payments)
            {
                price += payment.Value / Math.Pow(1 + ytm / 100, payment.Key);
            }
            return price;
        }

        private static long ToInt64(object value)
        {
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt64(value);
        }
    }
}
