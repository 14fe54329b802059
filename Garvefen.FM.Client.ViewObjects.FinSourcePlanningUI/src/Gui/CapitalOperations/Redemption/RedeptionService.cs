/*
 * Checks, before a redemption calculation, that the issue's rows in t_S_CPJournalPercent exist and
 * all carry a coupon sum. It returns false with a message for the first problem found.
 */
using System;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.Redemption
{
    /// <summary>
    /// Проверки данных выпуска для расчета выкупа облигаций.
    /// </summary>
    public class RedeptionService
    {
        /// <summary>
        /// A new DWH connection is taken from this scheme on each check.
        /// </summary>
        private readonly IScheme scheme;

        public RedeptionService(IScheme scheme)
        {
            this.scheme = scheme;
        }

        /// <summary>
        /// Проверяет детали выпуска, по которым считаются цена и доходность: журнал ставок
        /// процентов должен иметь купоны, и у каждого купона - сумму. Иначе false и текст в message.
        /// </summary>
        public bool CheckDetails(long capitalId, string officialNumber, ref string message)
        {
            // The using block disposes the connection after both counts, including on an early
            // return.
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                // Both counts are read before either condition is tested.
                long coupons = Convert.ToInt64(db.ExecQuery("select count(*) from t_S_CPJournalPercent where RefCap = ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", capitalId)));
                long withoutSum = Convert.ToInt64(db.ExecQuery("select count(*) from t_S_CPJournalPercent where RefCap = ? and Coupon is null",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", capitalId)));
                // An empty journal is tested first, so an issue with no rows gets that message
                // rather than the missing-sums one.
                if (coupons == 0)
                {
                    message = string.Format("Не заполнена деталь «Журнал ставок процентов» облигационного займа '{0}'.{1}Проверьте правильность заполнения детали в интерфейсе 'Ценные бумаги'",
                        officialNumber, Environment.NewLine);
                    return false;
                }
                // Example: 5 journal rows with 2 null Coupon values return false, and the message
                // shows 2.
                if (withoutSum > 0)
                {
                    message = string.Format("В детали «Журнал ставок процентов» облигационного займа '{0}' не заполнены суммы купонов ({1}).{2}Проверьте правильность заполнения детали в интерфейсе 'Ценные бумаги'",
                        officialNumber, withoutSum, Environment.NewLine);
                    return false;
                }
            }
            // On success, message is left as the caller passed it.
            return true;
        }
    }
}
