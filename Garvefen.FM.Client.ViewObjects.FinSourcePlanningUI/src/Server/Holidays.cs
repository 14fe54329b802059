/*
 * Decides which dates are working days: Saturdays, Sundays and the dates read from a holidays
 * reference table count as non-working, and a date can be moved onto a working day. The
 * constructor loads every holiday date into a set once, so it needs a scheme that has that entity.
 * After that, IsHoliday and both GetWorkDate overloads work only on the in-memory set and never go
 * back to the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Рабочие дни: выходные (суббота, воскресенье) и праздники из справочника "Перечень
    /// праздников".
    /// </summary>
    public class Holidays
    {
        /// <summary>
        /// Holds dates with the time cut off, so every lookup must also use .Date.
        /// </summary>
        private readonly HashSet<DateTime> holidays = new HashSet<DateTime>();

        public Holidays(IScheme scheme)
        {
            // The entity is found by this exact name, and its FullDBName is used as the table in
            // the query.
            IEntity entity = scheme.RootPackage.FindEntityByName("5db49310-e35b-4f15-8654-64cbbfb63d3a");
            // The connection is disposed as soon as the dates are read, because later calls never
            // query again.
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                // Rows with an empty DateHoliday are filtered out in SQL, so Convert.ToDateTime
                // never sees a database null here.
                DataTable table = (DataTable)db.ExecQuery(
                    string.Format("select DateHoliday from {0} where DateHoliday is not null", entity.FullDBName), QueryResultTypes.DataTable);
                foreach (DataRow row in table.Rows)
                    holidays.Add(Convert.ToDateTime(row[0]).Date);
            }
        }

        public bool IsHoliday(DateTime date)
        {
            // The weekend test needs no time cut because DayOfWeek ignores the time of day; the
            // set lookup uses date.Date, so 10:30 on a listed holiday still counts.
            return date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday || holidays.Contains(date.Date);
        }

        /// <summary>
        /// Переносит нерабочий день на следующий рабочий (NextDay) или на предыдущий (LastDay).
        /// </summary>
        public void GetWorkDate(DayCorrection correction, ref DateTime date)
        {
            // With NoCorrection the date is returned as is, even when it falls on a weekend or
            // holiday.
            if (correction == DayCorrection.NoCorrection)
                return;
            // Each step moves by (int)correction days, so the enum value sets both the size and
            // the direction of the step. With a one-day forward step, a Saturday moves to Sunday
            // and then to Monday, and stops there unless Monday is listed.
            while (IsHoliday(date))
                date = date.AddDays((int)correction);
        }

        /// <summary>Первый рабочий день начиная с date.</summary>
        public DateTime GetWorkDate(DateTime date)
        {
            // The parameter is a local copy, so passing it by ref changes only this copy and never
            // the caller's variable.
            GetWorkDate(DayCorrection.NextDay, ref date);
            return date;
        }
    }
}
