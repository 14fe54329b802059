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
            List<KeyValuePair<double, double>> payments = GetPayments(capitalId, date);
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
        /// Купоны - из журнала ставок, погашения номинала - из плана погашения; непогашенный по
        /// плану остаток номинала выплачивается в дату погашения выпуска.
        /// </summary>
        private List<KeyValuePair<double, double>> GetPayments(long capitalId, DateTime date)
        {
            var payments = new List<KeyValuePair<double, double>>();
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                var coupons = (DataTable)db.ExecQuery("select ChargeDate, Coupon from t_S_CPJournalPercent where RefCap = ? and ChargeDate > ?",
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", capitalId), new DbParameterDescriptor("p1", date));
                foreach (DataRow row in coupons.Rows)
                {
                    if (!row.IsNull("Coupon"))
                    {
                        AddPayment(payments, date, Convert.ToDateTime(row["ChargeDate"]), Convert.ToDecimal(row["Coupon"]));
                    }
                }

                var debt = (DataTable)db.ExecQuery("select EndDate, PercentNom from t_S_CPPlanDebt where RefCap = ?",
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", capitalId));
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
