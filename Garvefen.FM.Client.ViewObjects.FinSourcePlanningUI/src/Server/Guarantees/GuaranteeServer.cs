/*
 * Server-side calculations for a guarantee and its guaranteed contract, whose details are linked
 * to the guarantee through RefGrnt. Details are read by GetDetail, new rows are built in empty
 * tables from NewTable, and each plan is saved by Replace, which deletes the guarantee's old rows
 * and then inserts the new ones. Amounts here are rouble-based, and the factory returns the
 * currency subclass for any other currency. CalcDebtServicePlan loads the saved main-debt plan
 * into a field that GetPercentPay reads, so the main-debt plan has to be stored before the service
 * plan is calculated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees
{
    /// <summary>
    /// Расчеты по гарантии в рублях: журнал ставок, планы привлечения, погашения, обслуживания
    /// долга и исполнения обязательств гарантируемого договора, пени, остаток задолженности.
    /// Договор в валюте считает GuaranteeCurrencyServer.
    /// </summary>
    public class GuaranteeServer
    {
        /// <summary>
        /// Entity keys, looked up by name in the scheme's root package, that lead to each guarantee
        /// detail.
        /// </summary>
        protected const string t_S_PrincipalContrGrnt = "44ffbcd4-7dd7-455d-a871-0bc681dd6f51";
        protected const string t_S_PlanAttractGrnt = "b53d5d80-9864-46e3-a2f6-624ef8768754";
        protected const string t_S_PlanAttractPrGrnt = "e564ffa6-40f8-4e37-9a9e-d18e6aed0e1c";
        protected const string t_S_PlanDebtPrGrnt = "de44ff85-dc5f-4118-9e84-a86b1c9cc1d3";
        protected const string t_S_FactDebtPrGrnt = "e27a1f65-e277-434f-a3e0-90f6e076ca33";
        protected const string t_S_PlanServicePrGrnt = "f48a80f6-5d8b-4710-8d24-bec84470f9be";
        protected const string t_S_FactPercentPrGrnt = "09865793-fae0-4cf7-95b3-c0dcd5bb7340";
        protected const string t_S_ChargePenaltyDebtPrGrnt = "119dbf65-1e35-4e0c-9b4a-43e63e1f34c5";
        protected const string t_S_PrGrntChargePenaltyPercent = "86654a00-5dfc-430e-8b69-da3e62d8b21a";
        protected const string t_S_JournalPercentGrnt = "c1c09e58-c013-4005-9a12-aed8f2f466fd";
        /// <summary>
        /// Detail column that links a row to its guarantee.
        /// </summary>
        private const string refGrnt = "RefGrnt";

        /// <summary>
        /// Used for writes and entity lookups; the static readers go through ActiveScheme instead.
        /// </summary>
        protected readonly IScheme scheme;

        /// <summary>План погашения основного долга договора, по которому считаются проценты.</summary>
        private DataTable debtPlan;

        internal GuaranteeServer(IScheme scheme)
        {
            this.scheme = scheme;
        }

        /// <summary>Сервер расчетов для договора в валюте refOKV (-1 - рубли).</summary>
        public static GuaranteeServer GetGuaranteeServer(int refOKV, IScheme scheme)
        {
            // Any refOKV other than -1, whatever its value, gets the currency server.
            return refOKV == -1 ? new GuaranteeServer(scheme) : new GuaranteeCurrencyServer(scheme);
        }

        /// <summary>
        /// Static helpers have no instance scheme, so they reach the database through the
        /// workplace's active scheme.
        /// </summary>
        private static IScheme ActiveScheme
        {
            get { return FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme; }
        }

        /// <summary>Записи детali entityKey гарантии guaranteeId.</summary>
        private static DataTable GetDetail(string entityKey, object guaranteeId)
        {
            // Rows are ordered by ID, so callers that take the first row get the one with the
            // lowest ID.
            IEntity entity = ActiveScheme.RootPackage.FindEntityByName(entityKey);
            using (IDatabase db = ActiveScheme.SchemeDWH.DB)
                return (DataTable)db.ExecQuery(string.Format("select * from {0} where RefGrnt = ? order by ID", entity.FullDBName),
                    QueryResultTypes.DataTable, new DbParameterDescriptor("p0", guaranteeId));
        }

        /// <summary>Заполнена ли деталь "Гарантируемый договор" гарантии.</summary>
        public static bool PrincipalContractFilled(int guaranteeId)
        {
            // Each call runs a query; the result is true when at least one contract row exists.
            return GetDetail(t_S_PrincipalContrGrnt, guaranteeId).Rows.Count > 0;
        }

        /// <summary>Гарантируемый договор гарантии (первая запись детали; null, если ее нет).</summary>
        public static DataRow GetPrincipalContract(DataRow guaranteeRow)
        {
            DataTable table = GetDetail(t_S_PrincipalContrGrnt, guaranteeRow["ID"]);
            // When several contract rows exist, only the lowest-ID one is used.
            return table.Rows.Count == 0 ? null : table.Rows[0];
        }

        private PrincipalContract GetPrincipalContract(Guarantee guarantee)
        {
            return new PrincipalContract(GetPrincipalContract(guarantee.Row), guarantee);
        }

        /// <summary>Удаляет записи гарантии из таблицы entity (с условием condition) и пишет table.</summary>
        private void Replace(IEntity entity, int guaranteeId, DataTable table, string condition, params IDbDataParameter[] values)
        {
            // The guarantee id is always p0, matching the first placeholder; the extra values must
            // match, in order, the placeholders in condition.
            List<IDbDataParameter> parameters = new List<IDbDataParameter> { new DbParameterDescriptor("p0", guaranteeId) };
            parameters.AddRange(values);
            // The delete runs on its own connection and finishes before the updater writes, so the
            // two steps are separate operations.
            using (IDatabase db = scheme.SchemeDWH.DB)
                db.ExecQuery(string.Format("delete from {0} where RefGrnt = ?{1}", entity.FullDBName, condition),
                    QueryResultTypes.NonQuery, parameters.ToArray());
            // The filter 1 = 2 selects no rows, which gives an updater bound to the entity without
            // loading data; Update then writes the rows of table.
            using (IDataUpdater updater = entity.GetDataUpdater("1 = 2", null, null))
                updater.Update(ref table);
        }

        /// <summary>Пустая таблица записей объекта entity.</summary>
        private static DataTable NewTable(IEntity entity)
        {
            DataTable table = new DataTable();
            // Filling through a filter that matches nothing gives a table with the entity's
            // columns and no rows.
            using (IDataUpdater updater = entity.GetDataUpdater("1 = 2", null, null))
                updater.Fill(ref table);
            return table;
        }

        private IEntity Entity(string key)
        {
            return scheme.RootPackage.FindEntityByName(key);
        }

        #region Журнал ставок процентов

        /// <summary>
        /// Журнал ставок процентов гарантии guaranteeId: ставка каждого договора rows с его даты
        /// начала; без ставки договора - ставка ЦБ на эту дату (запись d_S_JournalCB_RowID, если
        /// она задана). clearJournalPercent - прежние записи журнала удаляются.
        /// </summary>
        public void CalcPercents(DataRow[] rows, int guaranteeId, int d_S_JournalCB_RowID, bool clearJournalPercent)
        {
            IEntity journal = Entity(t_S_JournalPercentGrnt);
            DataTable table = NewTable(journal);
            // One journal row per contract, in the order of rows, each taking effect from that
            // contract's StartDate.
            foreach (DataRow contract in rows)
            {
                object percent = contract["CreditPercent"];
                // A null contract rate falls back to a CB rate; if none is found, GetCBPercent
                // throws before anything is written.
                if (percent == DBNull.Value)
                    percent = GetCBPercent(Convert.ToDateTime(contract["StartDate"]), d_S_JournalCB_RowID);
                DataRow row = table.NewRow();
                // Each row takes its own value from the entity's generator.
                row["ID"] = journal.GetGeneratorNextValue;
                row[refGrnt] = guaranteeId;
                row["ChargeDate"] = contract["StartDate"];
                row["CreditPercent"] = percent;
                table.Rows.Add(row);
            }
            // When clearing, all of the guarantee's existing journal rows are deleted first;
            // otherwise the new rows are added beside the old ones.
            if (clearJournalPercent)
                Replace(journal, guaranteeId, table, string.Empty);
            else
                using (IDataUpdater updater = journal.GetDataUpdater("1 = 2", null, null))
                    updater.Update(ref table);
        }

        private decimal GetCBPercent(DateTime date, int journalCBRowID)
        {
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                // With -1, the latest rate entered on or before date is used, because the scalar
                // takes the first row of the descending order. For example, with rates entered in
                // February and June, a contract starting in April gets the February rate. Any
                // other id uses that fixed journal row, whatever the date.
                object rate = journalCBRowID == -1
                    ? db.ExecQuery("select PercentRate from d_S_JournalCB where InputDate <= ? order by InputDate desc",
                        QueryResultTypes.Scalar, new DbParameterDescriptor("p0", date))
                    : db.ExecQuery("select PercentRate from d_S_JournalCB where ID = ?",
                        QueryResultTypes.Scalar, new DbParameterDescriptor("p0", journalCBRowID));
                // Null means no matching journal row and DBNull a row with an empty rate; either
                // one stops the calculation with a planning exception.
                if (rate == null || rate == DBNull.Value)
                    throw new FinSourcePlanningException("Не задана ставка гарантируемого договора, и в журнале ставок ЦБ нет ставки на дату его начала");
                return Convert.ToDecimal(rate);
            }
        }

        #endregion

        #region Планы

        /// <summary>План привлечения гарантируемого договора: вся сумма договора в дату его начала.</summary>
        public void FillAttractPlan(Guarantee guarantee, int baseYear, IScheme scheme)
        {
            PrincipalContract contract = GetPrincipalContract(guarantee);
            IEntity entity = Entity(t_S_PlanAttractPrGrnt);
            DataTable table = NewTable(entity);
            // The plan is a single payment: the whole contract sum, starting and ending on the
            // contract's StartDate.
            DataRow row = table.NewRow();
            row["ID"] = entity.GetGeneratorNextValue;
            row[refGrnt] = guarantee.ID;
            row["Payment"] = 1;
            row["StartDate"] = contract.StartDate;
            row["EndDate"] = contract.StartDate;
            row["Sum"] = contract.Sum;
            row["RefOKV"] = contract.RefOkv;
            // Currency fields are set only for a contract whose currency is not -1; rouble rows
            // leave them unset.
            if (contract.RefOkv != -1)
            {
                row["CurrencySum"] = contract.CurrencySum;
                row["ExchangeRate"] = contract.ExchangeRate;
                row["IsPrognozExchRate"] = contract.IsPrognozExchRate;
            }
            // RefKIF is resolved by the planning service from the entity key, a fixed key, the
            // guarantee's Regress value and the current source.
            row["RefKIF"] = scheme.FinSourcePlanningFace.GetGuaranteeClassifierRef(t_S_PlanAttractPrGrnt,
                "a531f087-b785-4ab6-8934-6f7f29ea4660", guarantee.Regress, FinSourcePlanningNavigation.Instance.CurrentSourceID);
            table.Rows.Add(row);
            // The guarantee's whole previous attraction plan is replaced.
            Replace(entity, guarantee.ID, table, string.Empty);
        }

        /// <summary>
        /// План исполнения обязательств по гарантии: платежи планов погашения основного долга
        /// (вид суммы 1) и обслуживания долга (последний расчет, вид суммы 2) гарантируемого договора.
        /// </summary>
        public void CalcObligationExecutionPlan(Guarantee guarantee, int baseYear)
        {
            DataTable debt = GetDetail(t_S_PlanDebtPrGrnt, guarantee.ID);
            // Only the latest service-plan calculation is taken, so older calculations kept in the
            // detail do not add extra payments.
            DataTable service = LastVersion(GetDetail(t_S_PlanServicePrGrnt, guarantee.ID));
            // The method fails only when both plans are empty; a single empty plan just
            // contributes no rows.
            if (debt.Rows.Count == 0 && service.Rows.Count == 0)
                throw new FinSourcePlanningException("Не заполнены планы погашения основного долга и обслуживания долга гарантируемого договора");
            IEntity entity = Entity(t_S_PlanAttractGrnt);
            DataTable table = NewTable(entity);
            // Main-debt rows come first, then service rows, each sorted by EndDate. For example, 3
            // debt rows and 2 service rows give payments 1 to 3 with RefTypSum 1 and payments 4 to
            // 5 with RefTypSum 2.
            foreach (DataTable plan in new[] { debt, service })
                foreach (DataRow planRow in plan.Select(string.Empty, "EndDate"))
                {
                    DataRow row = table.NewRow();
                    row["ID"] = entity.GetGeneratorNextValue;
                    row[refGrnt] = guarantee.ID;
                    // Rows.Count is read before the row is added, so numbering starts at 1 and
                    // runs across both plans.
                    row["Payment"] = table.Rows.Count + 1;
                    row["RefTypSum"] = plan == debt ? 1 : 2;
                    // Both source details need every one of these columns, or the column lookup
                    // throws.
                    foreach (string column in new[] { "StartDate", "EndDate", "Sum", "CurrencySum", "ExchangeRate", "IsPrognozExchRate", "RefOKV" })
                        row[column] = planRow[column];
                    table.Rows.Add(row);
                }
            Replace(entity, guarantee.ID, table, string.Empty);
        }

        /// <summary>Записи последнего расчета (наибольшей даты формирования) плана.</summary>
        private static DataTable LastVersion(DataTable plan)
        {
            // Ordering by EstimtDate and then ID, both descending, picks the most recent
            // calculation and breaks ties by the highest ID.
            DataRow[] last = plan.Select("EstimtDate is not null", "EstimtDate desc, ID desc");
            // With no dated rows, the plan is returned unchanged, including an empty plan.
            if (last.Length == 0)
                return plan;
            // Clone copies only the schema, and the matching rows are imported into it.
            DataTable result = plan.Clone();
            // A calculation is identified by EstimtDate together with CalcComment. The date is
            // written as a # literal for the DataTable filter expression, and apostrophes in the
            // comment are doubled.
            foreach (DataRow row in plan.Select(string.Format("EstimtDate = #{0:MM/dd/yyyy HH:mm:ss}# and CalcComment = '{1}'",
                last[0]["EstimtDate"], Convert.ToString(last[0]["CalcComment"]).Replace("'", "''"))))
                result.ImportRow(row);
            return result;
        }

        /// <summary>
        /// План погашения основного долга гарантируемого договора с startDate по endDate равными
        /// долями с периодичностью payPeriodicity (день платежа payDay); прежний план заменяется.
        /// </summary>
        public void CalcMainDebtPlan(Guarantee guarantee, DateTime startDate, DateTime endDate, PayPeriodicity payPeriodicity, int payDay, DataTable periods)
        {
            PrincipalContract contract = GetPrincipalContract(guarantee);
            IEntity entity = Entity(t_S_PlanDebtPrGrnt);
            DataTable table = NewTable(entity);
            FillMainPlanTable(contract, table, refGrnt, startDate, endDate, payPeriodicity, payDay, periods, entity);
            // Every previous main-debt row of the guarantee is replaced, whatever its dates.
            Replace(entity, guarantee.ID, table, string.Empty);
        }

        /// <summary>
        /// План обслуживания долга гарантируемого договора по параметрам расчета; прежние записи
        /// расчета с той же датой формирования и названием заменяются.
        /// </summary>
        public void CalcDebtServicePlan(Guarantee guarantee, PercentCalculationParams calculationParams)
        {
            PrincipalContract contract = GetPrincipalContract(guarantee);
            // The saved main-debt plan is cached in debtPlan so GetPercentPay can lower the
            // balance for each period; the field stays set after the call.
            debtPlan = GetDetail(t_S_PlanDebtPrGrnt, guarantee.ID);
            IEntity entity = Entity(t_S_PlanServicePrGrnt);
            DataTable table = NewTable(entity);
            FillServicePlanTable(contract, table, refGrnt, entity, calculationParams, new Holidays(scheme));
            // Each row is stamped with the form date and comment that LastVersion and the Replace
            // condition use to tell calculations apart; CalcDate is the day of the run.
            foreach (DataRow row in table.Rows)
            {
                row["EstimtDate"] = calculationParams.FormDate;
                row["CalcComment"] = calculationParams.CalculationComment;
                row["CalcDate"] = DateTime.Today;
            }
            // Only rows with the same form date and comment are deleted, so the guarantee's other
            // calculations remain in the detail.
            Replace(entity, guarantee.ID, table, " and EstimtDate = ? and CalcComment = ?",
                new DbParameterDescriptor("p1", calculationParams.FormDate), new DbParameterDescriptor("p2", calculationParams.CalculationComment));
        }

        /// <summary>Платежи плана обслуживания долга по периодам (в рублях).</summary>
        protected virtual void FillServicePlanTable(PrincipalContract principalContract, DataTable dtData, string refMasterFieldName, IEntity entity, PercentCalculationParams calculationParams, Holidays holidays)
        {
            // shift is the negated value from Utils.GetSubtractValue for the periodicity and is
            // passed to every period-end calculation.
            int shift = -Utils.GetSubtractValue(calculationParams.PaymentsPeriodicity);
            // An EndPeriodDay of 0 becomes the last day of the start month, for example 28 or 29
            // in February; the new value is written back into calculationParams.
            if (calculationParams.EndPeriodDay == 0)
                calculationParams.EndPeriodDay = DateTime.DaysInMonth(calculationParams.StartDate.Year, calculationParams.StartDate.Month);
            // When FirstDayPayment is false, interest starts on the day after StartDate.
            DateTime startPeriod = calculationParams.FirstDayPayment ? calculationParams.StartDate : calculationParams.StartDate.AddDays(1);
            DateTime endPeriod = DateTime.MinValue;
            DateTime paymentDate = DateTime.MinValue;
            DateTime baseDate = startPeriod;
            // Numbering continues after the rows already in dtData, so an empty table gives the
            // first row Payment 1; for custom periods the same counter picks the CustomPeriods
            // row.
            int payment = dtData.Rows.Count;
            // For regular schedules GetPeriodDate clamps endPeriod to EndDate, so the last period
            // ends exactly there and the loop stops.
            while (endPeriod < calculationParams.EndDate)
            {
                GetPeriodDate(ref startPeriod, ref endPeriod, ref baseDate, ref paymentDate, calculationParams, shift, holidays, payment);
                // Interest is weighted by the period's year fraction, so a period that spans New
                // Year is split between the two years.
                decimal sumPay = GetPercentPay(startPeriod, endPeriod, calculationParams.PaymentsPeriodicity, principalContract,
                    GetPercentPeriods(startPeriod, endPeriod), calculationParams.RestRound);
                DataRow row = dtData.NewRow();
                row["ID"] = entity.GetGeneratorNextValue;
                row["Payment"] = ++payment;
                row["StartDate"] = startPeriod;
                row["EndDate"] = endPeriod;
                // Both ends are counted: a period from the 1st to the 31st has 31 days.
                row["DayCount"] = (endPeriod - startPeriod).Days + 1;
                row["PaymentDate"] = paymentDate;
                row["CreditPercent"] = principalContract.PercentRate;
                row["PercentRate"] = principalContract.PercentRate;
                // Rounded to two places with halves away from zero; the unrounded amount is not
                // kept.
                row["Sum"] = Math.Round(sumPay, 2, MidpointRounding.AwayFromZero);
                row["RefOKV"] = principalContract.RefOkv;
                row[refMasterFieldName] = principalContract.Guarantee.ID;
                dtData.Rows.Add(row);
                // The next period starts the day after this one ends, so regular periods follow
                // each other with no gap or overlap.
                startPeriod = endPeriod.AddDays(1);
            }
            // The last row's payment date is replaced by its period end, overriding the computed
            // payment day.
            if (dtData.Rows.Count > 0)
                dtData.Rows[dtData.Rows.Count - 1]["PaymentDate"] = dtData.Rows[dtData.Rows.Count - 1]["EndDate"];
        }

        /// <summary>Платежи плана погашения основного долга равными долями (в рублях).</summary>
        protected virtual void FillMainPlanTable(PrincipalContract principalContract, DataTable dtData, string refMasterFieldName, DateTime startDate, DateTime endDate, PayPeriodicity payPeriodicity, int payDay, DataTable periods, IEntity entity)
        {
            // payCount is the number of payments Utils counts for the schedule; the sum is divided
            // by it, so it must be positive.
            int payCount = Utils.GetPeriodCount(startDate, endDate, payPeriodicity, payDay, periods, true);
            int shift = -Utils.GetSubtractValue(payPeriodicity);
            // payDay 0 means month end: GetEndPeriod caps 31 to the month's length.
            if (payDay == 0)
                payDay = 31;
            decimal sum = principalContract.Sum;
            // Each share is rounded to two places, and the last payment takes the remainder, so
            // the payments add up exactly to the contract sum. For example, 1000 over 3 gives
            // 333.33, 333.33 and 333.34.
            decimal share = Math.Round(sum / payCount, 2, MidpointRounding.AwayFromZero);
            DateTime startPeriod = startDate;
            // endPeriod starts one day before startDate, so the loop runs at least once whenever
            // startDate is not after endDate.
            DateTime endPeriod = startDate.AddDays(-1);
            for (int payment = 1; endPeriod < endDate; payment++)
            {
                // Single periodicity gives one period up to endDate; any other periodicity ends
                // the period on payDay, shift months ahead.
                endPeriod = payPeriodicity == PayPeriodicity.Single ? endDate : GetEndPeriod(startPeriod, shift, payDay);
                // The period is cut at endDate, and the payCount-th payment always ends there,
                // which ends the loop.
                if (endPeriod > endDate || payment == payCount)
                    endPeriod = endDate;
                DataRow row = dtData.NewRow();
                row["ID"] = entity.GetGeneratorNextValue;
                row["Payment"] = payment;
                row["StartDate"] = startPeriod;
                row["EndDate"] = endPeriod;
                row["PaymentDate"] = endPeriod;
                // Any row that ends at endDate takes the remainder instead of the share.
                row["Sum"] = endPeriod < endDate ? share : sum - share * (payment - 1);
                row["RefOKV"] = principalContract.RefOkv;
                row[refMasterFieldName] = principalContract.Guarantee.ID;
                dtData.Rows.Add(row);
                startPeriod = endPeriod.AddDays(1);
            }
        }

        /// <summary>
        /// Границы очередного периода начисления процентов, начатого в startPeriod, и дата выплаты
        /// (с переносом с выходных); baseDate - начало следующего периода по графику.
        /// </summary>
        protected void GetPeriodDate(ref DateTime startPeriod, ref DateTime endPeriod, ref DateTime baseDate, ref DateTime paymentDate, PercentCalculationParams calculationParams, int shift, Holidays holidays, int payment)
        {
            // Custom schedules take both bounds from row payment of CustomPeriods and pay on the
            // period end, with no holiday shifting; payment must be below that table's row count.
            if (calculationParams.PaymentsPeriodicity == PayPeriodicity.Other)
            {
                startPeriod = Convert.ToDateTime(calculationParams.CustomPeriods.Rows[payment]["StartDate"]);
                endPeriod = Convert.ToDateTime(calculationParams.CustomPeriods.Rows[payment]["EndDate"]);
                paymentDate = endPeriod;
                return;
            }
            // The later of baseDate and startPeriod is used, so when a holiday shift moved the
            // previous end earlier, the next end is still computed from the unshifted schedule.
            endPeriod = calculationParams.PaymentsPeriodicity == PayPeriodicity.Single
                ? calculationParams.EndDate
                : Utils.GetEndPeriod(baseDate <= startPeriod ? startPeriod : baseDate, calculationParams.PaymentsPeriodicity, calculationParams.EndPeriodDay, shift);
            // baseDate records the unshifted end plus one day, before any holiday shift.
            baseDate = endPeriod.AddDays(1);
            // The end moves to a working day only when EndPeriodDayShift is set and the period is
            // not the last one.
            if (calculationParams.EndPeriodDayShift && endPeriod < calculationParams.EndDate)
                holidays.GetWorkDate(calculationParams.PaymentDayCorrection, ref endPeriod);
            // The end is clamped so that no period runs past EndDate.
            if (endPeriod > calculationParams.EndDate)
                endPeriod = calculationParams.EndDate;
            // The payment date is computed from the period start with PaymentDay, and it is always
            // moved to a working day according to PaymentDayCorrection.
            paymentDate = Utils.GetEndPeriod(startPeriod, calculationParams.PaymentsPeriodicity, calculationParams.PaymentDay, shift);
            holidays.GetWorkDate(calculationParams.PaymentDayCorrection, ref paymentDate);
        }

        /// <summary>Доля года в днях периода (дни каждого года - к числу дней в этом году).</summary>
        protected decimal GetPercentPeriods(DateTime startPeriod, DateTime endPeriod)
        {
            decimal result = 0;
            // Each pass covers one calendar year of the period, up to Dec 31 or to endPeriod, and
            // the next pass starts on Jan 1. For example, Dec 20 to Jan 10 gives 12 days over the
            // first year's base plus 10 days over the second year's base.
            for (DateTime start = startPeriod; start <= endPeriod; start = new DateTime(start.Year + 1, 1, 1))
            {
                DateTime end = endPeriod.Year > start.Year ? new DateTime(start.Year, 12, 31) : endPeriod;
                result += (decimal)((end - start).Days + 1) / Utils.GetYearBase(start.Year);
            }
            // A period whose end comes before its start gives 0.
            return result;
        }

        /// <summary>
        /// Проценты за период: остаток основного долга договора на начало периода (сумма договора
        /// минус плановые погашения до него) × ставка × доля года period.
        /// </summary>
        protected decimal GetPercentPay(DateTime startPeriod, DateTime endPeriod, PayPeriodicity payPeriodicity, PrincipalContract principalContract, decimal period, PercentRestRound restRound)
        {
            bool currency = principalContract.RefOkv != -1;
            // Currency contracts work in CurrencySum and subtract the plan rows' CurrencySum;
            // rouble contracts use Sum.
            decimal debt = currency ? principalContract.CurrencySum : principalContract.Sum;
            // debtPlan is set only by CalcDebtServicePlan; while it is null, the full contract
            // amount is charged in every period.
            if (debtPlan != null)
                foreach (DataRow row in debtPlan.Rows)
                    if (Convert.ToDateTime(row["EndDate"]) < startPeriod && !row.IsNull(currency ? "CurrencySum" : "Sum"))
                        debt -= Convert.ToDecimal(row[currency ? "CurrencySum" : "Sum"]);
            // A zero or negative balance gives no interest. For example, a balance of 100000 at 12
            // over a year fraction of 0.25 gives 3000.
            return debt <= 0 ? 0 : debt * principalContract.PercentRate / 100 * period;
        }

        /// <summary>Конец периода в addMonthsCount месяцев с startPeriod в день day месяца.</summary>
        protected static DateTime GetEndPeriod(DateTime startPeriod, int addMonthsCount, int day)
        {
            // When startPeriod's day comes before day, the target date in the start month counts
            // as the first step, so one month fewer is added. For example, Jan 10 with 3 months
            // and day 31 gives Mar 31, while Jan 31 gives Apr 30.
            if (startPeriod.Day < day)
                addMonthsCount--;
            DateTime month = startPeriod.AddMonths(addMonthsCount);
            // The day is capped to the length of the month.
            return new DateTime(month.Year, month.Month, Math.Min(day, DateTime.DaysInMonth(month.Year, month.Month)));
        }

        #endregion

        #region Пени

        /// <summary>Пени по просроченному основному долгу гарантируемых договоров гарантий rows.</summary>
        public Dictionary<string, string> CalculatePenaltiesMainDebt(DataRow[] rows, int baseYear)
        {
            return CalculatePenalties(rows, true);
        }

        /// <summary>Пени по просроченным процентам гарантируемых договоров гарантий rows.</summary>
        public Dictionary<string, string> CalculatePenaltiesPlanService(DataRow[] rows, int baseYear)
        {
            return CalculatePenalties(rows, false);
        }

        private Dictionary<string, string> CalculatePenalties(DataRow[] rows, bool mainDebt)
        {
            Dictionary<string, string> messages = new Dictionary<string, string>();
            foreach (DataRow row in rows)
            {
                // Each guarantee is processed on its own: a planning exception is recorded against
                // it and the loop goes on, while any other exception propagates.
                try
                {
                    Guarantee guarantee = new Guarantee(row);
                    Credit credit = GetPenaltyCredit(guarantee);
                    // Main-debt penalties use the whole main-debt plan; percent penalties use only
                    // the latest service calculation.
                    DataTable plan = mainDebt ? GetDetail(t_S_PlanDebtPrGrnt, guarantee.ID) : LastVersion(GetDetail(t_S_PlanServicePrGrnt, guarantee.ID));
                    DataTable fact = GetDetail(mainDebt ? t_S_FactDebtPrGrnt : t_S_FactPercentPrGrnt, guarantee.ID);
                    IEntity entity = Entity(mainDebt ? t_S_ChargePenaltyDebtPrGrnt : t_S_PrGrntChargePenaltyPercent);
                    DataTable penalties = NewTable(entity);
                    // The helper fills penalty rows from plan and fact; the ID, numbering, rate
                    // and guarantee link are set afterwards.
                    new PenaltiesHelper(scheme).GetPenalties(plan, fact, credit, mainDebt ? "PenaltyDebt" : "PenaltyPercent", ref penalties);
                    // Rows are numbered from 1 in the order the helper produced them.
                    int payment = 1;
                    foreach (DataRow penalty in penalties.Rows)
                    {
                        penalty["ID"] = entity.GetGeneratorNextValue;
                        penalty["Payment"] = payment++;
                        penalty["PenaltyRate"] = mainDebt ? credit.PenaltyDebtRate : credit.PenaltyPercentRate;
                        penalty[refGrnt] = guarantee.ID;
                    }
                    // All previous penalty rows of this kind for the guarantee are replaced.
                    Replace(entity, guarantee.ID, penalties, string.Empty);
                }
                catch (FinSourcePlanningException ex)
                {
                    // The key is the guarantee's Num with its ID in brackets, for example "12
                    // (345)"; a later error under the same key overwrites the message.
                    messages[string.Format("{0} ({1})", row["Num"], row["ID"])] = ex.Message;
                }
            }
            return messages;
        }

        /// <summary>Гарантируемый договор гарантии как кредит вида "гарантии" (для расчета пени).</summary>
        private static Credit GetPenaltyCredit(Guarantee guarantee)
        {
            DataRow contract = GetPrincipalContract(guarantee.Row);
            if (contract == null)
                throw new FinSourcePlanningException("Деталь 'Гарантируемый договор' не заполнена");
            // The contract row is copied into a cloned table with an extra RefSTypeCredit column,
            // so the credit is marked as a guarantee type; the stored detail row is left
            // unchanged.
            DataTable table = contract.Table.Clone();
            table.Columns.Add("RefSTypeCredit", typeof(int));
            DataRow row = table.NewRow();
            // The contract values fill the cloned columns, and RefSTypeCredit, added last, is set
            // separately.
            row.ItemArray = contract.ItemArray;
            // ID becomes the guarantee's ID, so the credit is identified by the guarantee.
            row["ID"] = guarantee.ID;
            row["RefSTypeCredit"] = (int)CreditsTypes.Guarantees;
            table.Rows.Add(row);
            return new Credit(row);
        }

        /// <summary>Запись начисления пени по основному долгу (forDebtPenalty) или по процентам.</summary>
        public void AddPenalty(Guarantee guarantee, bool forDebtPenalty, DateTime paymentDate, int payment, decimal sum, decimal currencySum,
            int daysLate, decimal penalty, decimal penaltyRate, decimal exchangeRate, int refOkv)
        {
            // One row is appended and existing penalties are not deleted, unlike in
            // CalculatePenalties.
            IEntity entity = Entity(forDebtPenalty ? t_S_ChargePenaltyDebtPrGrnt : t_S_PrGrntChargePenaltyPercent);
            DataTable table = NewTable(entity);
            DataRow row = table.NewRow();
            row["ID"] = entity.GetGeneratorNextValue;
            row[refGrnt] = guarantee.ID;
            row["Payment"] = payment;
            row["StartDate"] = paymentDate;
            // LateDate holds the number of days late, not a date.
            row["LateDate"] = daysLate;
            row["Penalty"] = penalty;
            row["PenaltyRate"] = penaltyRate;
            row["Sum"] = sum;
            row["RefOKV"] = refOkv;
            // Currency fields are set only when refOkv is not -1.
            if (refOkv != -1)
            {
                row["CurrencySum"] = currencySum;
                row["ExchangeRate"] = exchangeRate;
            }
            table.Rows.Add(row);
            using (IDataUpdater updater = entity.GetDataUpdater("1 = 2", null, null))
                updater.Update(ref table);
        }

        /// <summary>Записи начисления пени гарантии.</summary>
        public DataTable GetPenaltyTable(int guaranteeId, bool forDebtPenalty)
        {
            return GetDetail(forDebtPenalty ? t_S_ChargePenaltyDebtPrGrnt : t_S_PrGrntChargePenaltyPercent, guaranteeId);
        }

        #endregion

        /// <summary>
        /// Остаток задолженности по гарантии в рублях: привлечено по гарантируемому договору минус
        /// погашенный основной долг и возвраты по гарантии; пишется в DebtRemainder гарантии
        /// (-1, если какой-то из сумм нет).
        /// </summary>
        public virtual decimal FillCurrentBalance(IScheme scheme, object guarantyId)
        {
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                // Three totals: attracted facts of the guaranteed contract, repaid main debt, and
                // guarantee facts whose sum type is -1 or 1.
                object currentTake = db.ExecQuery("select sum(Sum) from t_S_FactAttractPrGrnt where RefGrnt = ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", guarantyId));
                object currentOwn = db.ExecQuery("select sum(Sum) from t_S_FactDebtPrGrnt where RefGrnt = ?",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", guarantyId));
                object currentReturn = db.ExecQuery("select sum(Sum) from t_S_FactAttractGrnt where RefGrnt = ? and (RefTypSum = -1 or RefTypSum = 1)",
                    QueryResultTypes.Scalar, new DbParameterDescriptor("p0", guarantyId));
                // An SQL sum over no rows is null, so if any of the three kinds of facts is
                // missing the result is -1 and DebtRemainder is left as it was.
                if (currentTake == null || currentTake == DBNull.Value || currentOwn == null || currentOwn == DBNull.Value ||
                    currentReturn == null || currentReturn == DBNull.Value)
                    return -1;
                // For example, 1000 attracted, 300 repaid and 200 returned give 500.
                decimal result = Convert.ToDecimal(currentTake) - (Convert.ToDecimal(currentOwn) + Convert.ToDecimal(currentReturn));
                // The balance is written to the guarantee row before it is returned, using the
                // scheme passed in rather than the instance field.
                db.ExecQuery("update f_S_Guarantissued set DebtRemainder = ? where id = ?", QueryResultTypes.NonQuery,
                    new DbParameterDescriptor("p0", result), new DbParameterDescriptor("p1", guarantyId));
                return result;
            }
        }
    }
}
