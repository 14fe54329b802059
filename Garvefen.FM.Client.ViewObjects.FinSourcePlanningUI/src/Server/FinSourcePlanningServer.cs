using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.OleDb;
// Mono has no OleDb: the parameters go to the server as the product's own descriptors.
using OleDbParameter = Garvefen.FM.Common.DbParameterDescriptor;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Класс сервера для основных расчетов на вкладке "ФО" задачи "Планирование финансирования источников"
    /// </summary>
    public class FinSourcePlanningServer
    {
        #region Структуры
        /// <summary>
        /// Период начисления процентов для графика платежей
        /// </summary>
        public struct PercentPeriod
        {
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="daysCount">Количество дней в периоде</param>
            /// <param name="percent">Процент</param>
            public PercentPeriod(int daysCount, decimal percent)
            {
                this.daysCount = daysCount;
                this.percent = percent;
            }

            /// <summary>
            /// Days and rate of one slice of an interest period; GetPercentPeriods multiplies the
            /// two for each slice and sums the products to weight the rate by days.
            /// </summary>
            readonly private int daysCount;
            readonly private decimal percent;
            /// <summary>
            /// Количество дней в периоде
            /// </summary>
            public int DaysCount
            {
                get { return daysCount; }
            }

            /// <summary>
            /// Процент
            /// </summary>
            public decimal Percent
            {
                get { return percent; }
            }
        }
        #endregion

        #region Поля
        /// <summary>
        /// Backing field of PercentTable: the credit's rate journal with ChargeDate and
        /// CreditPercent columns, loaded by the CalcDebtServicePlan and CalcDebtServicePlanSingle
        /// entry points before FillPlanService runs. GetNearSubPeriodDate and GetPercentPay read
        /// the credit's stored journal through GetPercentJournal while this field is null, but
        /// GetPercentPeriods selects from it directly, so it must be set before any schedule is
        /// built.
        /// </summary>
        private DataTable dtPercentTable;
        #endregion Поля

        #region Переменные для работы сервера
        /// <summary>
        /// Entity and association keys of the credit and its detail tables. They stay null until
        /// SetCreditIncomesParams or SetCreditIssuedParams fills them, and every FindEntityByName,
        /// Associations lookup and Utils.GetDetailTable call in this class reads them, so the same
        /// methods work on either set of tables depending on which configuration ran.
        /// </summary>
        internal string f_S_Сredit_Key;
        internal string t_S_PlanAttractKey;
        internal string a_S_PlanAttract_RefCredit_Key;
        internal string t_S_PlanDebt_Key;
        internal string a_S_PlanDebt_RefCredit_Key;
        internal string t_S_PlanService_Key;
        internal string a_S_PlanService_RefCredit_Key;
        protected string t_S_FactAttractKey;
        protected string a_S_FactAttract_RefCredit_Key;
        internal string a_S_FactDebt_RefCredit_Key;
        internal string a_S_FactPercent_RefCredit_Key;
        internal string a_S_ChargePenaltyDebt_RefCredit_Key;
        internal string t_S_ChargePenaltyDebt_Key;
        internal string t_S_ChargePenaltyPercent_Key;
        internal string a_S_ChargePenaltyPercent_RefCredit_Key;
        internal string t_S_JournalPercent_Key;
        internal string a_S_JournalPercent_RefCredit_Key;
        #endregion

        /// <summary>
        /// Рассчитыавает прогноз графика погашения обслуживания долга для всех кредитов выбранного варианта.
        /// </summary>
        /// <param name="refVariant">Текущий вариант планирования.</param>
        /// <param name="year">Год.</param>
        /// <param name="creditsType">Тип привлечения (Текущий бюджет/ГЗФ).</param>
        /// <param name="scheme">Схема.</param>
        static public void MassCalculatePlanService(int refVariant, int year, CreditsTypes creditsType, IScheme scheme)
        {
            // The credit entity is found by a fixed key equal to the one SetCreditIssuedParams
            // stores in f_S_Сredit_Key, and the server below is configured with
            // SetCreditIssuedParams, so the credits read here and the detail tables written later
            // belong to the same set.
            IEntity vCredit = scheme.RootPackage.FindEntityByName("fb029d1d-e648-46b4-8a1f-bff21ea0fbf5");

            // Only credits of the given variant and credit type are loaded; the two parameters are
            // positional and fill the two question marks in order.
            IDataUpdater creditUpdater = vCredit.GetDataUpdater("RefVariant = ? and RefSTypeCredit = ?", null, new IDbDataParameter[] { new DbParameterDescriptor("p0", refVariant), new DbParameterDescriptor("p1", (int)creditsType) });
            try
            {
                DataTable creditsTable = new DataTable();
                creditUpdater.Fill(ref creditsTable);

                // One server instance handles every credit in the loop. It can be created here
                // because the constructor is protected and this method is inside the class, and
                // SetCreditIssuedParams must run before CalcDebtServicePlan because that method
                // resolves its entities through the keys it sets.
                FinSourcePlanningServer server = new FinSourcePlanningServer();
                server.SetCreditIssuedParams();
                List<string> errors = new List<string>();
                // This connection serves only the per-credit delete below and is disposed in the
                // finally block after the loop; CalcDebtServicePlan opens its own connection.
                IDatabase db = scheme.SchemeDWH.DB;
                try
                {
                    foreach (DataRow creditRow in creditsTable.Rows)
                    {
                        try
                        {
                            Credit credit = new Credit(creditRow);
                            // The credit's old rows are removed from the table named literally
                            // t_S_PlanServiceCO by RefCreditInc before the recalculation;
                            // CalcDebtServicePlan then runs its own delete on the table it
                            // resolves from t_S_PlanService_Key.
                            db.ExecQuery("delete from t_S_PlanServiceCO where RefCreditInc = ?", QueryResultTypes.NonQuery, new IDbDataParameter[] { new DbParameterDescriptor("p0", credit.ID) });
                            // Every credit gets the same parameters: its whole term from StartDate
                            // to EndDate, yearly payments with period end and payment day 31 and
                            // no day correction, and today as the form date. The fixed comment
                            // goes to CalcComment and, for incoming credit types, lets
                            // CalcDebtServicePlan's delete find the rows of this same kind of
                            // calculation.
                            PercentCalculationParams calculationParams = new PercentCalculationParams();
                            calculationParams.StartDate = credit.StartDate;
                            calculationParams.EndDate = credit.EndDate;
                            calculationParams.EndPeriodDay = 31;
                            calculationParams.PaymentDay = 31;
                            calculationParams.PaymentDayCorrection = DayCorrection.NoCorrection;
                            calculationParams.PaymentsPeriodicity = PayPeriodicity.Year;
                            calculationParams.FormDate = DateTime.Today;
                            calculationParams.CalculationComment = "Массовый расчет плана обслуживания долга";
                            // The overload without showWarnings is used, so a guarantee whose
                            // existing schedule blocks recalculation throws and its message goes
                            // into the error list.
                            server.CalcDebtServicePlan(credit, year, calculationParams);
                        }
                        catch (Exception e)
                        {
                            // The other credits are still calculated; the failures are reported
                            // together after the loop.
                            errors.Add(string.Format("Договор {0}: {1}", creditRow["Num"], e.Message));
                        }
                    }
                    // Each failed credit contributes one line of the form "Договор <Num>:
                    // <message>". Each successful credit has already been saved by its own
                    // CalcDebtServicePlan call, so throwing here does not undo those credits.
                    if (errors.Count > 0)
                        throw new FinSourcePlanningException(string.Join(Environment.NewLine, errors.ToArray()));
                }
                finally
                {
                    if (db != null)
                        db.Dispose();
                }
            }
            finally
            {
                if (creditUpdater != null)
                    creditUpdater.Dispose();
            }
        }

        #region Расчет и уничтожение процентов в журнале ставок для выделенных кредитов

        /// <summary>
        /// Заполняет таблицу процентов
        /// </summary>
        private void FillPercentsTable(
            DataTable dt, DataRow journalCbRow, Credit ci, decimal creditPercent)
        {
            // Adds one rate row to dt for a central-bank journal row. The row is dated at the
            // journal's InputDate but never earlier than the credit's contract date. Example: an
            // InputDate of 1 March with a contract date of 10 March gives a row dated 10 March.
            DateTime rowChargeDate = Convert.ToDateTime(journalCbRow["InputDate"]);

            if (Convert.ToDateTime(journalCbRow["InputDate"]) < ci.ContractDate)
                rowChargeDate = ci.ContractDate;

            // If a row already exists for that ChargeDate, the method returns without adding
            // anything. Repeated calls for the same date therefore leave one row, and when several
            // journal rows map to the same date only the first one is kept.
            var rows = dt.Select(string.Format("ChargeDate = '{0}'", rowChargeDate));

            if (rows.Length > 0)
                return;

            DataRow row = dt.NewRow();
            // A nonzero credit PercentRate makes the stored rate the journal's PercentRate
            // multiplied by it; for example, 8 × 1.5 gives 12. With PercentRate 0 the passed
            // creditPercent is stored as it is, and CalcPercents passes -1 for that when the
            // credit row has no CreditPercent.
            if (ci.PercentRate != 0)
                creditPercent = Convert.ToDecimal(journalCbRow["PercentRate"]) *
                                ci.PercentRate;

            row["ChargeDate"] = rowChargeDate;
            row["CreditPercent"] = creditPercent;
            dt.Rows.Add(row);
        }

        /// <summary>
        /// Рассчитывает проценты для массива кредитов
        /// </summary>
        /// <param name="masterRows">массив кредитов</param>
        /// <param name="d_S_JournalCB_RowID">ID записи журнала ставок ЦБ, для которой выполняется расчет (-1 для всех записей в соответствии с сроками действия кредита)</param>
        /// <param name="clearJournalPercent">Признак необходимости очистки ставок процентов до расчета</param>
        public void CalcPercents(DataRow[] masterRows, int d_S_JournalCB_RowID, bool clearJournalPercent)
        {
            // For each credit row, the method loads the credit's stored rate journal, adds rows
            // derived from the central-bank journal (an entity found by a fixed key) and saves
            // only the rows it added. Rows already in the credit's journal are left as they were.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity journalPercents = scheme.RootPackage.FindEntityByName(t_S_JournalPercent_Key);
            // credit_RefCredit is the name of the journal column that references the credit. It is
            // used both in the updater filter and to stamp the new rows.
            string credit_RefCredit = journalPercents.Associations[a_S_JournalPercent_RefCredit_Key].RoleDataAttribute.Name;
            IEntity journalCB = scheme.RootPackage.FindEntityByName("961f6510-026c-4211-bc30-232b76b3eccd");

            DataTable percentTable;

            IDatabase db = scheme.SchemeDWH.DB;
            try
            {
                // The whole central-bank journal is read once and then filtered in memory for each
                // credit.
                percentTable =
                    (DataTable)db.ExecQuery(string.Format("select ID, InputDate, PercentRate from {0}", journalCB.FullDBName),
                                            QueryResultTypes.DataTable);

                // An empty central-bank journal stops the whole call before any credit is
                // processed.
                if (percentTable.Rows.Count == 0)
                    throw new FinSourcePlanningException(string.Format("Для рассчета ставок процентов необходимо заполнить классификатор \"{0}\".", journalCB.FullCaption));

                foreach (DataRow row in masterRows)
                {
                    int rowID = Convert.ToInt32(row["ID"]);
                    Credit ci = new Credit(row);
                    // The rate window runs from the contract date to the credit's EndDate when
                    // either RenewalDate or EndDate is set on the row; otherwise it collapses to
                    // the contract date. An EndDate before the contract date also collapses it to
                    // that single day.
                    DateTime startPercentDate = ci.ContractDate;
                    DateTime endPercentDate = startPercentDate;

                    if (!row.IsNull("RenewalDate") || !row.IsNull("EndDate"))
                        endPercentDate = ci.EndDate;

                    if (endPercentDate < startPercentDate)
                        endPercentDate = startPercentDate;

                    // -1 marks a missing CreditPercent. It is the value FillPercentsTable stores
                    // when the credit's PercentRate is 0.
                    decimal creditPercent =  row.IsNull("CreditPercent") ? -1 : Convert.ToDecimal(row["CreditPercent"]);

                    // The updater is filtered to this credit's journal rows, so Fill loads the
                    // existing rows and Update later writes the added rows into the same set.
                    IDataUpdater du = journalPercents.GetDataUpdater(string.Format("{0} = ?", credit_RefCredit), null, new IDbDataParameter[] { new DbParameterDescriptor(credit_RefCredit, rowID) });
                    try
                    {
                        DataTable formCreatedTable = new DataTable();
                        du.Fill(ref formCreatedTable);
                        // The latest central-bank rate on or before the contract date is the
                        // earliest one that applies; without one the calculation is refused.
                        DataRow[] rows = percentTable.Select(string.Format("InputDate <= '{0}'", startPercentDate), "InputDate ASC");
                        if (rows.Length == 0)
                            throw new FinSourcePlanningException(string.Format("В журнале ставок ЦБ не найдено ни одной необходимой ставки на {0}", startPercentDate));
                        // The window is widened back to the rate in force at the contract date:
                        // rows from that rate's InputDate through endPercentDate, in ascending
                        // order. Example: rates dated 1 Jan, 1 Jun and 1 Sep, with a contract on
                        // 15 Mar and an end on 30 Jun, select the 1 Jan and 1 Jun rates.
                        rows = percentTable.Select(string.Format("InputDate >= '{0}' and InputDate <= '{1}'", Convert.ToDateTime(rows[rows.Length - 1]["InputDate"]),
                                                                 endPercentDate), "InputDate ASC");

                        // Отдельный вызов для вкладки ЦБ Росиии
                        if (d_S_JournalCB_RowID != -1)
                        {
                            // When a specific central-bank row is given, only that row is added,
                            // clamped to the contract date. The ID must exist in the central-bank
                            // journal, because the first match is indexed without a check.
                            FillPercentsTable(formCreatedTable, percentTable.Select(string.Format("ID = {0}", d_S_JournalCB_RowID))[0], ci, creditPercent);
                        }
                        else
                        {
                            // Вызов при создании кредита или при изменении существующего
                            // если кредит-кредит, а не кредитная линия, то добавляем ставку только на дату привлечения кредита
                            if (row.IsNull("PercentRate"))
                                FillPercentsTable(formCreatedTable, rows[0], ci, creditPercent);
                            else
                                // Для кредита-кредитной линии добавляем все ставки в соответствии с начальной датой и окончанием кредита
                                foreach (DataRow journalCbRow in rows)
                                {
                                    // Every rate in the window is offered. FillPercentsTable skips
                                    // dates that are already in the journal, so running this again
                                    // adds only rate dates that are new.
                                    FillPercentsTable(formCreatedTable, journalCbRow, ci, creditPercent);
                                }
                        }

                        // добавляем их в базу
                        foreach (DataRow newRow in formCreatedTable.Rows)
                        {
                            // Only rows added in this call get a generator ID and the credit
                            // reference. Rows loaded by Fill keep their unchanged state, so Update
                            // inserts just the new ones.
                            if (newRow.RowState == DataRowState.Added)
                            {
                                newRow["ID"] = journalPercents.GetGeneratorNextValue;
                                newRow[credit_RefCredit] = rowID;
                            }
                        }

                        // Each credit's journal is saved separately inside the loop, so a failure
                        // on a later credit leaves earlier credits' new rates in place.
                        du.Update(ref formCreatedTable);
                    }
                    finally
                    {
                        if (du != null)
                            du.Dispose();
                    }
                }
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        /// <summary>
        /// Рассчитывает проценты для кредитов
        /// </summary>
        public void CalcPercentsForCredits(int variantID, int d_S_JournalCB_RowID)
        {
            // Recalculates the rate journal for every credit of the variant whose RefSStatusPlan
            // is 0, read through the entity at f_S_Сredit_Key, by passing all loaded rows to
            // CalcPercents. A d_S_JournalCB_RowID of -1 adds every rate in each credit's window;
            // any other value adds only that journal row.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity masterEntity = scheme.RootPackage.FindEntityByName(f_S_Сredit_Key);

            IDataUpdater du = masterEntity.GetDataUpdater("RefVariant = ? and RefSStatusPlan = 0", null, new IDbDataParameter[] { new DbParameterDescriptor("RefVariant", variantID) });
            try
            {
                DataTable formCreatedTable = new DataTable();
                du.Fill(ref formCreatedTable);

                CalcPercents(formCreatedTable.Select(), d_S_JournalCB_RowID, false);
            }
            finally
            {
                if (du != null)
                    du.Dispose();
            }
        }

        #endregion Расчет и уничтожение процентов в журнале ставок для выделенных кредитов

        #region Расчет графика погашения сумм основного долга

        /// <summary>
        /// Расчет % ставки на дату
        /// </summary>
        /// <param name="credit">Объект кредита</param>
        /// <param name="percentDate">Дата</param>
        /// <param name="percentName">Название процента (PenaltyDebt/PenaltyPercent)</param>
        /// <returns>процент</returns>
        protected static decimal GetPercent(Credit credit, DateTime percentDate, string percentName)
        {
            // Returns the latest central-bank rate on or before percentDate, multiplied by the
            // credit's PenaltyDebtRate when percentName is exactly "PenaltyDebt" and by
            // PenaltyPercentRate for any other name. Example: a rate of 7.5 with PenaltyDebtRate 2
            // gives 15. It returns 0 when no rate is that early, and it throws when the journal is
            // empty.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity journalCB = scheme.RootPackage.FindEntityByName("961f6510-026c-4211-bc30-232b76b3eccd");
            DataTable percentTable;

            IDatabase db = scheme.SchemeDWH.DB;
            try
            {
                percentTable = (DataTable)db.ExecQuery(
                    string.Format("select ID, InputDate, PercentRate from {0}", journalCB.FullDBName), QueryResultTypes.DataTable);

                if (percentTable.Rows.Count == 0)
                    throw new FinSourcePlanningException(string.Format("Для рассчета ставок процентов необходимо заполнить классификатор \"{0}\".", journalCB.FullCaption));

                DataRow[] rows = percentTable.Select(string.Format("InputDate <= '{0}'", percentDate), "InputDate DESC");

                if (rows.Length > 0)
                {
                    decimal rowCreditPercent = Convert.ToDecimal(rows[0]["PercentRate"]);
                    
                    if (percentName == "PenaltyDebt")
                        return rowCreditPercent * credit.PenaltyDebtRate;
                    
                    return rowCreditPercent * credit.PenaltyPercentRate;
                }

                return 0;
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        /// <summary>
        /// Расчет % ставки на дату
        /// </summary>
        /// <param name="credit">Объект кредита</param>
        /// <param name="percentTable">Таблица процентов</param>
        /// <param name="percentDate">Дата</param>
        /// <returns>процент</returns>
        protected static decimal GetPercent(Credit credit, DataTable percentTable, DateTime percentDate)
        {
            // Returns the journal rate in force on percentDate as a fraction: the CreditPercent of
            // the latest row with ChargeDate on or before that date, divided by 100. When every
            // row is later, it returns the credit's own Percent / 100. Example: rows of 10 on 1
            // Jan and 12 on 1 Jul give 0.12 for 15 Aug and 0.10 for 30 Jun.
            DataRow[] rows = percentTable.Select(string.Format("ChargeDate <= '{0}'", percentDate), "ChargeDate DESC");

            return rows.Length < 1 ? credit.Percent / 100 : Convert.ToDecimal(rows[0]["CreditPercent"]) / 100;
        }

        /// <summary>
        /// Расчет процентов за период
        /// </summary>
        /// <param name="sum">Сумма</param>
        /// <param name="startDate">Дата начала</param>
        /// <param name="endDate">Дата окончания</param>
        /// <param name="percentRate">ставка</param>
        /// <returns>Сумма процентов</returns>
        protected static decimal GetPercents(decimal sum, DateTime startDate, DateTime endDate, decimal percentRate)
        {
            // Interest on a constant sum from startDate to endDate inclusive, at an annual rate
            // given as a fraction. The span is split at each 31 December so that each calendar
            // year's days are divided by that year's base from Utils.GetYearBase, and each year's
            // part is rounded to 4 decimals with banker's rounding before it is added.
            DateTime endPeriod = startDate;
            decimal result = 0;
            // There is one pass per calendar year touched; 2023-11-01 to 2024-02-10 gives
            // repeatCounts 1 and so two passes. When endDate falls in an earlier year than
            // startDate, the loop does not run and 0 is returned.
            int repeatCounts = endDate.Year - startDate.Year;
            int baseYear = endPeriod.Year;

            for (int i = 0; i <= repeatCounts; i++)
            {
                int daysInYear;
                DateTime thisPeriodDate = new DateTime(endPeriod.Year, 12, 31);

                // Days are counted inclusively: the first pass runs from startDate to 31 December,
                // or to endDate if that comes first. Example: 100 000 at 0.1 from 2023-11-01 to
                // 2024-02-10 counts 61 days against the 2023 base and 41 against the 2024 base;
                // with bases of 365 and 366 that is 1671.2329 + 1120.2186.
                if (thisPeriodDate <= endDate)
                    daysInYear = (thisPeriodDate - endPeriod).Days + 1;
                else
                    daysInYear = (endDate - endPeriod).Days + 1;

                result += Math.Round((sum * percentRate * daysInYear / Utils.GetYearBase(baseYear)), 4, MidpointRounding.ToEven);
                // Only the first pass can start mid-year; every later pass starts on 1 January of
                // the next year.
                endPeriod = new DateTime(baseYear + 1, 1, 1);
                baseYear++;
            }

            return result;
        }

        /// <summary>
        /// Расчет процентов за период с учетом погашений основного долга
        /// </summary>
        /// <param name="sum">Остаток долга</param>
        /// <param name="startPeriod">Начало периода</param>
        /// <param name="endPeriod">Конец периода</param>
        /// <param name="payPeriodicity">Периодичность выплат</param>
        /// <param name="payments">Учтенные платежи</param>
        /// <param name="credit">Кредит</param>
        /// <param name="percent">Ставка</param>
        /// <param name="dtDebtPlan">План погашения основного долга</param>
        /// <returns>Сумма процентов</returns>
        protected static decimal GetPercentPay(ref decimal sum, DateTime startPeriod, DateTime endPeriod, PayPeriodicity payPeriodicity, List<int> payments, Credit credit, decimal percent, DataTable dtDebtPlan)
        {
            // Reduces sum by every debt-plan row ending on or before startPeriod whose ID is not
            // yet in payments. The ID is recorded, so later calls sharing the same list subtract
            // each repayment only once. The interest is GetPercents on the reduced sum from
            // startPeriod to endPeriod. For Single periodicity it is instead the credit's full Sum
            // from the credit's StartDate, although sum is still reduced for the caller.
            DataRow[] rows = dtDebtPlan.Select(string.Format("EndDate <= '{0}'", startPeriod));

            if (payPeriodicity == PayPeriodicity.Single)
                startPeriod = credit.StartDate;

            foreach (DataRow row in rows)
            {
                if (!payments.Contains(Convert.ToInt32(row["ID"])))
                {
                    payments.Add(Convert.ToInt32(row["ID"]));
                    sum = sum - Convert.ToDecimal(row["Sum"]);
                }
            }

            if (payPeriodicity != PayPeriodicity.Single)
                return GetPercents(sum, startPeriod, endPeriod, percent);

            return GetPercents(credit.Sum, credit.StartDate, endPeriod, percent);
        }

        /// <summary>
        /// Получение журнала ставок процентов по кредиту
        /// </summary>
        /// <param name="creditID">ID кредита</param>
        private DataTable GetJournalPercentTable(int creditID)
        {
            // Reads only CreditPercent and ChargeDate from the credit's rows in the journal at
            // t_S_JournalPercent_Key, with the credit ID formatted into the query text. The table
            // is returned after the connection is disposed, and an empty table means the credit
            // has no stored rates.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity journalPercents = scheme.RootPackage.FindEntityByName(t_S_JournalPercent_Key);
            string refCredit = journalPercents.Associations[a_S_JournalPercent_RefCredit_Key].RoleDataAttribute.Name;

            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                DataTable percentTable = (DataTable)db.ExecQuery(
                    string.Format("select CreditPercent, ChargeDate from {0} where {1} = {2}", journalPercents.FullDBName, refCredit, creditID),
                    QueryResultTypes.DataTable);
                return percentTable;
            }
        }

        /// <summary>
        /// Расчет графика обслуживания долга без сохранения
        /// </summary>
        public DataTable CalcDebtServicePlanSingle(Credit credit, PayPeriodicity payPeriodicity, int baseYear, DateTime startDate, DateTime endDate, int payDay, bool useOnlyFact)
        {
            // Builds a credit's debt-service schedule in memory from its stored rate journal,
            // without saving it. The schedule is yearly from startDate to endDate with no day
            // correction, and FillPlanService runs with useOnlyFact false.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity detail = scheme.RootPackage.FindEntityByName(t_S_PlanService_Key);
            // PercentTable is replaced here and stays set on the instance after the call, so later
            // calculations on this instance read this journal until an entry point replaces it.
            PercentTable = GetJournalPercentTable(credit.ID);

            // The filter "1 = -1" matches no rows, so Fill brings back only the schedule table's
            // columns. That gives FillPlanService a target with the real column set.
            IDataUpdater du = detail.GetDataUpdater("1 = -1", null, new IDbDataParameter[0]);
            try
            {
                DataTable dt = new DataTable();
                du.Fill(ref dt);

                // With no stored rates, the empty table is returned and no schedule is built.
                if (PercentTable.Rows.Count == 0)
                    return dt;

                PercentCalculationParams calculationParams = new PercentCalculationParams();
                calculationParams.StartDate = startDate;
                calculationParams.EndDate = endDate;
                calculationParams.EndPeriodDay = payDay;
                calculationParams.PaymentDayCorrection = DayCorrection.NoCorrection;
                calculationParams.EndPeriodDay = 0;
                calculationParams.PaymentsPeriodicity = PayPeriodicity.Year;
                // A fresh dictionary starts the rounding carry of GetPercentPay from zero for this
                // schedule.
                percentOddsList = new Dictionary<int, decimal>();
                FillPlanService(credit, dt, false, calculationParams, new Holidays(scheme));
                return dt;
            }
            finally
            {
                if (du != null)
                    du.Dispose();
            }
        }

        /// <summary>
        /// Расчет графика обслуживания долга без сохранения по заданному журналу ставок
        /// </summary>
        public DataTable CalcDebtServicePlanSingle(Credit credit, int baseYear, DateTime startDate, DateTime endDate, int payDay, DataTable percentTable, bool useOnlyFact)
        {
            // Same calculation as the overload above, but it uses a journal supplied by the
            // caller. That journal must have the ChargeDate and CreditPercent columns that
            // GetPercent, GetPercentPeriods and GetNearSubPeriodDate select on. Nothing is saved.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity detail = scheme.RootPackage.FindEntityByName(t_S_PlanService_Key);
            // The caller's table object itself becomes the instance's PercentTable and stays there
            // after the call.
            PercentTable = percentTable;

            IDataUpdater du = detail.GetDataUpdater("1 = -1", null, new IDbDataParameter[0]);
            try
            {
                DataTable dt = new DataTable();
                du.Fill(ref dt);

                if (PercentTable.Rows.Count == 0)
                    return dt;

                PercentCalculationParams calculationParams = new PercentCalculationParams();
                calculationParams.StartDate = startDate;
                calculationParams.EndDate = endDate;
                calculationParams.EndPeriodDay = payDay;
                calculationParams.PaymentDayCorrection = DayCorrection.NoCorrection;
                calculationParams.EndPeriodDay = 0;
                calculationParams.PaymentsPeriodicity = PayPeriodicity.Year;
                percentOddsList = new Dictionary<int, decimal>();
                FillPlanService(credit, dt, false, calculationParams, new Holidays(scheme));
                return dt;
            }
            finally
            {
                if (du != null)
                    du.Dispose();
            }
        }

        /// <summary>
        /// Расчет графика обслуживания долга
        /// </summary>
        /// <param name="credit">Кредит</param>
        /// <param name="baseYear">Базовый год</param>
        /// <param name="calculationParams">Параметры расчета</param>
        public void CalcDebtServicePlan(Credit credit, int baseYear, PercentCalculationParams calculationParams)
        {
            // Delegates with showWarnings true, so a guarantee whose existing schedule blocks
            // recalculation throws instead of returning silently.
            CalcDebtServicePlan(credit, baseYear, calculationParams, true);
        }

        /// <summary>
        /// Расчет графика обслуживания долга
        /// </summary>
        /// <param name="credit">Кредит</param>
        /// <param name="baseYear">Базовый год</param>
        /// <param name="calculationParams">Параметры расчета</param>
        /// <param name="showWarnings">Признак вывода предупреждений</param>
        public void CalcDebtServicePlan(Credit credit, int baseYear, PercentCalculationParams calculationParams, bool showWarnings)
        {
            // Recalculates and saves the credit's debt-service schedule. It makes sure a rate
            // journal exists, removes stored rows ending on or after calculationParams.StartDate,
            // rebuilds commission and interest rows in memory, and writes them with new IDs and
            // classifier references.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity detail = scheme.RootPackage.FindEntityByName(t_S_PlanService_Key);
            string refCredit = detail.Associations[a_S_PlanService_RefCredit_Key].RoleDataAttribute.Name;

            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                // dataSourceId feeds the three classifier lookups made after the schedule is
                // built.
                int dataSourceId = Utils.GetDataSourceID(db, "ФО", 29, 29, baseYear);

                // A credit without stored rates first gets them calculated from the central-bank
                // journal (every rate in its window), and the journal is read again. CalcPercents
                // works on the credit's own row, so that row must carry ID, ContractDate,
                // RenewalDate, EndDate, CreditPercent and PercentRate.
                DataTable percentTable = GetJournalPercentTable(credit.ID);
                if (percentTable.Rows.Count == 0)
                {
                    CalcPercents(new DataRow[] { credit.row }, -1, false);
                    percentTable = GetJournalPercentTable(credit.ID);
                }
                // FillPlanService reads rates through PercentTable, so the table must be set
                // before that call.
                PercentTable = percentTable;

                // The updater loads every stored schedule row of the credit. The same updater
                // later inserts the new rows.
                IDataUpdater du = detail.GetDataUpdater(string.Format("{0} = {1}", refCredit, credit.ID), null, new IDbDataParameter[0]);
                try
                {
                    DataTable dt = new DataTable();
                    du.Fill(ref dt);

                    // For guarantees, a schedule that the delete below keeps (rows not ending on
                    // or after the start date) blocks recalculation; it is checked before the
                    // delete, so a refused recalculation loses no rows.
                    if (dt.Rows.Count > dt.Select(string.Format("EndDate >= '{0}'", calculationParams.StartDate)).Length)
                    {
                        if (credit.CreditsType == CreditsTypes.Guarantees || credit.CreditsType == CreditsTypes.RiskGuarantees)
                        {
                            if (showWarnings)
                                throw new FinSourcePlanningException("План обслуживания долга уже заполнен.");
                            return;
                        }
                    }

                    // For incoming credit types, only rows of the same calculation are deleted:
                    // rows ending on or after the start date whose EstimtDate and CalcComment
                    // equal this form date and comment. Schedules from other calculations stay.
                    // For every other type, all rows ending on or after the start date are
                    // deleted.
                    if (credit.CreditsType == CreditsTypes.BudgetIncoming || credit.CreditsType == CreditsTypes.OrganizationIncoming)
                    {
                        db.ExecQuery(string.Format("delete from {0} where {1} = {2} and EndDate >= ? and EstimtDate = ? and CalcComment = ?", detail.FullDBName, refCredit, credit.ID),
                            QueryResultTypes.NonQuery,
                            new IDbDataParameter[]
                                {
                                    new DbParameterDescriptor("p0", calculationParams.StartDate),
                                    new DbParameterDescriptor("p1", calculationParams.FormDate),
                                    new DbParameterDescriptor("p2", calculationParams.CalculationComment)
                                });
                    }
                    else
                    {
                        db.ExecQuery(string.Format("delete from {0} where {1} = {2} and EndDate >= ?", detail.FullDBName, refCredit, credit.ID),
                            QueryResultTypes.NonQuery,
                            new IDbDataParameter[] { new DbParameterDescriptor("p0", calculationParams.StartDate) });
                    }

                    // The rows read above are cleared from the in-memory table and the new
                    // schedule is added.
                    dt.Clear();
                    percentOddsList = new Dictionary<int, decimal>();
                    // Commission rows are added first and numbered from 1, because the table is
                    // empty after Clear. FillPlanService then continues Payment numbering from the
                    // table's row count.
                    DataTable factAttract = GetAttractFact(credit.ID);
                    FillCommission(dt, factAttract, credit, calculationParams);
                    FillPlanService(credit, dt, false, calculationParams, new Holidays(scheme));

                    // Three classifier references are looked up by fixed keys for the credit's
                    // currency, type, territory and program. Which of them are stored depends on
                    // the credit type in the loop below, and types other than guarantees and
                    // incoming credits get none.
                    int refEKR = scheme.FinSourcePlanningFace.GetCreditClassifierRef(t_S_PlanService_Key, "0c63afa9-b543-4c0c-98a9-9c290cd7ccb0", dataSourceId, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);
                    int refR = scheme.FinSourcePlanningFace.GetCreditClassifierRef(t_S_PlanService_Key, "af4d2936-ebba-4355-8b4f-f1e05e236c88", dataSourceId, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);
                    int refKD = scheme.FinSourcePlanningFace.GetCreditClassifierRef(t_S_PlanService_Key, "a6e33772-325a-4932-a0aa-7ce82f0b3921", dataSourceId, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);

                    foreach (DataRow row in dt.Rows)
                    {
                        // Every row in dt is new after the Clear, so each one gets a generator ID
                        // and the credit reference.
                        row["ID"] = detail.GetGeneratorNextValue;
                        if (credit.CreditsType == CreditsTypes.Guarantees || credit.CreditsType == CreditsTypes.RiskGuarantees)
                        {
                            row["RefKD"] = refKD;
                        }
                        else if (credit.CreditsType == CreditsTypes.BudgetIncoming || credit.CreditsType == CreditsTypes.OrganizationIncoming)
                        {
                            row["RefEKR"] = refEKR;
                            row["RefR"] = refR;
                        }
                        row[refCredit] = credit.ID;
                    }

                    // Clear dropped the loaded rows without marking them deleted, so Update only
                    // inserts. Stored rows are removed only by the delete query above, and the
                    // rows it kept stay in the database next to the new ones.
                    du.Update(ref dt);
                }
                finally
                {
                    if (du != null)
                        du.Dispose();
                }
            }
        }

        #region Геттеры и сеттеры переменных сервера
        /// <summary>
        /// Геттер и сеттер журнала ставок
        /// </summary>
        private DataTable PercentTable
        {
            get { return dtPercentTable; }
            set { dtPercentTable = value; }
        }
        #endregion

        /// <summary>
        /// Расчет процентов для цельного периода
        /// </summary>
        /// <param name="startDate">Дата начала периода</param>
        /// <param name="endDate">Дата окончания периода</param>
        /// <param name="formDate">Дата составления плана</param>
        /// <param name="creditPercent">Ставка процентов по кредиту</param>
        /// <returns>Взвешенная,округленная ставка на период</returns>
        protected decimal GetPercentPeriods(DateTime startDate, DateTime endDate, DateTime formDate, decimal creditPercent)
        {

            // Returns the day-weighted average rate, as a fraction, over startDate through endDate
            // inclusive, using the PercentTable rates known by formDate; with no such rate it
            // returns creditPercent / 100. Rates are walked newest first. Each covers from its
            // ChargeDate (or from startDate, if that is later) up to the start of the next newer
            // rate, and the walk stops at the first rate dated on or before startDate.
            DataRow[] rows = PercentTable.Select(string.Format("ChargeDate <= '{0}'", formDate), "ChargeDate DESC");
            List<PercentPeriod> percentPeriods = new List<PercentPeriod>();
            DateTime endPercentDate = endDate.AddDays(1);

            decimal percent = 0;
            if (rows.Length == 0)
            {
                percent = creditPercent / 100;
            }
            else
            {
                foreach (DataRow row in rows)
                {
                    percent = Convert.ToDecimal(row["CreditPercent"]) / 100;
                    DateTime currentPercentDate = Convert.ToDateTime(row["ChargeDate"]);
                    // Example for 1 Jan to 31 Mar 2023, with a rate of 12 from 1 Mar and 10 from 1
                    // Dec 2022: the 12 rate gets 31 days (1 Mar up to 1 Apr) and the 10 rate gets
                    // 59 days (1 Jan up to 1 Mar), so the result is (31 × 0.12 + 59 × 0.10) / 90 ≈
                    // 0.10689.
                    int daysCount = (startDate <= currentPercentDate
                                    ? (endPercentDate - currentPercentDate).Days
                                    : (endPercentDate - startDate).Days);

                    PercentPeriod period = new PercentPeriod(daysCount, percent);
                    percentPeriods.Add(period);

                    if (currentPercentDate <= startDate)
                        break;

                    endPercentDate = currentPercentDate;
                }

                percent = 0;
                
                foreach (PercentPeriod period in percentPeriods)
                    percent += period.DaysCount * period.Percent;

                // The sum is divided by the inclusive day count. A period ending the day before it
                // starts would give 0 days, so it is divided by 1 instead.
                int percentDays = (endDate - startDate).Days + 1 == 0 ? 1 : (endDate - startDate).Days + 1;
                percent = percent/percentDays;
            }

            return percent;
        }

        /// <summary>
        /// Расчет суммы привлеченных средств на дату с учетом факта и плана
        /// </summary>
        /// <param name="credit">Объект кредита</param>
        /// <param name="date">Дата окоончания периода</param>
        /// <param name="formDate">Дата составления плана</param>
        /// <param name="useOnlyFact">Признак того, что необходимо использовать только факт</param>
        /// <param name="periodEndDate">Дата окончания периода</param>
        /// <returns>Сумма привлечения</returns>
        protected decimal GetAttractSum(Credit credit, DateTime date, DateTime formDate, bool useOnlyFact, DateTime periodEndDate, bool chargeFirstDay)
        {
            // Returns the debt attracted by date, read from Sum when RefOKV is -1 and from
            // CurrencySum otherwise (nulls count as 0); with both tables empty it returns 0. Facts
            // count up to formDate. If any fact exists on or before periodEndDate, planned rows
            // count only after formDate up to date, and only facts are returned when date is not
            // after formDate; with no such fact, all plans starting by date are added to the
            // facts.
            DataTable factTable = GetAttractFact(credit.ID);
            DataTable planTable = GetAttractPlan(credit.ID);

            if (factTable.Rows.Count == 0 && planTable.Rows.Count == 0)
                return 0;

            decimal factSum = 0;
            bool isPeriodEndAfterFormDateFact = factTable.Select(string.Format("FactDate <= '{0}'", periodEndDate)).Length > 0;
            //Факт на конец периода
            DataRow[] rows = factTable.Select(string.Format("FactDate <= '{0}'", formDate));
            foreach (DataRow row in rows)
            {
                if (credit.RefOKV == -1)
                    factSum += Convert.ToDecimal(row["Sum"]);
                else
                    factSum += row.IsNull("CurrencySum") ? 0 : Convert.ToDecimal(row["CurrencySum"]);
            }
            decimal planSum = 0;
            if (useOnlyFact == false)
            {
                // Example: facts of 100 on 10 Jan, plans of 50 on 1 Feb and 70 on 1 Mar, formDate
                // and periodEndDate of 15 Jan, date 15 Mar: the 10 Jan fact exists, so the result
                // is 100 plus the plans after 15 Jan (50 + 70), which gives 220.
                rows = isPeriodEndAfterFormDateFact
                           ? planTable.Select(string.Format("StartDate > '{0}' and StartDate <= '{1}'", formDate, date))
                           : planTable.Select(string.Format("StartDate <= '{0}'", date));

                foreach (DataRow row in rows)
                {
                    if (credit.RefOKV == -1)
                        planSum += Convert.ToDecimal(row["Sum"]);
                    else
                        planSum += row.IsNull("CurrencySum") ? 0 : Convert.ToDecimal(row["CurrencySum"]);
                }
            }
			if (isPeriodEndAfterFormDateFact && date <= formDate)
			{
			    return factSum;
            }
			else
			{
			    return (factSum + planSum);
            }
        }

        /// <summary>
        /// Расчет суммы снижения долга
        /// </summary>
        /// <param name="credit">Объект кредита</param>
        /// <param name="startDate">Начало периода</param>
        /// <param name="endDate">Конец периода</param>
        /// <param name="formDate">Дата составления плана</param>
        /// <param name="debtVersion">Версия плана задолженности</param>
        /// <param name="useOnlyFact">Признак того, что необходимо использовать только факт</param>
        /// <returns>Сумма снижения долга</returns>
        protected decimal GetDebtPaymentSum(Credit credit, DateTime startDate, DateTime endDate, DateTime formDate, VersionParams debtVersion, bool useOnlyFact)
        {
            // Returns the debt repaid before endDate. With PretermDischarge or useOnlyFact it
            // combines facts and plan. Otherwise it sums only the plan rows (of debtVersion, or
            // all rows when that is null) with EndDate strictly before endDate, from Sum when
            // RefOKV is -1 and CurrencySum otherwise.
            if (credit.PretermDischarge || useOnlyFact)
            {
                DataTable factTable = GetDebtFact(credit.ID);
                DataTable planTable = GetDebtPlan(credit.ID, debtVersion);

                decimal planSum = 0;
                decimal factSum = 0;

                // When the period ends after formDate, the fact cutoff moves one day later, so the
                // strict "<" below includes facts dated on formDate itself. Otherwise facts on
                // formDate are left out.
                DateTime useFormDate = (endDate > formDate) ? formDate.AddDays(1) : formDate;

                bool isPeriodEndAfterFormDateFact = factTable.Select(string.Format("FactDate < '{0}'", useFormDate)).Length > 0;
                //Факт
                DataRow[] rows = factTable.Select(string.Format("FactDate < '{0}'", useFormDate));
                foreach (DataRow row in rows)
                {
                    factSum += credit.RefOKV == -1 ? Convert.ToDecimal(row["Sum"]) : Convert.ToDecimal(row["CurrencySum"]);
                }

                if (useOnlyFact == false)
                {
                    // Plan rows are added only when useOnlyFact is false. If a fact exists before
                    // the cutoff, only plans after formDate and before endDate count; otherwise
                    // all plans before endDate count.
                    rows = isPeriodEndAfterFormDateFact
                               ? planTable.Select(string.Format("EndDate > '{0}' and EndDate < '{1}'", formDate, endDate))
                               : planTable.Select(string.Format("EndDate < '{0}'", endDate));

                    foreach (DataRow row in rows)
                    {
                        //обычная работа с долгом
                        planSum += credit.RefOKV == -1
                                        ? Convert.ToDecimal(row["Sum"])
                                        : Convert.ToDecimal(row["CurrencySum"]);
                    }
                }

                // For a period ending on or before formDate only facts count, and any planned
                // repayment in that range is ignored.
                if (endDate <= formDate)
                {
                    return factSum;
                }
                else
                {
                    return (planSum + factSum);
                }
            }
            else
            {
                decimal result = 0;
                DataTable dtDebt = GetDebtPlan(credit.ID, debtVersion);
                DataRow[] rows = dtDebt.Select(string.Format("EndDate < '{0}'", endDate));
                foreach (DataRow row in rows)
                {

                    result += credit.RefOKV == -1 
                        ? Convert.ToDecimal(row["Sum"])
                        : Convert.ToDecimal(row["CurrencySum"]);
                }

                return result;
            }
        }

        /// <summary>
        /// Определить дату начала и дату конца периода для заполнения графика погашения
        /// </summary>
        /// <param name="startPeriod">Начальная дата периода</param>
        /// <param name="endPeriod">Конечная дата периода</param>
        /// <param name="correctDate">Начало текущего периода</param>
        /// <param name="paymentDate">Дата оплаты текущего периода</param>
        /// <param name="calculationParams">Параметры расчета</param>
        /// <param name="increment">Сдвиг (-1 - с учетом начала периода; 0 - только конец периода)</param>
        /// <param name="holidays">Используемые праздки</param>
        /// <param name="credit">Кредит</param>
        /// <param name="payment">Платеж</param>
        protected void GetPeriodDate(ref DateTime startPeriod, ref DateTime endPeriod, ref DateTime correctDate, ref DateTime paymentDate, PercentCalculationParams calculationParams, int increment, Holidays holidays, Credit credit, int payment)
        {
            // Moves on to the next payment period. It sets endPeriod, correctDate (the day after
            // the end before shifting and capping) and paymentDate; startPeriod changes only for
            // custom periods. For PayPeriodicity.Other, both dates come from the CustomPeriods row
            // at index payment and the method returns at once, so correctDate and paymentDate keep
            // their earlier values.
            if (calculationParams.PaymentsPeriodicity == PayPeriodicity.Other)
            {
                startPeriod = Convert.ToDateTime(calculationParams.CustomPeriods.Rows[payment]["StartDate"]);
                endPeriod = Convert.ToDateTime(calculationParams.CustomPeriods.Rows[payment]["EndDate"]);
                return;
            }
            if (calculationParams.PaymentsPeriodicity == PayPeriodicity.Single)
            {
                endPeriod = calculationParams.EndDate;
            }
            else
            {
                // For regular periodicities, the end comes from Utils.GetEndPeriod applied to the
                // later of startPeriod and correctDate. When a holiday shift moved the previous
                // end earlier, correctDate is later than the new start, and the period grid
                // continues from the unshifted end.
                endPeriod = correctDate <= startPeriod
                    ? Utils.GetEndPeriod(startPeriod, calculationParams.PaymentsPeriodicity, calculationParams.EndPeriodDay, increment)
                    : Utils.GetEndPeriod(correctDate, calculationParams.PaymentsPeriodicity, calculationParams.EndPeriodDay, increment);
            }
            correctDate = endPeriod.AddDays(1);

            // The end is moved to a work date only when EndPeriodDayShift is set and the end is
            // before the overall EndDate. A shifted end that passes EndDate is then capped back to
            // EndDate.
            if ((calculationParams.EndPeriodDayShift) && (endPeriod < calculationParams.EndDate))
                holidays.GetWorkDate(calculationParams.PaymentDayCorrection, ref endPeriod);
            
            if (endPeriod > calculationParams.EndDate)
                endPeriod = calculationParams.EndDate;

            // With SplitPercentPeriods, the period is cut at the earliest event
            // GetNearSubPeriodDate finds inside it, and correctDate follows the cut so the next
            // period resumes the day after. DateTime.MinValue means no event was found, and the
            // period stays whole.
            if (calculationParams.SplitPercentPeriods)
            {
                DateTime nearSubPeriodDate = GetNearSubPeriodDate(startPeriod, endPeriod, calculationParams.FormDate, calculationParams.UseAllPercents, credit, calculationParams);
                if (nearSubPeriodDate != DateTime.MinValue)
                {
                    endPeriod = nearSubPeriodDate;
                    correctDate = endPeriod.AddDays(1);
                }
            }

            // paymentDate is computed from startPeriod with PaymentDay rather than EndPeriodDay,
            // then moved by holidays.GetWorkDate according to PaymentDayCorrection, so it can
            // differ from endPeriod.
            paymentDate = Utils.GetEndPeriod(startPeriod, calculationParams.PaymentsPeriodicity, calculationParams.PaymentDay, increment);

            holidays.GetWorkDate(calculationParams.PaymentDayCorrection, ref paymentDate);
        }

        
        /// <summary>
        /// Получить фактическую или плановую дату начала периода для заполнения графика погашения
        /// </summary>
        /// <param name="startPeriod">Начальная дата периода</param>
        /// <param name="endPeriod">Конечная дата периода</param>
        /// <param name="calculationParams">Параметры расчета</param>
        /// <param name="credit">Кредит</param>
        internal DateTime GetStartPeriod(DateTime startPeriod, DateTime endPeriod, PercentCalculationParams calculationParams, Credit credit)
        {
            // Finds where interest really begins inside a period. When any attraction fact exists
            // by FormDate, the result is the earliest fact in startPeriod through endPeriod, plus
            // one day unless FirstDayPayment is set, and the plan is not consulted. Otherwise it
            // is the earliest planned StartDate in that range. With no row in range, startPeriod
            // is returned unchanged. Example: a fact on 5 Mar in a 1–31 Mar period gives 6 Mar, or
            // 5 Mar with FirstDayPayment.
            DataTable planTable = GetAttractPlan(credit.ID);
            DataTable factTable = GetAttractFact(credit.ID);

            var isPeriodBeginAfterFormDate = factTable.Select(string.Format("FactDate <= '{0}'", calculationParams.FormDate)).Length > 0;

            if (isPeriodBeginAfterFormDate)
            {
                var dates = factTable.Select(string.Format("FactDate >= '{0}' and FactDate <= '{1}'", startPeriod, endPeriod), "FactDate asc");

                if (dates.Length > 0)
                {
                    if(!calculationParams.FirstDayPayment)
                        return Convert.ToDateTime(dates[0]["FactDate"]).AddDays(1);
                    return Convert.ToDateTime(dates[0]["FactDate"]);
                }
            }
            else
            {
                var dates = planTable.Select(string.Format("StartDate >= '{0}' and StartDate <= '{1}'", startPeriod, endPeriod), "StartDate asc");

                if (dates.Length > 0)
                {
                    return Convert.ToDateTime(dates[0]["StartDate"]);
                }
            }

            return startPeriod;
        }

        /// <summary>
        /// Заполнить таблицу графика платежа
        /// </summary>
        /// <param name="credit">Кредит</param>
        /// <param name="dtServicePlan">Таблица графика платежа</param>
        /// <param name="useOnlyFact">Признак того, что необходимо использовать только факт</param>
        /// <param name="calculationParams">Параметры расчета по процентам</param>
        /// <param name="holidays">Используемые праздки</param>
        protected virtual void FillPlanService(Credit credit, DataTable dtServicePlan, bool useOnlyFact, PercentCalculationParams calculationParams, Holidays holidays)
        {
            // Adds interest rows to dtServicePlan from StartDate to EndDate, one for each period
            // from GetPeriodDate whose interest is nonzero. Rows already in the table, such as
            // commission rows, stay in place and Payment numbering continues after them.
            // percentRoundDif collects the amounts cut off by rounding each Sum to 2 decimals, so
            // they can be redistributed at the end.
            decimal percentRoundDif = 0;
            // A single timestamp is taken, so every row written in this run gets the same
            // CalcDate.
            DateTime curDateTime = DateTime.Now;
            int increment = -Utils.GetSubtractValue(calculationParams.PaymentsPeriodicity);

            // Если задан пользовательский график открываем его границы
            if (calculationParams.PaymentsPeriodicity == PayPeriodicity.Other)
            {
                // With custom periods, the overall range on the caller's calculationParams object
                // is overwritten: from the first row's StartDate to the last row's EndDate. The
                // change stays visible after the call.
                calculationParams.StartDate = Convert.ToDateTime(calculationParams.CustomPeriods.Rows[0]["StartDate"]);
                calculationParams.EndDate = Convert.ToDateTime(calculationParams.CustomPeriods.Rows[calculationParams.CustomPeriods.Rows.Count - 1]["EndDate"]);
            }

            // Without FirstDayPayment, the StartDate day itself is not charged and interest starts
            // the next day.
            DateTime startPeriod = calculationParams.FirstDayPayment 
                ? calculationParams.StartDate 
                : calculationParams.StartDate.AddDays(1);
            DateTime endPeriod = DateTime.MinValue;
            DateTime paymentDate = DateTime.MinValue;
            decimal debtSum = 0;
            DateTime correctDate = startPeriod;
            int i = dtServicePlan.Rows.Count;

            // An EndPeriodDay of 0 becomes the number of days in the start month, for example 29
            // for February 2024. This also changes the caller's object.
            if (calculationParams.EndPeriodDay == 0)
                calculationParams.EndPeriodDay = DateTime.DaysInMonth(calculationParams.StartDate.Year, calculationParams.StartDate.Month);

            // A separate first period is computed only for regular periodicities with a
            // non-negative EndPeriodDay. Single and Other go straight to the loop below.
            if (calculationParams.PaymentsPeriodicity != PayPeriodicity.Single && calculationParams.EndPeriodDay >= 0 && calculationParams.PaymentsPeriodicity != PayPeriodicity.Other)
            {
                // The payment index 1 passed here is read only for custom periods, which never
                // enter this branch.
                GetPeriodDate(ref startPeriod, ref endPeriod, ref correctDate, ref paymentDate, calculationParams, increment, holidays, credit, 1);
                // Поиск первого платежа, дата которого является меньшей или равной дате окончания текущего периода
                // (необходимо т.к первоначальное округление в положительную сторону привело к возникновению
                // первого незначащего платежа.)
                // На основе полученной даты пересчитывается начало платежа и проверяется
                // действительно ли дата окончания не равна текущей (что говорит о том,
                // что период произведен на основе округления первого расчетаной даты, а не реального источника).
                DateTime curStartPeriod = GetStartPeriod(startPeriod, endPeriod, calculationParams, credit);
                bool foundFirstAvailPaiment = false;
                // Only when the global OKTMO constant equals the string compared here are empty
                // leading periods skipped: while the real start is not before the end, the next
                // period is computed and its real start found again. foundFirstAvailPaiment is
                // true when the original start equals the end reached.
                if (Convert.ToString(Scheme.GlobalConstsManager.Consts["OKTMO"].Value) == "19 000 000")
                {
                    while (curStartPeriod >= endPeriod)
                    {
                        GetPeriodDate(ref curStartPeriod, ref endPeriod, ref correctDate, ref paymentDate, calculationParams, increment, holidays, credit, i);
                        curStartPeriod = GetStartPeriod(curStartPeriod, endPeriod, calculationParams, credit);
                    }
					foundFirstAvailPaiment = (startPeriod == endPeriod);
                }

                // If the end lies a month or more after the payment date, the payment date is
                // moved one month later, and only by one month. For example, a payment date of 10
                // Jan with an end on 15 Feb becomes 10 Feb.
                if (endPeriod >= paymentDate.AddMonths(1))
                    paymentDate = paymentDate.AddMonths(1);
                // Rates are taken as known at the period end when UseAllPercents is set, otherwise
                // at the earlier of FormDate and the period end.
                DateTime formDate = calculationParams.UseAllPercents ? endPeriod : endPeriod >= calculationParams.FormDate ? calculationParams.FormDate : endPeriod;

                // The first period is charged when FirstDayPayment is set or no first payment was
                // found. Otherwise no row is written for it, and the loop starts the day after its
                // end.
                if (calculationParams.FirstDayPayment || !foundFirstAvailPaiment)
                {
                    decimal percentCount = GetPercentPeriods(startPeriod, endPeriod, formDate, credit.Percent);

                    // debtSum comes back as the debt balance at the period end and is stored in
                    // DebtSum.
                    decimal sum = GetPercentPay(startPeriod, endPeriod, credit, percentCount, useOnlyFact, calculationParams, ref debtSum);

                    if (sum != 0)
                    {
                        // The row shows the real start found by GetStartPeriod, and DayCount is
                        // counted inclusively from that start.
                        startPeriod = curStartPeriod;
                        DataRow row = dtServicePlan.NewRow();
                        row.BeginEdit();
                        // Payment continues after the existing rows: with two commission rows, the
                        // first interest row gets 3.
                        row["Payment"] = (i + 1);
                        row["StartDate"] = startPeriod;
                        row["EndDate"] = endPeriod;
                        row["DayCount"] = (endPeriod - startPeriod).Days + 1;
                        // Rates are handled as fractions during the calculation and stored back as
                        // percentages.
                        row["CreditPercent"] = percentCount * 100;
                        // Optional columns are filled only when the target table has them, so the
                        // method works on schedule tables with or without these columns.
                        if (dtServicePlan.Columns.Contains("PaymentDate"))
                            row["PaymentDate"] = paymentDate;
                        row["Sum"] = Math.Round(sum, 2, MidpointRounding.ToEven);
                        row["PercentRate"] = credit.PercentRate;
                        row["RefOKV"] = credit.RefOKV;
                        if (dtServicePlan.Columns.Contains("EstimtDate"))
                            row["EstimtDate"] = calculationParams.FormDate;
                        if (dtServicePlan.Columns.Contains("CalcComment"))
                            row["CalcComment"] = calculationParams.CalculationComment;
                        if (dtServicePlan.Columns.Contains("CalcDate"))
                            row["CalcDate"] = curDateTime;
                        if (dtServicePlan.Columns.Contains("DebtSum"))
                            row["DebtSum"] = debtSum;
                        row.EndEdit();

                        dtServicePlan.Rows.Add(row);
                        i++;

                        // The rounding cut is kept with its sign: a sum of 10.006 is stored as
                        // 10.01 and adds -0.004.
                        percentRoundDif += sum - Math.Round(sum, 2, MidpointRounding.ToEven);
                    }
                }

                startPeriod = endPeriod.AddDays(1);
            }

            // The loop runs until a period ending on or after EndDate has been processed. For
            // regular and Single periodicities, GetPeriodDate caps each end at EndDate, and that
            // ends the loop.
            while (endPeriod < calculationParams.EndDate)
            {
                // For custom periods, i selects the CustomPeriods row. It is also the base of the
                // Payment number.
                GetPeriodDate(ref startPeriod, ref endPeriod, ref correctDate, ref paymentDate, calculationParams, increment, holidays, credit, i);

                if (endPeriod >= paymentDate.AddMonths(1))
                    paymentDate = paymentDate.AddMonths(1);

                // A one-day period is skipped only when it would be the first payment of an empty
                // table and FirstDayPayment is off. startPeriod then stays put, and the next
                // period is computed from correctDate.
                if(!((i == 0 && !calculationParams.FirstDayPayment) && startPeriod == endPeriod))
                {

                    DateTime formDate = calculationParams.UseAllPercents ? endPeriod : endPeriod >= calculationParams.FormDate ? calculationParams.FormDate : endPeriod;
                    decimal percentCount = GetPercentPeriods(startPeriod, endPeriod, formDate, credit.Percent);

                    decimal sum = GetPercentPay(startPeriod, endPeriod, credit, percentCount, useOnlyFact, calculationParams, ref debtSum);
                    
                    if (sum != 0)
                    {
                        DataRow row = dtServicePlan.NewRow();
                        row.BeginEdit();
                        row["Payment"] = (i + 1);
                        row["StartDate"] = startPeriod;
                        row["EndDate"] = endPeriod;
                        row["DayCount"] = (endPeriod - startPeriod).Days + 1;
                        row["CreditPercent"] = percentCount * 100;
                        if (dtServicePlan.Columns.Contains("PaymentDate"))
                            row["PaymentDate"] = paymentDate;
                        row["Sum"] = Math.Round(sum, 2, MidpointRounding.ToEven);
                        row["PercentRate"] = credit.PercentRate;
                        row["RefOKV"] = credit.RefOKV;
                        if (dtServicePlan.Columns.Contains("EstimtDate"))
                            row["EstimtDate"] = calculationParams.FormDate;
                        if (dtServicePlan.Columns.Contains("CalcComment"))
                            row["CalcComment"] = calculationParams.CalculationComment;
                        if (dtServicePlan.Columns.Contains("CalcDate"))
                            row["CalcDate"] = curDateTime;
                        if (dtServicePlan.Columns.Contains("DebtSum"))
                            row["DebtSum"] = debtSum;
                        row.EndEdit();

                        dtServicePlan.Rows.Add(row);
                        i++;

                        percentRoundDif += sum - Math.Round(sum, 2, MidpointRounding.ToEven);
                    }

                    startPeriod = endPeriod.AddDays(1);

                }
                
            }

            // An empty table, with no commission and no interest rows, stops here before the
            // last-row adjustments.
            if (dtServicePlan.Rows.Count == 0)
                return;

			// The last row's PaymentDate is set to its EndDate, replacing the payment date
			// computed for it.
			if(dtServicePlan.Columns.Contains("PaymentDate"))
				dtServicePlan.Rows[dtServicePlan.Rows.Count - 1]["PaymentDate"] = dtServicePlan.Rows[dtServicePlan.Rows.Count - 1]["EndDate"];

			//перебрасываем в последнюю дату
            if (calculationParams.RestRound == PercentRestRound.InLastPayment)
                for (int j = dtServicePlan.Rows.Count - 1; j >= 0; j--)
                {
                    // With InLastPayment, the collected rounding remainder is pushed into the sums
                    // from the last row backwards. Each row takes what GetRoundedSum allows
                    // without leaving its whole unit, and the loop stops once the remainder is 0.
                    if (percentRoundDif == 0)
                        return;

                    decimal sum = Convert.ToDecimal(dtServicePlan.Rows[j]["Sum"]);
                    dtServicePlan.Rows[j]["Sum"] = GetRoundedSum(sum, ref percentRoundDif);
                }
        }

        internal decimal GetRoundedSum(decimal sum, ref decimal percentRoundDif)
        {
            // Adds as much of percentRoundDif to sum as keeps the sum inside its current whole
            // unit, reduces percentRoundDif by the amount taken, and returns the result rounded to
            // 2 decimals; a zero remainder returns sum unchanged.
            if (percentRoundDif == 0)
                return sum;
            decimal sum1 = Math.Floor(sum);
            decimal sum2 = sum - sum1;

            if (percentRoundDif > 0)
            {
                // A positive remainder that would push the fraction past 1 is capped so the
                // fraction becomes .99. Example: sum 12.95 with remainder 0.10 gives 12.99, and
                // 0.06 is left for earlier rows.
                if (sum2 + percentRoundDif > 1)
                {
                    sum2 = 0.99M - sum2;
                    percentRoundDif = percentRoundDif - sum2;
                    sum = sum + sum2;
                }
                else
                {
                    sum = sum + percentRoundDif;
                    percentRoundDif = 0;
                }
            }
            else
            {
                // A negative remainder that would push the fraction below 0 removes the whole
                // fraction instead. Example: sum 12.03 with remainder -0.05 gives 12.00, and -0.02
                // is left.
                if (sum2 + percentRoundDif < 0)
                {
                    percentRoundDif = percentRoundDif + sum2;
                    sum = sum - sum2;
                }
                else
                {
                    // Otherwise the whole remainder fits into this row; for example, 12.40 with
                    // -0.02 gives 12.38 and the remainder becomes 0.
                    sum = sum + percentRoundDif;
                    percentRoundDif = 0;
                }
            }
            return Math.Round(sum, 2, MidpointRounding.ToEven);
        }

        /// <summary>
        /// Заполнить табличную часть комесиями за привлечение/обслуживание
        /// </summary>
        /// <param name="dtServicePlan">Таблица графика платежей</param>
        /// <param name="dtFactAttract">Таблица фактов привлечения</param>
        /// <param name="credit">Объект кредита</param>
        /// <param name="calculationParams">Параметры расчета по процентам</param>
        internal virtual void FillCommission(DataTable dtServicePlan, DataTable dtFactAttract, Credit credit, PercentCalculationParams calculationParams)
        {
            // No commission rows are added when the credit's Commission is 0.
            if (credit.Commission == 0)
                return;

            // With attraction facts, one zero-day commission row is added for each fact dated by
            // FormDate, at Sum × Commission / 100 on the fact date (100 000 at 0.5 gives 500);
            // facts after FormDate get no row. With no fact at all, a single row on the credit's
            // StartDate is based on the credit's Sum.
            if (dtFactAttract.Rows.Count > 0)
            {
                DataRow[] rows = dtFactAttract.Select(string.Format("FactDate <= '{0}'", calculationParams.FormDate));
                foreach (DataRow row in rows)
                {
                    decimal sum = row.IsNull("Sum") ? 0 : Convert.ToDecimal(row["Sum"]);
                    DateTime factDate = Convert.ToDateTime(row["FactDate"]);

                    DataRow newRow = dtServicePlan.NewRow();

                    // Payment numbers continue from the current row count, and PaymentDate is
                    // written without a column check, so the target table must have that column.
                    newRow["Payment"] = (dtServicePlan.Rows.Count + 1);
                    newRow["StartDate"] = factDate;
                    newRow["EndDate"] = factDate;
                    newRow["PaymentDate"] = factDate;
                    newRow["DayCount"] = 0;
                    newRow["Sum"] = sum * credit.Commission / 100;
                    newRow["RefOKV"] = credit.RefOKV;
                    newRow["CreditPercent"] = credit.Commission;
                    if (dtServicePlan.Columns.Contains("EstimtDate"))
                        newRow["EstimtDate"] = calculationParams.FormDate;
                    if (dtServicePlan.Columns.Contains("CalcComment"))
                        newRow["CalcComment"] = calculationParams.CalculationComment;
                    if (dtServicePlan.Columns.Contains("CalcDate"))
                        newRow["CalcDate"] = DateTime.Now;

                    dtServicePlan.Rows.Add(newRow);
                }
            }
            else
            {
                DataRow newRow = dtServicePlan.NewRow();

                newRow["Payment"] = (dtServicePlan.Rows.Count + 1);
                newRow["StartDate"] = credit.StartDate;
                newRow["EndDate"] = credit.StartDate;
                newRow["PaymentDate"] = credit.StartDate;
                newRow["DayCount"] = 0;
                newRow["Sum"] = credit.Sum * credit.Commission / 100;
                newRow["RefOKV"] = credit.RefOKV;
                newRow["CreditPercent"] = credit.Commission;
                if (dtServicePlan.Columns.Contains("EstimtDate"))
                    newRow["EstimtDate"] = calculationParams.FormDate;
                if (dtServicePlan.Columns.Contains("CalcComment"))
                    newRow["CalcComment"] = calculationParams.CalculationComment;
                if (dtServicePlan.Columns.Contains("CalcDate"))
                    newRow["CalcDate"] = DateTime.Now;

                dtServicePlan.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Возвращает дату окончания первого из вложенных периодов
        /// (период расчета процентов разбивается в случае окончания
        /// периода в определенный день, когда менялась ставка рефинансирования)
        /// </summary>
        /// <param name="startPeriod">Дата начала периода</param>
        /// <param name="endPeriod">Дата окончания периода</param>
        /// <returns>Дата окончания первого из вложенных периодов</returns>
        protected DateTime GetNearSubPeriodDate(
           DateTime startPeriod
           , DateTime endPeriod
           , DateTime formDate
           , bool useAllPercents
           , Credit credit
            , PercentCalculationParams calculationParams)
        {
            // Returns the earliest date inside the period at which the interest base or rate
            // changes, or DateTime.MinValue when there is none; GetPeriodDate ends the period
            // there. Candidates are debt-plan EndDates, planned and actual attractions (moved a
            // day back with FirstDayPayment), the day before each rate change up to the form
            // cutoff and, with PretermDischarge, actual repayments.
            DateTime result;
            List<DateTime> periodsEnds = new List<DateTime>();
            DataTable dtDetail;
            DataRow[] rows;

            dtDetail = GetDebtFact(credit.ID);
            DataTable planTable = GetDebtPlan(credit.ID, calculationParams.MainDebtVersion);
            DataTable attractPlan = GetAttractPlan(credit.ID);
            DataTable attractFact = GetAttractFact(credit.ID);
            // The instance's PercentTable is used when it is set; otherwise the credit's stored
            // journal is read.
            DataTable percent = PercentTable ?? GetPercentJournal(credit.ID);

            // описанные ниже блоки последовательно создают список окончаний подпериодов
            // для расчета процентов

            // блок определения окончания подпериода по признаку строки в таблице графика обязательств
            rows = planTable.Select(string.Format("EndDate < '{0}' and EndDate >= '{1}'", endPeriod, startPeriod));

            foreach (DataRow row in rows)
            {
                result = Convert.ToDateTime(row["EndDate"]);

                if (!periodsEnds.Contains(result))
                    periodsEnds.Add(result);
            }

            // блок определения окончания подпериода по признаку строки в таблице запланированных привлечений
            string param = ">";
            
            rows = attractPlan.Select(string.Format("StartDate < '{0}' and StartDate {2} '{1}'", endPeriod, startPeriod, param));

            foreach (DataRow row in rows)
            {
                // With FirstDayPayment, the attraction day begins a new sub-period, so the cut
                // falls on the day before it. Example: an attraction on 15 Mar cuts at 14 Mar with
                // FirstDayPayment and at 15 Mar without it.
                result = calculationParams.FirstDayPayment ? Convert.ToDateTime(row["StartDate"]).AddDays(-1) : Convert.ToDateTime(row["StartDate"]);

                if (!periodsEnds.Contains(result))
                    periodsEnds.Add(result);
            }

            // блок определения окончания подпериода по признаку строки в таблице фактических привлечений
            DateTime factEnd = endPeriod <= formDate ? endPeriod : formDate;
            
            rows = attractFact.Select(string.Format("FactDate < '{0}' and FactDate {2} '{1}'", factEnd, startPeriod, param));

            foreach (DataRow row in rows)
            {
                result = calculationParams.FirstDayPayment ? Convert.ToDateTime(row["FactDate"]).AddDays(-1) : Convert.ToDateTime(row["FactDate"]);

                if (!periodsEnds.Contains(result))
                    periodsEnds.Add(result);
            }

            // блок определения окончания подпериода по признаку строки в таблице % ставок
            DateTime useFormDate1 = useAllPercents ? endPeriod : formDate > endPeriod ? endPeriod : formDate;

            rows = percent.Select(string.Format("ChargeDate < '{0}' and ChargeDate > '{1}'", useFormDate1, startPeriod));

            foreach (DataRow row in rows)
            {
                result = Convert.ToDateTime(row["ChargeDate"]).AddDays(-1);    // -1 т.к. охватывать необходимо ПРЕДЫДУЩУЮ и ТЕКУЩУЮ ставки


                if (!periodsEnds.Contains(result))
                    periodsEnds.Add(result);
            }


            // блок определения окончания подпериода по признаку строки в таблице фактических списаний средств по долгу (РН 64295)
            if (credit.PretermDischarge)
            {
                rows = dtDetail.Select(string.Format("FactDate < '{0}' and FactDate >= '{1}'", factEnd, startPeriod));

                foreach (DataRow row in rows)
                {
                    result = Convert.ToDateTime(row["FactDate"]);
                    

                    if (!periodsEnds.Contains(result))
                        periodsEnds.Add(result);
                }
            }

            // сортируем список окончаний подпериодов по возрастанию
            periodsEnds.Sort();
            // Sort puts the earliest candidate first; duplicate dates were skipped when they were
            // added.
            return periodsEnds.Count > 0 ? periodsEnds[0] : DateTime.MinValue;
        }

        /// <summary>
        /// Расчет процентов для периода
        /// </summary>
        /// <param name="startPeriod">Начало периода</param>
        /// <param name="endPeriod">Конец периода</param>
        /// <param name="credit">Кредит</param>
        /// <param name="percent">Процент</param>
        /// <param name="useOnlyFact">Признак того, что необходимо использовать только факт</param>
        /// <param name="calculationParams">Параметры расчета по процентам</param>
        /// <param name="restDebtSum">Остаток долга на конец периода</param>
        /// <returns>Сумма процентов</returns>
        protected decimal GetPercentPay(DateTime startPeriod, DateTime endPeriod, Credit credit, decimal percent, bool useOnlyFact, PercentCalculationParams calculationParams, ref decimal restDebtSum)
        {

            // Interest for one period: the period is cut into pieces at every event that changes
            // the debt or the rate, and GetPercents is summed over the pieces on the debt
            // outstanding at each piece's end. Each piece takes its rate from the journal through
            // GetPercent, replacing the value passed in percent. The last piece's debt is stored
            // in restDebtSum, and depending on RestRound, rounding is smoothed through
            // percentOddsList.
            List<DateTime> periodsEnds = new List<DateTime>();
            DataTable dtDetail;
            DataRow[] rows;
            dtDetail = GetDebtFact(credit.ID);
            DataTable planTable = GetDebtPlan(credit.ID, calculationParams.MainDebtVersion);
            DataTable attractPlan = GetAttractPlan(credit.ID);
            DataTable attractFact = GetAttractFact(credit.ID);
            DataTable percent1 = PercentTable ?? GetPercentJournal(credit.ID);

            // описанные ниже блоки последовательно создают список окончаний подпериодов
            // для расчета процентов

            // блок определения окончания подпериода по признаку строки в таблице графика обязательств
            rows = planTable.Select(string.Format("EndDate <= '{0}' and EndDate > '{1}'", endPeriod,
                                                     startPeriod));

            foreach (DataRow row in rows)
            {
                DateTime endDate = Convert.ToDateTime(row["EndDate"]);

                if (!periodsEnds.Contains(endDate))
                    periodsEnds.Add(endDate);
            }

            // блок определения окончания подпериода по планового привлечения
            rows = attractPlan.Select(string.Format("StartDate <= '{0}' and StartDate > '{1}'",
                                                    endPeriod, startPeriod));

            foreach (DataRow row in rows)
            {
                DateTime endDate = calculationParams.FirstDayPayment ? Convert.ToDateTime(row["StartDate"]).AddDays(-1) : Convert.ToDateTime(row["StartDate"]);

                if (!periodsEnds.Contains(endDate))
                    periodsEnds.Add(endDate);
            }

            // блок определения окончания подпериода по факту привлечения
            DateTime factEnd = endPeriod <= calculationParams.FormDate ? endPeriod : calculationParams.FormDate;
            
            rows = attractFact.Select(string.Format("FactDate <= '{0}' and FactDate > '{1}'",
                                                    factEnd, startPeriod));

            foreach (DataRow row in rows)
            {
                DateTime endDate = calculationParams.FirstDayPayment ? Convert.ToDateTime(row["FactDate"]).AddDays(-1) : Convert.ToDateTime(row["FactDate"]);

                if (!periodsEnds.Contains(endDate))
                    periodsEnds.Add(endDate);
            }

            // блок определения окончания подпериода по признаку строки в таблице % ставок
            DateTime useFormDate1 = calculationParams.UseAllPercents ? endPeriod : calculationParams.FormDate > endPeriod ? endPeriod : calculationParams.FormDate;

            rows = percent1.Select(
                string.Format("ChargeDate <= '{0}' and ChargeDate >= '{1}'", useFormDate1, startPeriod));

            foreach (DataRow row in rows)
            {
                DateTime newEnd = Convert.ToDateTime(row["ChargeDate"]).AddDays(-1);    // -1 т.к. охватывать необходимо ПРЕДЫДУЩУЮ и ТЕКУЩУЮ ставки

                if (!periodsEnds.Contains(newEnd))
                    periodsEnds.Add(newEnd);
            }

            // блок определения окончания подпериода по на момент составления плана
            if (calculationParams.FormDate <= endPeriod && calculationParams.FormDate >= startPeriod && !periodsEnds.Contains(calculationParams.FormDate))
                periodsEnds.Add(calculationParams.FormDate);

            // блок определения окончания подпериода по признаку строки в таблице фактических списаний средств по долгу (РН 64295)
            if (credit.PretermDischarge)
            {
                rows = dtDetail.Select(string.Format("FactDate <= '{0}' and FactDate > '{1}'", factEnd, startPeriod));

                foreach (DataRow row in rows)
                {
                    DateTime endDate = Convert.ToDateTime(row["FactDate"]);

                    if (!periodsEnds.Contains(endDate))
                        periodsEnds.Add(endDate);
                }
            }

            // startPeriod itself is a boundary, which makes the first piece the single day
            // startPeriod. The credit's StartDate inside the period and endPeriod are added too,
            // and because every other candidate is on or before endPeriod, the last piece ends
            // exactly at endPeriod.
            if (!periodsEnds.Contains(startPeriod))
                periodsEnds.Add(startPeriod);

            if (credit.StartDate <= endPeriod && credit.StartDate >= startPeriod && !periodsEnds.Contains(credit.StartDate))
                periodsEnds.Add(credit.StartDate);

            if (!periodsEnds.Contains(endPeriod))
                periodsEnds.Add(endPeriod);

            // сортируем список окончаний подпериодов по возрастанию
            periodsEnds.Sort();

            // проходим по всем подпериодам в пределах переданного периода и домнажаем ставку на колчество дней
            decimal calcPercent = 0;
            // Example: a 1–31 Mar period with one boundary at 15 Mar gives the pieces 1 Mar, 2–15
            // Mar and 16–31 Mar, each charged on the debt at its own end date and at the rate in
            // force then.
            foreach (DateTime date in periodsEnds)
            {
                endPeriod = date;
                // определяет ставку для подпериода

                DateTime useFormDate = calculationParams.UseAllPercents ? endPeriod : calculationParams.FormDate > endPeriod ? endPeriod : calculationParams.FormDate;

                // The debt is the amount attracted minus the amount repaid as of the piece end,
                // with facts cut at the earlier of the piece end and FormDate.
                DateTime factDate = endPeriod <= calculationParams.FormDate ? endPeriod : calculationParams.FormDate;
                decimal debtSum = GetAttractSum(credit, endPeriod, factDate, useOnlyFact, calculationParams.FormDate, calculationParams.FirstDayPayment);
                decimal paymentsSum = GetDebtPaymentSum(credit, startPeriod, endPeriod, factDate, calculationParams.MainDebtVersion, useOnlyFact);

                debtSum = debtSum - paymentsSum;
                // The rate is looked up in the journal at the piece end, or at FormDate when that
                // is earlier and UseAllPercents is off.
                percent = GetPercent(credit, percent1, useFormDate);

                percent = GetPercents(debtSum, startPeriod, endPeriod, percent);
                calcPercent += percent;
                
                startPeriod = endPeriod.AddDays(1);

                // After the loop, restDebtSum holds the debt of the last piece, which ends at
                // endPeriod.
                restDebtSum = debtSum;
            }

            // The distance from the 2-decimal rounding is recorded in every mode, but the
            // unrounded total is returned unless RestRound is OnAccumulation.
            decimal roundCalcPercent = Math.Round(calcPercent, 2, MidpointRounding.ToEven);
            decimal percentOdds = calcPercent - roundCalcPercent;

            if (calculationParams.RestRound == PercentRestRound.OnAccumulation)
            {
                // The previous period's remainder sits under key Count - 1, because entries are
                // added with keys 0, 1, 2 and so on. The first period of a schedule finds none,
                // since the entry points reset the dictionary before FillPlanService.
                if (percentOddsList.ContainsKey(percentOddsList.Count - 1))
                {
                    decimal percentOddsOfPrevPeriod = percentOddsList[percentOddsList.Count - 1];
                    percentOdds += percentOddsOfPrevPeriod;
                    // When the carried remainder exceeds half a hundredth, one hundredth is added
                    // to or taken from this period, and the remainder shrinks by slightly more
                    // than that. Example: remainders of 0.004 and 0.003 total 0.007, so 12.34
                    // becomes 12.35 and -0.003 is carried on.
                    if (Math.Abs(percentOdds) > 0.005M)
                    {
                        roundCalcPercent += percentOdds > 0 ? 0.01M : -0.01M;
                        percentOdds = Math.Round(percentOdds + (percentOdds > 0 ? -0.010001M : 0.010001M), 4,
                                                 MidpointRounding.ToEven);
                    }
                }
                // Only in this mode is the rounded value returned, so FillPlanService records no
                // rounding cut for this period.
                calcPercent = roundCalcPercent;
            }

            percentOddsList.Add(percentOddsList.Count, percentOdds);
            return calcPercent;
        }

        /// <summary>
        /// Signed rounding remainder of each interest period in calculation order, keyed 0, 1, 2
        /// and so on. It must be created before FillPlanService runs, as the schedule entry points
        /// do, because GetPercentPay reads it and adds to it.
        /// </summary>
        private Dictionary<int, decimal> percentOddsList;
            
        private void CalculatePenalties(Credit credit, double ratePenalty, int baseYear, string factKey, string planKey, 
            string chargePenaltyKey, string chargePenaltyAssociationKey, string percentName, Holidays holydays)
        {
            // Replaces one credit's penalty rows. It deletes every stored row of the credit from
            // the penalty entity at chargePenaltyKey, lets PenaltiesHelper.GetPenalties fill new
            // rows from the plan and fact detail tables, and saves them numbered from 1 with
            // classifier references and ratePenalty. The credit must have rows in the detail read
            // through a_S_JournalPercent_RefCredit_Key, otherwise it throws before anything is
            // deleted.
            IScheme scheme = WorkplaceSingleton.Workplace.ActiveScheme;

            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                DataTable detailRiskGuarantee = Utils.GetDetailTable(db, credit.ID, a_S_JournalPercent_RefCredit_Key);

                if (detailRiskGuarantee.Rows.Count == 0)
                    throw new FinSourcePlanningException("Для выполнения операции необходимо заполнить деталь \"Журнал ставок процентов\"");

                int categoryTypeIdentyfier = 29;
                int dataSourceId7 = Utils.GetDataSourceID(db, "ФО", categoryTypeIdentyfier, 7, baseYear);

                DataTable factTable = Utils.GetDetailTable(db, credit.ID, factKey);
                DataTable planTable = Utils.GetDetailTable(db, credit.ID, planKey);
                
                DataTable dtChargePenaltyDebt = new DataTable();
                IEntity entityChargePenaltyDebt = WorkplaceSingleton.Workplace.ActiveScheme.RootPackage.FindEntityByName(chargePenaltyKey);
                string refChargePenaltyDebt = entityChargePenaltyDebt.Associations[chargePenaltyAssociationKey].RoleDataAttribute.Name;

                // The delete runs before the updater is filled, so Fill loads an empty set and
                // every row in dtChargePenaltyDebt after GetPenalties is new.
                db.ExecQuery(string.Format("delete from {0} where {1} = {2}",
                                            entityChargePenaltyDebt.FullDBName, refChargePenaltyDebt, credit.ID), QueryResultTypes.NonQuery);

                IDbDataParameter[] parCreditId = new IDbDataParameter[] { 
                    new OleDbParameter(refChargePenaltyDebt, credit.ID) };
                IDataUpdater duUpdater = entityChargePenaltyDebt.GetDataUpdater(string.Format("{0} = ?", refChargePenaltyDebt), null, parCreditId);
                try
                {
                    duUpdater.Fill(ref dtChargePenaltyDebt);

                    new Penalties(planTable, factTable, credit.RefOKV);
                    planTable.Select(string.Empty, "EndDate Asc");

                    int payment = 1;

                    int refs_base = scheme.FinSourcePlanningFace.GetCreditClassifierRef(entityChargePenaltyDebt.ObjectKey, "0c63afa9-b543-4c0c-98a9-9c290cd7ccb0", dataSourceId7, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);
                    int refs_ref = scheme.FinSourcePlanningFace.GetCreditClassifierRef(entityChargePenaltyDebt.ObjectKey, "af4d2936-ebba-4355-8b4f-f1e05e236c88", dataSourceId7, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);

                    // Guarantees store refKDPenalty, looked up under t_S_PlanService_Key, in
                    // RefKD; every other credit type gets RefEKR and RefR.
                    int refKDPenalty = scheme.FinSourcePlanningFace.GetCreditClassifierRef(t_S_PlanService_Key, "a6e33772-325a-4932-a0aa-7ce82f0b3921", dataSourceId7, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);

                    PenaltiesHelper ph = new PenaltiesHelper(scheme);
                    ph.GetPenalties(planTable, factTable, credit, percentName, ref dtChargePenaltyDebt);

                    foreach (DataRow row in dtChargePenaltyDebt.Rows)
                    {
                        row["ID"] = entityChargePenaltyDebt.GetGeneratorNextValue;
                        // Payment numbers follow the order in which PenaltiesHelper added the
                        // rows, starting at 1.
                        row["Payment"] = payment;
                        
                        if (credit.CreditsType == CreditsTypes.Guarantees || credit.CreditsType == CreditsTypes.RiskGuarantees)
                        {
                            row["RefKD"] = refKDPenalty;
                        }
                        else
                        {
                            row["RefEKR"] = refs_base;
                            row["RefR"] = refs_ref;
                        }
                        row["PenaltyRate"] = ratePenalty;
                        row[refChargePenaltyDebt] = credit.ID;

                        payment++;
                    }
                    duUpdater.Update(ref dtChargePenaltyDebt);
                }
                finally
                {
                    if (duUpdater != null)
                        duUpdater.Dispose();
                }
               
            }
        }

        private void FillMainDebtPenalty()
        {
        }

        private void FillPercentsPenalty()
        {
        }

        /// <summary>
        /// Получить дату пени по процентам для способа MSE
        /// </summary>
        /// <param name="endPeriod">Дата окончания периода</param>
        /// <param name="type">Тип привлечения</param>
        /// <param name="percentName">Название проценнтов</param>
        /// <param name="holydays">Класс с праздниками</param>
        /// <param name="scheme">Схема</param>
        /// <returns>Дата окончания периодов пени по процента</returns>
        private static DateTime GetPenaltyEndPeriod(DateTime endPeriod, CreditsTypes type, string percentName, Holidays holydays, IScheme scheme)
        {
            // Returns the date from which a penalty period is counted after endPeriod. For
            // "PenaltyDebt" this is endPeriod itself. For guarantees with "PenaltyPercent"
            // (compared ignoring case), it is the day after the work date that
            // holydays.GetWorkDate gives for either endPeriod, when the OKTMO constant equals the
            // compared string, or the 10th described below. In all other cases it is the day after
            // the work date for endPeriod.
            DateTime penaltyEndPeriod = endPeriod;

			if (percentName == "PenaltyDebt")
				return penaltyEndPeriod;
            if (type == CreditsTypes.Guarantees && String.Compare(percentName, "PenaltyPercent", true) == 0)
            {
                if (Convert.ToString(scheme.GlobalConstsManager.Consts["OKTMO"].Value) == "63 000 000")
                {
					DateTime dtWork = holydays.GetWorkDate(penaltyEndPeriod);
					return dtWork.AddDays(1);
				}
                else
                {
                    // Example: 5 Mar gives 10 Mar, 20 Mar gives 10 Apr, and 20 Dec gives 10 Jan of
                    // the next year, because the month wraps to January and the year is added
                    // separately.
                    if (endPeriod.Day <= 10)
                    {
                        penaltyEndPeriod = new DateTime(endPeriod.Year,
                                                                endPeriod.Month,
                                                                10);
                    }
                    else
                    {
                        penaltyEndPeriod = new DateTime(endPeriod.Year,
                                                                endPeriod.AddMonths(1).Month,
                                                                10);
                        if (endPeriod.Month == 12)
                        {
                            penaltyEndPeriod = penaltyEndPeriod.AddYears(1);
                        }
                    }
                }
            }
		    return holydays.GetWorkDate(penaltyEndPeriod).AddDays(1);
		}

        public virtual void AddPenalty(Credit credit, bool forDebtPenalty, DateTime paymentDate
                                                , int baseYear, int payment, decimal sum, decimal currencySum
                                                , int daysLate, decimal penalty, decimal penaltyRate
                                                , decimal exchangeRate, int refOkv)
        {
            // Inserts one penalty row into the entity on the data side of the association for debt
            // penalties when forDebtPenalty is set, and for percent penalties otherwise. The
            // filter "1 = 2" loads no rows, so Update inserts only this row.
            string refCreditPercent = a_S_ChargePenaltyPercent_RefCredit_Key;

            if (forDebtPenalty)
                refCreditPercent = a_S_ChargePenaltyDebt_RefCredit_Key;

            IScheme scheme = WorkplaceSingleton.Workplace.ActiveScheme;

            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                IEntityAssociation asref = WorkplaceSingleton.Workplace.ActiveScheme.RootPackage.FindAssociationByName(refCreditPercent);
                IEntity entityChargePenaltyDebt = asref.RoleData;

                int categoryTypeIdentyfier = 29;
                int dataSourceId6 = Utils.GetDataSourceID(db, "ФО", categoryTypeIdentyfier, 6, baseYear);

                int refs_bass = scheme.FinSourcePlanningFace.GetCreditClassifierRef(entityChargePenaltyDebt.ObjectKey, "0c63afa9-b543-4c0c-98a9-9c290cd7ccb0", dataSourceId6, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);
                int refs_ref = scheme.FinSourcePlanningFace.GetCreditClassifierRef(entityChargePenaltyDebt.ObjectKey, "af4d2936-ebba-4355-8b4f-f1e05e236c88", dataSourceId6, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);
                int refService = scheme.FinSourcePlanningFace.GetCreditClassifierRef(t_S_PlanService_Key, "a6e33772-325a-4932-a0aa-7ce82f0b3921", dataSourceId6, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);

                IDataUpdater du = entityChargePenaltyDebt.GetDataUpdater("1 = 2", null, null);

                try
                {
                    DataTable dt = new DataTable();
                    du.Fill(ref dt);
                    DataRow row = dt.NewRow();

                    row.BeginEdit();

                    row["ID"] = entityChargePenaltyDebt.GetGeneratorNextValue;
                    row["Payment"] = payment;
                    row["StartDate"] = paymentDate;
                    row["Penalty"] = penalty;
                    // #Если пени рассчитана как Оборотная.
                    row["PenaltyRate"] = penaltyRate == -1 ? DBNull.Value : (object)penaltyRate;
                    row["Sum"] = sum;
                    row["LateDate"] = daysLate;
                    row["RefCreditInc"] = credit.ID;
                    if (credit.CreditsType == CreditsTypes.Guarantees ||
                        credit.CreditsType == CreditsTypes.RiskGuarantees)
                    {
                        row["RefKD"] = refService;
                    }
                    else
                    {
                        row["RefEKR"] = refs_bass;
                        row["RefR"] = refs_ref;
                    }
                    row["RefOKV"] = refOkv;

                    row.EndEdit();
                    dt.Rows.Add(row);

                    du.Update(ref dt);
                }
                finally
                {
                    if (du != null)
                        du.Dispose();
                }
            }
        }

        public Dictionary<string, string> CalculatePenaltiesMainDebt(DataRow[] masterRows, int baseYear)
        {
            // Calculates debt penalties for each given credit row that has RefSStatusPlan 0 and
            // belongs to the navigation's current variant; other rows are skipped silently. A
            // credit's FinSourcePlanningException becomes an entry keyed "Num (ID)" and the loop
            // continues, while any other exception stops the whole call. A missing PenaltyDebtRate
            // counts as 1.
            Dictionary<string, string> messages = new Dictionary<string, string>();

            // объект с праздниками
            Holidays holydays = new Holidays(WorkplaceSingleton.Workplace.ActiveScheme);

            foreach (DataRow row in masterRows)
            {
                try
                {
                    if (Convert.ToInt32(row["RefSStatusPlan"]) == 0 &&
                        Convert.ToInt32(row["RefVariant"]) == FinSourcePlanningNavigation.Instance.CurrentVariantID)
                    {
                        double ratePenalty = row["PenaltyDebtRate"] is DBNull ? 1 : Convert.ToDouble(row["PenaltyDebtRate"]);
                        Credit credit = new Credit(row);
                        CalculatePenalties(credit, ratePenalty, baseYear, a_S_FactDebt_RefCredit_Key, a_S_PlanDebt_RefCredit_Key, t_S_ChargePenaltyDebt_Key, a_S_ChargePenaltyDebt_RefCredit_Key, "PenaltyDebt", holydays);
                    }
                }
                catch (FinSourcePlanningException ex)
                {
                    messages.Add(string.Format("{0} ({1})", row["Num"], row["ID"]), ex.Message);
                }
            }

            return messages;
        }
                
        public Dictionary<string, string> CalculatePenaltiesPlanService(DataRow[] masterRows, int baseYear)
        {
            // The same loop as CalculatePenaltiesMainDebt, for penalties on interest: it passes
            // the percent fact, plan service and percent penalty keys with the name
            // "PenaltyPercent", and a missing PenaltyPercentRate counts as 1.
            Dictionary<string, string> messages = new Dictionary<string, string>();

            // объект с праздниками
            Holidays holydays = new Holidays(WorkplaceSingleton.Workplace.ActiveScheme);

            foreach (DataRow row in masterRows)
            {
                try
                {
                    if (Convert.ToInt32(row["RefSStatusPlan"]) == 0 &&
                        Convert.ToInt32(row["RefVariant"]) == FinSourcePlanningNavigation.Instance.CurrentVariantID)
                    {
                        double ratePenalty = row["PenaltyPercentRate"] is DBNull ? 1 : Convert.ToDouble(row["PenaltyPercentRate"]);
                        Credit credit = new Credit(row);
                        CalculatePenalties(credit, ratePenalty, baseYear, a_S_FactPercent_RefCredit_Key, a_S_PlanService_RefCredit_Key, t_S_ChargePenaltyPercent_Key, a_S_ChargePenaltyPercent_RefCredit_Key, "PenaltyPercent", holydays);
                    }
                }
                catch (FinSourcePlanningException ex)
                {
                    messages.Add(string.Format("{0} ({1})", row["Num"], row["ID"]), ex.Message);
                }
            }

            return messages;
        }
        #endregion

        protected FinSourcePlanningServer()
        {
            // The scheme is captured once, at construction. GetMainDebtPlans,
            // GetMainDebtPlanVersion and FillPlanService's OKTMO check use this Scheme, while most
            // other methods read the active scheme again on each call.
            this.Scheme = WorkplaceSingleton.Workplace.ActiveScheme;
        }

        

        #region Properties

        /// <summary>
        /// Свойство для доступа к схеме
        /// </summary>
        public IScheme Scheme { get; set; }

        #endregion

        #region Get objects-servers

        public static FinSourcePlanningServer GetCurrencyPlaningIncomesServer()
        {
            // The currency factories return a CurrencyCreditServer typed as the base class; the
            // four factories differ only in that class and in which key set they apply.
            FinSourcePlanningServer result = new CurrencyCreditServer();

            result.SetCreditIncomesParams();

            return result;
        }

        public static FinSourcePlanningServer GetPlaningIncomesServer()
        {
            FinSourcePlanningServer result = new FinSourcePlanningServer();
            
            result.SetCreditIncomesParams();

            return result;
        }

        public static FinSourcePlanningServer GetCurrensyCreditIssuedServer()
        {
            FinSourcePlanningServer result = new CurrencyCreditServer();
            
            result.SetCreditIssuedParams();
            
            return result;
        }

        public static FinSourcePlanningServer GetCreditIssuedServer()
        {
            FinSourcePlanningServer result = new FinSourcePlanningServer();
            
            result.SetCreditIssuedParams();
            
            return result;
        }

        #endregion

        #region Вспомогательные функции для работы

        /// <summary>
        /// Возвращает тип кредита
        /// </summary>
        /// <param name="creditRow">Строка кредита</param>
        /// <returns>Тип кредита</returns>
        protected static CreditType GetCreditType(DataRow creditRow)
        {
            // Maps two row codes to a CreditType: RefSStatusPlan 0 gives the Active kinds and any
            // other value the Plan kinds, and RefSTypeCredit 0 or 1 gives Income while anything
            // else gives Outcome. Example: status 0 with type 1 is ActiveIncome; status 1 with
            // type 3 is PlanOutcome.
            int planFact = Convert.ToInt32(creditRow["RefSStatusPlan"]);
            bool isIncome = Convert.ToInt32(creditRow["RefSTypeCredit"]) == 0 || Convert.ToInt32(creditRow["RefSTypeCredit"]) == 1;

            if (planFact == 0)
            {
                if (isIncome)
                    return CreditType.ActiveIncome;

                return CreditType.ActiveOutcome;
            }

            if (isIncome)
                return CreditType.PlanIncome;
            
            return CreditType.PlanOutcome;
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Конфигурация для сервера доходов
        /// </summary>
        private void SetCreditIncomesParams()
        {
            // Points every key field at the incoming-credit set of entities and associations.
            // These must be set before any method that resolves a key runs.
            this.f_S_Сredit_Key = "d3a9668b-0a65-4a6a-bca6-090768c822d0";
            this.t_S_PlanAttractKey = "389e43c5-dd23-45d6-bc00-73f9ef0eca71";
            this.a_S_PlanAttract_RefCredit_Key = "93714e83-fa03-4c02-9c44-c09780ed8705";
            this.t_S_PlanDebt_Key = "fa3aea1c-e4eb-4fbf-9de4-934caa850749";
            this.a_S_PlanDebt_RefCredit_Key = "eee6593d-4cb6-40ec-ac7e-58bf26a46664";
            this.t_S_PlanService_Key = "b8f32e48-4c65-4e1a-9b16-70bf57648734";
            this.a_S_PlanService_RefCredit_Key = "b31a609f-56ce-47a1-88e2-09e0dc1ca991";
            this.t_S_FactAttractKey = "f2bf5a02-6f76-4aa5-ae0f-0b4778072432";
            this.a_S_FactAttract_RefCredit_Key = "16dcd75b-6fca-4a12-aad7-e942a35defa2";
            this.a_S_FactDebt_RefCredit_Key = "ac92f6b5-3fb3-47ff-82f5-a31f0d0dd672";
            this.a_S_FactPercent_RefCredit_Key = "df0d25f8-0f60-48bc-b020-4d9e23719208";
            this.a_S_ChargePenaltyDebt_RefCredit_Key = "e9b76869-64fb-459e-ae27-341c24f7838c";
            this.t_S_ChargePenaltyDebt_Key = "c6bb91cb-b301-4b0f-97e7-b4985985ead7";
            this.t_S_ChargePenaltyPercent_Key = "ae4a780e-c1a0-417c-a62a-ed163d2dbc11";
            this.a_S_ChargePenaltyPercent_RefCredit_Key = "9b624ded-db01-4dcf-8b03-1f19e8e4380c";
            this.t_S_JournalPercent_Key = "28385425-8d75-4558-ab5a-fd4c7576694a";
            this.a_S_JournalPercent_RefCredit_Key = "f9b2db9b-9ba8-4294-bdff-a0aa156addd5";
        }

        /// <summary>
        /// Конфигурация для сервера расходов
        /// </summary>
        private void SetCreditIssuedParams()
        {
            // Points the same fields at the issued-credit set; MassCalculatePlanService relies on
            // this set matching the credit entity key it uses itself.
            this.f_S_Сredit_Key = "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5";
            this.t_S_PlanAttractKey = "91843930-59a1-439a-ae0c-d637f5ddbb81";
            this.a_S_PlanAttract_RefCredit_Key = "ac233144-2334-4039-83fb-2c1606310823";
            this.t_S_PlanDebt_Key = "8ab4b2f9-0744-4661-bacf-7d491cb2706e";
            this.a_S_PlanDebt_RefCredit_Key = "8dc36651-e4ac-4900-915b-4e43cae5660f";
            this.t_S_PlanService_Key = "ed7684bc-9390-4d54-8d73-bd35dd29d46d";
            this.a_S_PlanService_RefCredit_Key = "1680ba71-aec6-4326-9272-5d00fecf2747";
            this.t_S_FactAttractKey = "cd88ce9b-d6d5-4051-8759-d12f36e5ca9d";
            this.a_S_FactAttract_RefCredit_Key = "eb1a12c1-a90f-4de4-b2e1-865780a9ba2e";
            this.a_S_FactDebt_RefCredit_Key = "c8540e76-ed80-4a4b-bb26-cbc6c82190d4";
            this.a_S_FactPercent_RefCredit_Key = "79c80422-0e46-4e9a-8061-eef55224e2ff";
            this.a_S_ChargePenaltyDebt_RefCredit_Key = "6cf75ac6-849e-41a8-bf32-8a159824b851";
            this.t_S_ChargePenaltyDebt_Key = "2c6eed78-f5c7-4e6c-9eed-1243803f6c94";
            this.t_S_ChargePenaltyPercent_Key = "108dc860-fec9-4df5-85f0-cd02dfc88bf7";
            this.a_S_ChargePenaltyPercent_RefCredit_Key = "00576abb-9f27-42c8-83ea-e255e4c136de";
            this.t_S_JournalPercent_Key = "927b4cbe-70a2-4fd4-b6bd-00b3daa8e6bc";
            this.a_S_JournalPercent_RefCredit_Key = "6d7128ae-93b7-4d0a-a84b-8a99eece6de5";
        }

        #endregion

        /// <summary>
        /// Метод возвращает кредит по строке
        /// </summary>
        /// <param name="creditRow">Строка кредита</param>
        /// <returns>Кредит</returns>
        public virtual Credit GetCredit(DataRow creditRow)
        {
            // Derived servers can override this to build a different Credit from the row.
            return new Credit(creditRow);
        }

        #region Методы, возвращающие детальные таблицы по id кредита
        
        /// <summary>
        /// Получение таблицы данных о фактическом привлечении
        /// </summary>
        /// <param name="masterID">ID кредита</param>
        public DataTable GetAttractFact(int masterID)
        {
            // Each detail getter opens a connection, reads one credit's rows through the
            // association key it names, and returns the table after the connection is disposed.
            // Every call goes to the database again, so GetPercentPay, GetAttractSum and
            // GetDebtPaymentSum reread these tables for every sub-period.
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, masterID, a_S_FactAttract_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о плановом привлечении
        /// </summary>
        /// <param name="masterID">ID кредита</param>
        public DataTable GetAttractPlan(int masterID)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, masterID, a_S_PlanAttract_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о процентах по кредиту
        /// </summary>
        /// <param name="parentID">ID кредита</param>
        public DataTable GetCreditPercents(int parentID)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, parentID, a_S_JournalPercent_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о плановом погашении основного долга 
        /// </summary>
        /// <param name="parentID">ID кредита</param>
        public DataTable GetDebtPlan(int parentID)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, parentID, a_S_PlanDebt_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о плановом погашении основного долга 
        /// </summary>
        /// <param name="parentID">ID кредита</param>
        /// <param name="debtVersion">Параметры версии основного долга, по которой выполняется расчет расходов, если <see langword="null"/> - то без учета версии</param>
        public DataTable GetDebtPlan(int parentID, VersionParams debtVersion)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // A null debtVersion reads every plan row; otherwise the version overload of
                // Utils.GetDetailTable filters the rows.
                return debtVersion != null ? Utils.GetDetailTable(db, parentID, a_S_PlanDebt_RefCredit_Key, debtVersion) : Utils.GetDetailTable(db, parentID, a_S_PlanDebt_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о фактическом погашении основного долга 
        /// </summary>
        /// <param name="parentID">ID кредита</param>
        public DataTable GetDebtFact(int parentID)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, parentID, a_S_FactDebt_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о плановом обслуживании долга
        /// </summary>
        /// <param name="parentID">ID кредита</param>
        public DataTable GetServicePlan(int parentID)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, parentID, a_S_PlanService_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о фактических выплатах % по кредиту 
        /// </summary>
        /// <param name="parentID">ID кредита</param>
        public DataTable GetPercentFact(int parentID)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, parentID, a_S_FactPercent_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о пени по основному долгу 
        /// </summary>
        /// <param name="parentID">ID кредита</param>
        public DataTable GetDebtPenaltyTable(int parentID)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, parentID, a_S_ChargePenaltyDebt_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о пени по процентам 
        /// </summary>
        /// <param name="parentID">ID кредита</param>
        public DataTable GetPercentPenaltyTable(int parentID)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, parentID, a_S_ChargePenaltyPercent_RefCredit_Key);
            }
        }

        /// <summary>
        /// Получение таблицы данных о ставках процентов 
        /// </summary>
        /// <param name="masterID">ID кредита</param>
        public DataTable GetPercentJournal(int masterID)
        {
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                return Utils.GetDetailTable(db, masterID, a_S_JournalPercent_RefCredit_Key);
            }
        }

        #endregion Методы, возвращающие детальные таблицы по id кредита

        #region Расчет графика привлечений/размещений

        /// <summary>
        /// Расчет графика привлечений/размещений
        /// </summary>
        /// <param name="credit">Объект кредита</param>
        /// <param name="baseYear">Базовый год</param>
        public void CalcAttractionPlan(Credit credit, int baseYear)
        {
            // Creates and saves the attraction schedule of a credit that has none yet, using the
            // rows from FillAttractionPlanTable (in this class, the whole credit Sum from
            // StartDate to EndDate) with new IDs and the RefKIF classifier. Any existing row makes
            // it throw before anything is written.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity detail = scheme.RootPackage.FindEntityByName(t_S_PlanAttractKey);
            string masterAttract = detail.Associations[a_S_PlanAttract_RefCredit_Key].RoleDataAttribute.Name;
            IDbDataParameter[] parCreditId = new IDbDataParameter[1];
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                parCreditId[0] = new OleDbParameter(masterAttract, credit.ID);
                int dataSourceId8 = Utils.GetDataSourceID(db, "ФО", 29, 8, baseYear);

                IDataUpdater du = detail.GetDataUpdater(string.Format("{0} = ?", masterAttract), null, parCreditId);
                try
                {
                    DataTable dt = new DataTable();
                    du.Fill(ref dt);

                    if (dt.Rows.Count > 0)
                        throw new FinSourcePlanningException("План привлечения уже заполнен. Очистите данные на вкладке \"План привлечения\" и повторите попытку.");

                    FillAttractionPlanTable(credit, dt, masterAttract);

                    int refKIF = scheme.FinSourcePlanningFace.GetCreditClassifierRef(t_S_PlanAttractKey, "a531f087-b785-4ab6-8934-6f7f29ea4660", dataSourceId8, credit.RefOKV, credit.CreditsType, credit.RefTerrType,
                        credit.ProgramCode);
                    foreach (DataRow row in dt.Rows)
                    {
                        row["ID"] = detail.GetGeneratorNextValue;
                        row["RefKIF"] = refKIF;
                    }

                    du.Update(ref dt);
                }
                finally
                {
                    if (du != null)
                        du.Dispose();
                }
            }
        }

        /// <summary>
        /// Построить таблицу графика привлечений/размещений
        /// </summary>
        /// <param name="credit">Объект кредита</param>
        /// <param name="dt">Таблица графика привлечений/размещений</param>
        /// <param name="refMasterFieldName">Имя поля, ссылающегося на мастер таблицу</param>
        internal virtual void FillAttractionPlanTable(Credit credit, DataTable dt, string refMasterFieldName)
        {
            // The base version adds a single row covering the credit's whole term; the caller sets
            // ID and RefKIF.
            DataRow row = dt.NewRow();

            row["StartDate"] = credit.StartDate;
            row["EndDate"] = credit.EndDate;
            row["Sum"] = credit.Sum;
            row["RefOKV"] = credit.RefOKV;
            row[refMasterFieldName] = credit.ID;

            dt.Rows.Add(row);
        }
        #endregion

        #region Графики погашения основного долга

        /// <summary>
        /// Расчет суммы платежа по основному долгу за период
        /// </summary>
        protected static decimal CalcPeriodPayMainDebt(decimal S, decimal i, decimal r, int n, int k)
        {
            // Returns (i × r × (n − k + 1) + 1) / n × S. Example: S 1200, i 0.1, r 1, n 12 and k 1
            // give (1.2 + 1) / 12 × 1200 = 220; with k 12 the result is (0.1 + 1) / 12 × 1200 =
            // 110.
            return (i * r * (n - k + 1) + 1) / n * S;
        }

        /// <summary>
        /// Расчет графика погашения основного долга
        /// </summary>
        /// <param name="credit">Объект кредита</param>
        /// <param name="paiParams">Параметры расчета</param>
        public void CalculateAcquittanceMainPlan(Credit credit, MainDebtPaiPlanParams paiParams)
        {
            // Saves a new main-debt repayment schedule built by FillAcquittanceMainPlanTable. For
            // incoming credit types, stored rows of the same version (EstimtDate and CalcComment
            // equal to FormDate and CalculationName) are deleted first and the new rows are
            // stamped with that version; for other types, any existing row makes it throw.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity detail = scheme.RootPackage.FindEntityByName(t_S_PlanDebt_Key);
            string masterDebt = detail.Associations[a_S_PlanDebt_RefCredit_Key].RoleDataAttribute.Name;
            IDbDataParameter[] parCreditId = new IDbDataParameter[1];
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                parCreditId[0] = new DbParameterDescriptor("p0", credit.ID);
                IDataUpdater du = detail.GetDataUpdater(string.Format("{0} = ?", masterDebt), null, parCreditId);
                try
                {
                    DataTable dt = new DataTable();
                    du.Fill(ref dt);

                    if (credit.CreditsType == CreditsTypes.BudgetIncoming || credit.CreditsType == CreditsTypes.OrganizationIncoming)
                    {
                        db.ExecQuery(string.Format("delete from {0} where {1} = ? and EstimtDate = ? and CalcComment = ?", detail.FullDBName, masterDebt),
                            QueryResultTypes.NonQuery,
                            new IDbDataParameter[]
                                {
                                    new DbParameterDescriptor("p0", credit.ID),
                                    new DbParameterDescriptor("p1", paiParams.FormDate),
                                    new DbParameterDescriptor("p2", paiParams.CalculationName)
                                });
                        // The loaded rows are dropped from memory only. The delete query already
                        // removed this version, and rows of other versions stay in the database,
                        // untouched by Update.
                        dt.Rows.Clear();
                    }
                    else if (dt.Rows.Count > 0)
                        throw new FinSourcePlanningException("План погашения основного долга уже заполнен. Очистите таблицу и повторите попытку.");

                    int dataSourceId8 = Utils.GetDataSourceID(db, "ФО", 29, 8, paiParams.BaseYear);
                    FillAcquittanceMainPlanTable(credit, dt, masterDebt, paiParams);

                    int refKIF = scheme.FinSourcePlanningFace.GetCreditClassifierRef(t_S_PlanDebt_Key, "a531f087-b785-4ab6-8934-6f7f29ea4660", dataSourceId8, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);
                    foreach (DataRow row in dt.Rows)
                    {
                        row["RefKIF"] = refKIF;
                        row["ID"] = detail.GetGeneratorNextValue;
                        if (credit.CreditsType == CreditsTypes.BudgetIncoming || credit.CreditsType == CreditsTypes.OrganizationIncoming)
                        {
                            row["EstimtDate"] = paiParams.FormDate;
                            row["CalcComment"] = paiParams.CalculationName;
                        }
                    }

                    du.Update(ref dt);
                }
                finally
                {
                    if (du != null)
                        du.Dispose();
                }
            }
        }

        /// <summary>
        /// Построить таблицу графика погашения основного долга
        /// </summary>
        /// <param name="credit">Объект кредита</param>
        /// <param name="dt">Таблица графика погашения</param>
        /// <param name="refMasterFieldName">Имя поля, ссылающегося на мастер таблицу</param>
        /// <param name="paiParams">Параметры расчета</param>
        internal virtual void FillAcquittanceMainPlanTable(Credit credit, DataTable dt, string refMasterFieldName, MainDebtPaiPlanParams paiParams)
        {
            // The amount to repay is the actual attraction minus actual repayments up to FormDate
            // when HasAttractionFacts is set, otherwise the credit's Sum. Each period gets that
            // amount divided by the period count from Utils.GetPeriodCount, rounded half away from
            // zero, and the last row is corrected so the total is exact.
            decimal debtSum = paiParams.HasAttractionFacts
                ? GetFactAttractSum(credit.ID, paiParams.FormDate) - GetFactMainDebtSum(credit.ID, paiParams.FormDate)
                : credit.Sum;
            int periodCount = Utils.GetPeriodCount(paiParams.StartDate, paiParams.EndDate, paiParams.PayPeriodicity, paiParams.PayDay, paiParams.Periods, credit.ChargeFirstDay);
            int increment = -Utils.GetSubtractValue(paiParams.PayPeriodicity);

            if (paiParams.PayPeriodicity == PayPeriodicity.Other)
            {
                paiParams.StartDate = Convert.ToDateTime(paiParams.Periods.Rows[0]["StartDate"]);
                paiParams.EndDate = Convert.ToDateTime(paiParams.Periods.Rows[paiParams.Periods.Rows.Count - 1]["EndDate"]);
            }

            DateTime endPeriod = DateTime.MinValue;
            DateTime startPeriod = paiParams.StartDate;

            // A PayDay of 0 becomes the last day of the start month, and that value is written
            // back to paiParams.
            if (paiParams.PayDay == 0)
                paiParams.PayDay = DateTime.DaysInMonth(paiParams.StartDate.Year, paiParams.StartDate.Month);

            int payment = 0;

            // For regular periodicities, the first period ends at Utils.GetEndPeriod from the
            // start, capped at EndDate. Later periods use this class's GetEndPeriod, with the same
            // increment as the month count.
            if (paiParams.PayPeriodicity != PayPeriodicity.Single && paiParams.PayDay >= 0 && paiParams.PayPeriodicity != PayPeriodicity.Other)
            {
                endPeriod = Utils.GetEndPeriod(startPeriod, paiParams.PayPeriodicity, paiParams.PayDay, increment);
                if (endPeriod > paiParams.EndDate)
                    endPeriod = paiParams.EndDate;

                DataRow row = dt.NewRow();
                row.BeginEdit();
                row["Payment"] = payment + 1;
                row["StartDate"] = startPeriod;
                row["EndDate"] = endPeriod;
                if (dt.Columns.Contains("PaymentDate"))
                    row["PaymentDate"] = endPeriod;
                row["Sum"] = Math.Round(debtSum / periodCount, 2, MidpointRounding.AwayFromZero);
                row["RefOKV"] = credit.RefOKV;
                row[refMasterFieldName] = credit.ID;
                row.EndEdit();
                dt.Rows.Add(row);
                payment++;
                startPeriod = endPeriod.AddDays(1);
            }

            // For custom periods, payment is the row index into paiParams.Periods; Single takes
            // the whole remaining range as one row.
            while (endPeriod < paiParams.EndDate)
            {
                if (paiParams.PayPeriodicity == PayPeriodicity.Other)
                {
                    startPeriod = Convert.ToDateTime(paiParams.Periods.Rows[payment]["StartDate"]);
                    endPeriod = Convert.ToDateTime(paiParams.Periods.Rows[payment]["EndDate"]);
                }
                else if (paiParams.PayPeriodicity == PayPeriodicity.Single)
                {
                    endPeriod = paiParams.EndDate;
                }
                else
                {
                    endPeriod = GetEndPeriod(startPeriod, increment, paiParams.PayDay);
                }

                if (endPeriod > paiParams.EndDate)
                    endPeriod = paiParams.EndDate;

                DataRow row = dt.NewRow();
                row.BeginEdit();
                row["Payment"] = payment + 1;
                row["StartDate"] = startPeriod;
                row["EndDate"] = endPeriod;
                if (dt.Columns.Contains("PaymentDate"))
                    row["PaymentDate"] = endPeriod;
                row["Sum"] = Math.Round(debtSum / periodCount, 2, MidpointRounding.AwayFromZero);
                row["RefOKV"] = credit.RefOKV;
                row[refMasterFieldName] = credit.ID;
                row.EndEdit();
                dt.Rows.Add(row);
                payment++;
                startPeriod = endPeriod.AddDays(1);
            }

            // остаток от округления переносим в последний платеж
            decimal paidSum = 0;
            // Example: 1000 over 3 periods gives 333.33 twice, and the last row gets 1000 − 666.66
            // = 333.34.
            foreach (DataRow row in dt.Select(string.Format("Payment < {0}", payment)))
            {
                paidSum += Convert.ToDecimal(row["Sum"]);
            }

            if (dt.Select(string.Format("Payment = {0}", payment)).Length > 0)
                dt.Select(string.Format("Payment = {0}", payment))[0]["Sum"] = debtSum - paidSum;
        }

        /// <summary>
        /// Дата окончания периода
        /// </summary>
        /// <param name="startPeriod">Дата начала периода</param>
        /// <param name="addMonthsCount">Количество месяцев в периоде</param>
        /// <param name="day">День окончания периода</param>
        protected static DateTime GetEndPeriod(DateTime startPeriod, int addMonthsCount, int day)
        {
            // Returns the day-th of the month addMonthsCount months after startPeriod, or one
            // month fewer when startPeriod's day is before day; a day past the month's length is
            // clamped to the last day. Example: 15 Jan, 3 months, day 31 gives 31 Mar; 15 Dec
            // 2023, 3 months, day 31 gives 29 Feb 2024.
            if (startPeriod.Day < day)
                addMonthsCount--;

            DateTime endPeriod = startPeriod.AddMonths(addMonthsCount);
            endPeriod = new DateTime(endPeriod.Year, endPeriod.Month, 1);
            int daysInMonth = DateTime.DaysInMonth(endPeriod.Year, endPeriod.Month);

            if (daysInMonth < day)
                return endPeriod.AddDays(daysInMonth - 1);

            return endPeriod.AddDays(day - 1);
        }

        /// <summary>
        /// Список версий планов погашения основного долга
        /// </summary>
        /// <param name="refCredit">ID кредита</param>
        public DataTable GetMainDebtPlans(object refCredit)
        {
            // Lists the distinct EstimtDate and CalcComment pairs, one for each stored repayment
            // version of the credit, matched on the fixed column RefCreditInc.
            using (IDatabase db = Scheme.SchemeDWH.DB)
            {
                IEntity entity = Scheme.RootPackage.FindEntityByName(t_S_PlanDebt_Key);
                DataTable dt = db.ExecQuery(
                    string.Format("select distinct EstimtDate, CalcComment from {0} where RefCreditInc = ?", entity.FullDBName),
                    QueryResultTypes.DataTable,
                    new IDbDataParameter[] { new DbParameterDescriptor("p0", refCredit) }) as DataTable;

                if (dt != null)
                    return dt;

                return null;
            }
        }

        /// <summary>
        /// Последняя версия плана погашения основного долга на дату
        /// </summary>
        /// <param name="refCredit">ID кредита</param>
        /// <param name="formDate">Дата составления плана</param>
        public VersionParams GetMainDebtPlanVersion(object refCredit, DateTime formDate)
        {
            // Finds the newest version with EstimtDate on or before formDate and returns it as
            // VersionParams. If several comments share that date, the first row returned is used,
            // and null means no version is that early.
            using (IDatabase db = Scheme.SchemeDWH.DB)
            {
                IEntity entity = Scheme.RootPackage.FindEntityByName(t_S_PlanDebt_Key);
                DataTable dt = db.ExecQuery(
                    string.Format("select EstimtDate, CalcComment from {0} where RefCreditInc = ? and EstimtDate in(select max(EstimtDate) from {0} where RefCreditInc = ? and EstimtDate <= ?)", entity.FullDBName),
                    QueryResultTypes.DataTable,
                    new IDbDataParameter[]
                        {
                            new DbParameterDescriptor("p0", refCredit),
                            new DbParameterDescriptor("p1", refCredit),
                            new DbParameterDescriptor("p2", formDate)
                        }) as DataTable;

                if (dt != null && dt.Rows.Count > 0)
                    return new VersionParams(Convert.ToDateTime(dt.Rows[0]["EstimtDate"]), dt.Rows[0]["CalcComment"].ToString());

                return null;
            }
        }

        /// <summary>
        /// Добавление курсовой разницы
        /// </summary>
        public void FillCurrencyDiff(decimal diffSum, string currencyDiff, int baseYear, DateTime startPeriod, DateTime endPeriod, Credit credit)
        {
            // Adds one row to the detail entity with a fixed key, linked to the credit through a
            // fixed association. The row holds the period, diffSum, the currencyDiff text in
            // ExchangeRate and the RefKIF classifier. Fill loads the credit's existing rows, but
            // only the new row is added to them.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            IEntity detail = scheme.RootPackage.FindEntityByName("5e7be224-5eb5-47bb-bcd0-3df5d0726439");
            string refCredit = detail.Associations["ca275b02-7565-47ee-b254-e41e1de5cad3"].RoleDataAttribute.Name;

            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                int dataSourceId8 = Utils.GetDataSourceID(db, "ФО", 29, 8, baseYear);
                int refKIF = scheme.FinSourcePlanningFace.GetCreditClassifierRef(detail.ObjectKey, "a531f087-b785-4ab6-8934-6f7f29ea4660", dataSourceId8, credit.RefOKV, credit.CreditsType, credit.RefTerrType, credit.ProgramCode);

                IDataUpdater du = detail.GetDataUpdater(string.Format("{0} = {1}", refCredit, credit.ID), null, null);
                try
                {
                    DataTable dt = new DataTable();
                    du.Fill(ref dt);

                    DataRow row = dt.NewRow();
                    row.BeginEdit();
                    row["ID"] = detail.GetGeneratorNextValue;
                    row["StartDate"] = startPeriod;
                    row["EndDate"] = endPeriod;
                    row["Sum"] = diffSum;
                    row["ExchangeRate"] = currencyDiff;
                    row["RefKIF"] = refKIF;
                    row[refCredit] = credit.ID;
                    row.EndEdit();
                    dt.Rows.Add(row);

                    du.Update(ref dt);
                }
                finally
                {
                    if (du != null)
                        du.Dispose();
                }
            }
        }

        /// <summary>
        /// Информация по кредитной линии
        /// </summary>
        /// <param name="credit">Кредит</param>
        public DataTable GetCreditLineInform(Credit credit)
        {
            // Builds an in-memory table with display captions and fills it through the virtual
            // FillCreditLineData, so a derived server can choose which sum column is read.
            DataTable dt = new DataTable();
            DataColumn column = dt.Columns.Add("ID", typeof(int));
            column.Caption = "№";
            column = dt.Columns.Add("Date", typeof(string));
            column.Caption = "Дата";
            column = dt.Columns.Add("DiffAttr", typeof(decimal));
            column.Caption = "Привлечено";
            column = dt.Columns.Add("DiffDebt", typeof(decimal));
            column.Caption = "Погашено";
            column = dt.Columns.Add("Debt", typeof(decimal));
            column.Caption = "Ссудная задолженность";
            column = dt.Columns.Add("Rest", typeof(decimal));
            column.Caption = "Неиспользованный лимит кредитной линии";

            FillCreditLineData(credit, ref dt);
            return dt;
        }

        /// <summary>
        /// Добавляет даты детали в упорядоченный список дат
        /// </summary>
        private Collection<string> FillDetailDateList(Collection<string> datesList, DataRow[] dtDetail)
        {
            // Inserts each row's FactDate, as a short date string, into the list in ascending date
            // order, skipping dates already present. The list passed in is changed and returned.
            // Example: a list of 1 Feb and 10 Mar with a fact on 5 Feb becomes 1 Feb, 5 Feb, 10
            // Mar.
            Collection<string> dates = datesList;

            foreach (DataRow row in dtDetail)
            {
                string date = Convert.ToDateTime(row["FactDate"]).ToShortDateString();
                if (date != string.Empty && dates.IndexOf(date) == -1)
                {
                    if (dates.Count == 0)
                    {
                        dates.Add(date);
                    }
                    else
                    {
                        int position = 0;
                        for (int i = 0; i < dates.Count; i++)
                        {
                            if (Convert.ToDateTime(dates[i]) > Convert.ToDateTime(date))
                                break;
                            position++;
                        }
                        dates.Insert(position, date);
                    }
                }
            }

            return dates;
        }

        /// <summary>
        /// Заполнение данных по кредитной линии
        /// </summary>
        protected virtual void InternalFillCreditLineData(Credit credit, ref DataTable dtCreditLine, string sumFieldName)
        {
            // Summarizes a credit line by date. The dates are the credit's StartDate, every actual
            // attraction and repayment date before today of its child credits (rows whose parentid
            // is the credit ID), or of the credit itself when it has none, and today. For each
            // date it records that date's attractions and repayments from sumFieldName, and a
            // running Rest that starts at the credit's Sum.
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                int refSExtension = credit.RefSExtension;
                IScheme scheme = WorkplaceSingleton.Workplace.ActiveScheme;
                IEntity creditEntity = scheme.RootPackage.FindEntityByName(f_S_Сredit_Key);
                DataTable childCredits = (DataTable)scheme.SchemeDWH.DB.ExecQuery(
                    string.Format("select id from {0} where parentid = {1}", creditEntity.FullDBName, credit.ID),
                    QueryResultTypes.DataTable);

                Collection<int> creditIds = new Collection<int>();
                foreach (DataRow row in childCredits.Rows)
                {
                    creditIds.Add(Convert.ToInt32(row[0]));
                }
                if (creditIds.Count == 0)
                    creditIds.Add(credit.ID);

                Collection<string> dates = new Collection<string>();
                dates.Add(credit.StartDate.ToShortDateString());
                foreach (int creditId in creditIds)
                {
                    DataTable attractFact = Utils.GetDetailTable(db, creditId, a_S_FactAttract_RefCredit_Key);
                    DataTable debtFact = Utils.GetDetailTable(db, creditId, a_S_FactDebt_RefCredit_Key);
                    DataRow[] attractRows = attractFact.Select(string.Format("FactDate < '{0}'", DateTime.Now.ToShortDateString()), "FactDate desc");
                    DataRow[] debtRows = debtFact.Select(string.Format("FactDate < '{0}'", DateTime.Now.ToShortDateString()), "FactDate desc");
                    dates = FillDetailDateList(dates, attractRows);
                    dates = FillDetailDateList(dates, debtRows);
                }

                // Today is appended last; every fact date selected above is strictly before today.
                if (!dates.Contains(DateTime.Now.ToShortDateString()))
                    dates.Add(DateTime.Now.ToShortDateString());

                decimal rest = credit.Sum;
                for (int i = 0; i < dates.Count; i++)
                {
                    decimal attractSum = 0;
                    decimal debtSum = 0;
                    // The detail tables are read again for every date and every credit in
                    // creditIds.
                    foreach (int creditId in creditIds)
                    {
                        DataTable attractFact = Utils.GetDetailTable(db, creditId, a_S_FactAttract_RefCredit_Key);
                        DataTable debtFact = Utils.GetDetailTable(db, creditId, a_S_FactDebt_RefCredit_Key);
                        DataRow[] attractRows = attractFact.Select(string.Format("FactDate = '{0}'", dates[i]));
                        DataRow[] debtRows = debtFact.Select(string.Format("FactDate = '{0}'", dates[i]));
                        foreach (DataRow row in attractRows)
                        {
                            attractSum += Convert.ToDecimal(row[sumFieldName]);
                        }
                        foreach (DataRow row in debtRows)
                        {
                            debtSum += Convert.ToDecimal(row[sumFieldName]);
                        }
                    }

                    // Rest first grows by the day's attractions and shrinks by its repayments,
                    // then RefSExtension adjusts it: 3, 5 and 6 take the attractions back out,
                    // leaving only repayments subtracted, and 4 undoes both. Example: Rest 1000,
                    // attraction 300 and repayment 100 give 1200 by default, 900 for 3, 5 or 6,
                    // and 1000 for 4.
                    rest = rest + attractSum - debtSum;
                    DataRow lineRow = dtCreditLine.Rows.Add();
                    lineRow["ID"] = i + 1;
                    lineRow["Date"] = dates[i];
                    lineRow["DiffAttr"] = attractSum;
                    lineRow["DiffDebt"] = debtSum;
                    // Debt holds only the day's net change, attractions minus repayments, not a
                    // running balance.
                    lineRow["Debt"] = attractSum - debtSum;

                    switch (refSExtension)
                    {
                        case 3:
                        case 5:
                        case 6:
                            rest -= attractSum;
                            break;
                        case 4:
                            rest = rest - attractSum + debtSum;
                            break;
                    }

                    lineRow["Rest"] = rest;
                }
            }
        }

        /// <summary>
        /// Заполнение данных по кредитной линии
        /// </summary>
        protected virtual void FillCreditLineData(Credit credit, ref DataTable dtCreditLine)
        {
            // The base version reads the Sum column; overriding classes can pass another column
            // name.
            InternalFillCreditLineData(credit, ref dtCreditLine, "Sum");
        }

        #endregion Графики погашения основного долга

        #region Количество дней в периоде

        /// <summary>
        /// Выводит количество дней в периоде
        /// </summary>
        /// <param name="startDate">Дата начала договора</param>
        /// <param name="endDate">Дата окончания договора</param>
        /// <returns>Количество дней</returns>
        protected static int PeriodDayCount(DateTime startDate, DateTime endDate)
        {
            // Counts days exclusively, so 1 Mar to 31 Mar gives 30, unlike the inclusive counts in
            // GetPercents and FillPlanService.
            return (endDate - startDate).Days;
        }

        /// <summary>
        /// Выводит количество дней в периоде
        /// </summary>
        /// <param name="startDate">Дата начала договора</param>
        /// <param name="endDate">Дата окончания договора</param>
        /// <returns>Количество дней</returns>
        protected static int PeriodDayCount(object startDate, object endDate)
        {
            return PeriodDayCount(Convert.ToDateTime(endDate), Convert.ToDateTime(startDate));
        }
        #endregion Количество дней в периоде

        #region Фактические суммы

        /// <summary>
        /// Сумма фактического привлечения
        /// </summary>
        /// <param name="refCredit">ID кредита</param>
        internal virtual decimal GetFactAttractSum(int refCredit)
        {
            // Totals the Sum column of every attraction fact of the credit, whatever the date or
            // currency.
            DataTable dt = GetAttractFact(refCredit);
            decimal sum = 0;
            foreach (DataRow row in dt.Rows)
            {
                sum += Convert.ToDecimal(row["Sum"]);
            }
            return sum;
        }

        /// <summary>
        /// Сумма фактического привлечения на дату
        /// </summary>
        /// <param name="refCredit">ID кредита</param>
        /// <param name="formDate">Дата</param>
        internal virtual decimal GetFactAttractSum(int refCredit, DateTime formDate)
        {
            // The same total, limited to facts dated on or before formDate;
            // FillAcquittanceMainPlanTable subtracts GetFactMainDebtSum for the same date from it.
            DataTable dt = GetAttractFact(refCredit);
            decimal sum = 0;
            foreach (DataRow row in dt.Rows)
            {
                if (Convert.ToDateTime(row["FactDate"]) <= formDate)
                    sum += Convert.ToDecimal(row["Sum"]);
            }
            return sum;
        }

        /// <summary>
        /// Сумма фактического погашения основного долга
        /// </summary>
        /// <param name="refCredit">ID кредита</param>
        internal virtual decimal GetFactMainDebtSum(int refCredit)
        {
            // Totals the Sum column of every actual main-debt repayment of the credit.
            DataTable dt = GetDebtFact(refCredit);
            decimal sum = 0;
            foreach (DataRow row in dt.Rows)
            {
                sum += Convert.ToDecimal(row["Sum"]);
            }
            return sum;
        }

        /// <summary>
        /// Сумма фактического погашения основного долга на дату
        /// </summary>
        /// <param name="refCredit">ID кредита</param>
        /// <param name="formDate">Дата</param>
        internal virtual decimal GetFactMainDebtSum(int refCredit, DateTime formDate)
        {
            // Counts repayments with FactDate on or before formDate inclusive, unlike the strict
            // cutoff in GetDebtPaymentSum.
            DataTable dt = GetDebtFact(refCredit);
            decimal sum = 0;
            foreach (DataRow row in dt.Rows)
            {
                if (Convert.ToDateTime(row["FactDate"]) <= formDate)
                    sum += Convert.ToDecimal(row["Sum"]);
            }
            return sum;
        }

        #endregion Фактические суммы
    }
}
