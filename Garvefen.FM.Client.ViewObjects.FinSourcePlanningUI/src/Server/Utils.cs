using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Общие запросы расчетов модуля.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Уровень бюджета региона по константе TerrPartType; -1, если константы нет.
        /// </summary>
        public static int GetBudgetLevel(IScheme scheme)
        {
            if (!scheme.GlobalConstsManager.Consts.ContainsKey("TerrPartType"))
                return -1;
            return GetBudgetLevel(Convert.ToInt32(scheme.GlobalConstsManager.Consts["TerrPartType"].Value));
        }

        /// <summary>
        /// Уровень бюджета (fx.BudgetLevels) по типу территории: субъект (3) - бюджет субъекта (3),
        /// муниципальный район (4) - бюджет района (5), городской округ (7) - бюджет округа (15).
        /// </summary>
        public static int GetBudgetLevel(int terrType)
        {
            switch (terrType)
            {
                case 3: return 3;
                case 4: return 5;
                case 7: return 15;
                default: return -1;
            }
        }

        /// <summary>
        /// ID неудаленного источника данных поставщика supplierCode с кодом данных dataCode за год
        /// year; -1, если его нет. kindCode - код вида данных, для которого ищется источник.
        /// </summary>
        public static int GetDataSourceID(IDatabase db, string supplierCode, int kindCode, int dataCode, int year)
        {
            object id = db.ExecQuery("select ID from DataSources where SupplierCode = ? and DataCode = ? and Year = ? and Deleted = 0 order by ID",
                QueryResultTypes.Scalar,
                new DbParameterDescriptor("SupplierCode", supplierCode),
                new DbParameterDescriptor("DataCode", dataCode),
                new DbParameterDescriptor("Year", year));
            return id == null || id == DBNull.Value ? -1 : Convert.ToInt32(id);
        }

        /// <summary>Записи детали (объекта ассоциации associationKey), ссылающиеся на запись masterID.</summary>
        public static DataTable GetDetailTable(IDatabase db, int masterID, string associationKey)
        {
            return GetDetailTable(db, masterID, associationKey, null);
        }

        /// <summary>
        /// Записи детали, ссылающиеся на запись masterID, одной версии расчета (даты формирования
        /// и названия; версия без даты - записи без них).
        /// </summary>
        public static DataTable GetDetailTable(IDatabase db, int masterID, string associationKey, VersionParams version)
        {
            IEntityAssociation association = (IEntityAssociation)FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme
                .GetObjectByKey(associationKey);
            string query = string.Format("select * from {0} where {1} = ?", association.RoleData.FullDBName, association.RoleDataAttribute.Name);
            List<IDbDataParameter> parameters = new List<IDbDataParameter> { new DbParameterDescriptor("p0", masterID) };
            if (version != null && version.CalculationDate.HasValue)
            {
                query += " and EstimtDate = ? and CalcComment = ?";
                parameters.Add(new DbParameterDescriptor("p1", version.CalculationDate.Value));
                parameters.Add(new DbParameterDescriptor("p2", version.CalculationComment));
            }
            else if (version != null)
                query += " and EstimtDate is null";
            return (DataTable)db.ExecQuery(query, QueryResultTypes.DataTable, parameters.ToArray());
        }

        /// <summary>
        /// Записи детали, ссылающиеся на запись masterID и отобранные условием filter; его параметры
        /// values подставляются на места "?" по порядку.
        /// </summary>
        public static DataTable GetDetailTable(int masterID, string associationKey, IScheme scheme, string filter, object[] values)
        {
            IEntityAssociation association = (IEntityAssociation)scheme.GetObjectByKey(associationKey);
            List<IDbDataParameter> parameters = new List<IDbDataParameter> { new DbParameterDescriptor("p0", masterID) };
            for (int i = 0; i < values.Length; i++)
                parameters.Add(new DbParameterDescriptor("p" + (i + 1), values[i]));
            using (IDatabase db = scheme.SchemeDWH.DB)
                return (DataTable)db.ExecQuery(string.Format("select * from {0} where {1} = ? and ({2})",
                    association.RoleData.FullDBName, association.RoleDataAttribute.Name, filter), QueryResultTypes.DataTable, parameters.ToArray());
        }

        /// <summary>Число дней в году.</summary>
        public static int GetYearBase(int year)
        {
            return DateTime.IsLeapYear(year) ? 366 : 365;
        }

        /// <summary>
        /// Число месяцев периода со знаком минус (0 - для дня, единовременной и другой
        /// периодичности).
        /// </summary>
        public static int GetSubtractValue(PayPeriodicity periodicity)
        {
            switch (periodicity)
            {
                case PayPeriodicity.Month: return -1;
                case PayPeriodicity.Quarter: return -3;
                case PayPeriodicity.HalfYear: return -6;
                case PayPeriodicity.Year: return -12;
                default: return 0;
            }
        }

        /// <summary>
        /// Конец периода, начатого в startPeriod: день day (последний, если его нет в месяце)
        /// месяца через monthsCount месяцев, или этого же месяца, если day еще не наступил. При
        /// ежедневной периодичности период - один день.
        /// </summary>
        public static DateTime GetEndPeriod(DateTime startPeriod, PayPeriodicity periodicity, int day, int monthsCount)
        {
            if (periodicity == PayPeriodicity.Day)
                return startPeriod;
            if (day <= 0)
                day = 31;
            if (startPeriod.Day < day)
                monthsCount--;
            DateTime month = startPeriod.AddMonths(monthsCount);
            return new DateTime(month.Year, month.Month, Math.Min(day, DateTime.DaysInMonth(month.Year, month.Month)));
        }

        /// <summary>
        /// Число периодов выплат с start по end (для другой периодичности - число строк periods).
        /// </summary>
        public static int GetPeriodCount(DateTime start, DateTime end, PayPeriodicity periodicity, int payDay, DataTable periods, bool chargeFirstDay)
        {
            if (periodicity == PayPeriodicity.Other)
                return periods.Rows.Count;
            if (periodicity == PayPeriodicity.Single)
                return 1;
            if (payDay == 0)
                payDay = DateTime.DaysInMonth(start.Year, start.Month);
            int monthsCount = -GetSubtractValue(periodicity);
            int count = 0;
            for (DateTime periodStart = start; periodStart <= end; count++)
                periodStart = GetEndPeriod(periodStart, periodicity, payDay, monthsCount).AddDays(1);
            return count;
        }

        /// <summary>Последний курс валюты refOKV на дату date или раньше (0, если курсов нет).</summary>
        public static decimal GetLastCurrencyExchange(DateTime date, int refOKV)
        {
            using (IDatabase db = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                object rate = db.ExecQuery("select ExchangeRate from d_S_ExchangeRate where RefOKV = ? and DateFixing <= ? order by DateFixing desc",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("RefOKV", refOKV), new DbParameterDescriptor("DateFixing", date));
                return rate == null || rate == DBNull.Value ? 0 : Convert.ToDecimal(rate);
            }
        }

        /// <summary>
        /// Переводит договор row объекта entity из действующих договоров (вариант 0) в архив
        /// (вариант -2), а из любого другого варианта - в действующие.
        /// </summary>
        public static void SetNewVariant(DataRow row, IEntity entity, IScheme scheme)
        {
            int newVariant = Convert.ToInt32(row["RefVariant"]) == 0 ? -2 : 0;
            using (IDatabase db = scheme.SchemeDWH.DB)
                db.ExecQuery(string.Format("update {0} set RefVariant = ? where ID = ?", entity.FullDBName), QueryResultTypes.NonQuery,
                    new DbParameterDescriptor("RefVariant", newVariant), new DbParameterDescriptor("ID", row["ID"]));
            row["RefVariant"] = newVariant;
            row.AcceptChanges();
        }

        /// <summary>Число записей объекта entityKey, отобранных условием filter.</summary>
        public static int GetRowsCount(string entityKey, IScheme scheme, string filter)
        {
            IEntity entity = scheme.RootPackage.FindEntityByName(entityKey);
            using (IDatabase db = scheme.SchemeDWH.DB)
                return Convert.ToInt32(db.ExecQuery(string.Format("select count(*) from {0} where {1}", entity.FullDBName, filter),
                    QueryResultTypes.Scalar));
        }
    }
}
