/*
 * Builds penalty rows for a credit by cutting time into intervals at shifted due dates and actual
 * payment dates, and charging a rate on the planned-minus-actual shortfall in each interval.
 * GetPenalties collects the boundary dates, using GetPenaltyEndPeriod to move each due date
 * according to credit type and penalty kind. For each pair of neighbouring dates it takes
 * cumulative plan and fact totals through GetSum. When plan exceeds fact, GetPercent supplies the
 * dated rate scaled by the credit's multiplier, and a row is appended to the caller's
 * penaltyTable. The holiday calendar is built once in the constructor and shared by every date
 * shift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvefen.FM.ServerLibrary;
using System.Data;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.Common;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Garvefen.FM.Client.Reports;
using Garvefen.FM.Common;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    class PenaltiesHelper
    {
        private IScheme scheme;
        private Holidays holydays;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="scheme"></param>
        internal PenaltiesHelper(IScheme scheme)
        {
            this.scheme = scheme;
            // The holiday calendar comes from the same scheme, so working-day shifts follow that
            // scheme's calendar.
            holydays = new Holidays(scheme);
        }
        /// <summary>
        /// Получить пени/проценты
        /// </summary>
        /// <param name="planTable"></param>
        /// <param name="factTable"></param>
        /// <returns></returns>
        internal void GetPenalties(DataTable planTable, DataTable factTable, Credit credit,
            string penaltyName, ref DataTable penaltyTable)
        {
            //Выбираем все даты, планового моженты закончились, и фактические поступления были раньше
            List<DateTime> dateList = new List<DateTime>();

            // Only due dates up to today become boundaries. Each is moved by GetPenaltyEndPeriod
            // and then one day back, so the boundary falls on the day before the date returned
            // there.
            foreach (DataRow dr in planTable.Select(String.Format("EndDate <= '{0}'",
                DateTime.Today)))
            {
                DateTime endPeriod = GetPenaltyEndPeriod(Convert.ToDateTime(dr["EndDate"]),
                    credit.CreditsType, penaltyName, this.holydays, this.scheme);
                
                // Two plan rows that map to the same boundary add a single edge, so no zero-length
                // interval is created.
                if (!dateList.Contains(endPeriod.AddDays(-1)))
                {
                    dateList.Add(endPeriod.AddDays(-1));
                }
            }
            // Actual payment dates up to today are used as boundaries without any shift.
            foreach (DataRow dr in factTable.Select(String.Format("FactDate <= '{0}'",
                DateTime.Today)))
            {
                DateTime factDate = Convert.ToDateTime(dr["FactDate"]);
                
                if (!dateList.Contains(factDate))
                {
                    dateList.Add(factDate);
                }
            }

            // The current moment closes the last interval. Because DateTime.Now carries a time of
            // day, it usually differs from the midnight dates already collected and is added.
            if (!dateList.Contains(DateTime.Now))
            {
                dateList.Add(DateTime.Now);
            }
            //Сортируем по возрастанию
            dateList.Sort();
            //Цикл по всем датам, в которые производились изменения
            for (int i = 0; i < dateList.Count - 1; i++)
            {
                // Neighbouring dates form one interval, so n dates give n-1 intervals, and fewer
                // than two dates give no rows.
                DateTime startDate = dateList[i];
                DateTime endDate = dateList[i + 1];
                //Получаем суммы до первой даты
                decimal planSum = GetSum(planTable, startDate, "EndDate", credit.RefOKV == -1 ? "Sum" : "CurrencySum");
                decimal factSum = GetSum(factTable, startDate, "FactDate", credit.RefOKV == -1 ? "Sum" : "CurrencySum");
                //Если плановая СУ превышает фактическую
                if (planSum > factSum)
                {
                    //Получаем ставку пени
                    decimal penaltyPercent = GetPercent(credit, endDate, penaltyName);
                    // The percent becomes a fraction rounded to 10 places; a rate of 0.1 gives a
                    // coef of 0.001.
                    decimal coef = Math.Round(penaltyPercent / 100, 10, MidpointRounding.AwayFromZero);
                    //Просрочка
                    decimal payDif = planSum - factSum;
                    // With plan 1000, fact 400, 10 days and coef 0.001, the penalty is 600 * 10 *
                    // 0.001 = 6. Days counts whole days only.
                    decimal penalty = payDif * (endDate - startDate).Days * coef;
                    //Вносим в таблицу
                    DataRow row = penaltyTable.NewRow();
                    if (credit.RefOKV == -1)
                    {
                        row["Sum"] = penalty;
                    }
                    else
                    {
                        // A currency penalty stays in currency and is converted with the latest
                        // rate as of today, not the rate at the interval dates.
                        decimal exchangeRate = Utils.GetLastCurrencyExchange(DateTime.Today, credit.RefOKV);
                        row["CurrencySum"] = penalty;
                        row["Sum"] = penalty * exchangeRate;
                        row["ExchangeRate"] = exchangeRate;
                        row["IsPrognozExchRate"] = false;
                    }
                    row["Penalty"] = coef;
                    // StartDate is the last day of startDate's month, so 14 March gives 31 March.
                    // The exact bounds are stored in StartPenaltyDate and EndPenaltyDate.
                    row["StartDate"] = new DateTime(startDate.Year, startDate.Month,
                        DateTime.DaysInMonth(startDate.Year, startDate.Month));
                    row["LateDate"] = (endDate - startDate).Days;
                    row["RefOKV"] = credit.RefOKV;
                    // PenaltySum holds the overdue base that the penalty was charged on, not the
                    // penalty itself.
                    row["PenaltySum"] = payDif;
                    row["StartPenaltyDate"] = startDate;
                    row["EndPenaltyDate"] = endDate;

                    penaltyTable.Rows.Add(row);
                }
            }
        }
        /// <summary>
        /// Рассчитать сумму
        /// </summary>
        /// <param name="table"></param>
        /// <param name="time"></param>
        /// <param name="dateColumn"></param>
        /// <param name="sumColumn"></param>
        /// <returns></returns>
        private decimal GetSum(DataTable table, DateTime time, string dateColumn, string sumColumn)
        {
            decimal sum = 0;
            // Rows dated on or before time are added. Null or unparsable sums are skipped, so an
            // empty table gives 0.
            foreach (DataRow dr in table.Select(String.Format("{0} <= '{1}'",
                dateColumn, time)))
            {
                decimal delta;
                if (!dr.IsNull(sumColumn) && decimal.TryParse(dr[sumColumn].ToString(),
                    out delta))
                {
                    sum += delta;
                }
            }
            return sum;
        }
        /// <summary>
        /// Получить последний период для расчета пени
        /// </summary>
        /// <param name="endPeriod"></param>
        /// <returns></returns>
        private static DateTime GetPenaltyEndPeriod(DateTime endPeriod,
            CreditsTypes type, string penaltyName, Holidays holydays, IScheme scheme)
        {
            DateTime retVal = endPeriod;
            // Debt penalties start from the due date itself: with the caller's AddDays(-1), the
            // interval boundary is the due date.
            if (penaltyName == "PenaltyDebt")
            {
                return retVal.AddDays(1);
            }
            //Если держится кредит и рассчитываются проценты, то рассчитываем по новому алгоритму
            if (type == CreditsTypes.Bonds && String.Compare(penaltyName, "PenaltyPercent", true) == 0)
            {
                // For bond percent penalties with this OKTMO constant, the result is the working
                // date of the due date plus one day, with no move to the 10th.
                if (scheme.GlobalConstsManager.Consts["OKTMO"].Value.ToString() == "63 000 000")
                {
                    DateTime tempDate = holydays.GetWorkDate(retVal);

                    return tempDate.AddDays(1);
                }
                else
                {
                    // Otherwise the date moves to the 10th. Days 1 to 10 stay in the same month,
                    // and later days go to the next month, so 25 January becomes 10 February.
                    if (endPeriod.Day <= 10)
                    {
                        retVal = new DateTime(endPeriod.Year, endPeriod.Month, 10);
                    }
                    else
                    {
                        retVal = new DateTime(endPeriod.Year, endPeriod.AddMonths(1).Month, 10);
                        // A December date produces month 1 of the same year, so a year is added:
                        // 15 December becomes 10 January of the next year.
                        if (endPeriod.Month == 12)
                        {
                            retVal = retVal.AddYears(1);
                        }
                    }
                }
            }
            // Other credit types and penalty names reach this line without a shift, giving the
            // working date of the due date plus one day.
            return holydays.GetWorkDate(retVal).AddDays(1);
        }
        /// <summary>
        /// Возвращает ставку
        /// </summary>
        /// <param name="percentDate"></param>
        /// <returns></returns>
        private static decimal GetPercent(Credit credit, DateTime percentDate, string percentName)
        {
            // The rate classifier is read on every call through the navigation singleton's active
            // scheme, not through the helper's scheme field.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity percents = scheme.RootPackage.FindEntityByName("961f6510-026c-4211-bc30-232b76b3eccd");
            DataTable percentTable;
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                percentTable = (DataTable)db.ExecQuery(String.Format("select ID, InputDate, PercentRate from {0}",
                    percents.FullDBName), QueryResultTypes.DataTable);
                //Если нет данных в классификаторе, то сообщаем об ошибке
                if (percentTable.Rows.Count == 0)
                {
                    // An empty classifier aborts the whole penalty calculation with this
                    // exception.
                    throw new FinSourcePlanningException(String.Format("Для рассчета ставок процентов необходимо заполнить классификатор \"{0}\".",
                        percents.FullCaption));
                }
            }
            //Выбираем ставку, чтобы дата начала действия ставки была меньше или равна дате платежа
            DataRow[] rows = percentTable.Select(String.Format("InputDate <= '{0}'",
                percentDate), "InputDate DESC");
            // Rows are sorted by InputDate descending, so rows[0] is the latest rate in force on
            // or before percentDate. When no such rate exists, 0 is returned and the interval's
            // penalty is 0.
            if (rows.Length != 0)
            {
                decimal rate = Convert.ToDecimal(rows[0]["PercentRate"]);
                // The classifier rate is multiplied by the credit's debt or percent multiplier,
                // depending on the penalty name.
                if (percentName == "PenaltyDebt")
                {
                    return rate * credit.PenaltyDebtRate;
                }
                else
                {
                    return rate * credit.PenaltyPercentRate;
                }
            }
            else
            {
                return 0;
            }
        }
    }
}
