/*
 * Computes, for the current year and each of the next three, a set of income, charge and
 * financing-source totals and a volume figure derived from them, and returns one filled data row
 * per year. VolumeHoldingResults first runs a budget data transfer and then calls
 * CalculateBorrowingVolume once per year. That method gathers amounts through the private query
 * helpers and writes them into a new row of a table filled from the borrowing volume entity, along
 * with the derived differences and the formula result. For the current year, incomes and charges
 * come from budget data tables; later years sum Forecast columns of aggregate parameter tables.
 * The two budget data entity fields are assigned inside CalculateBorrowingVolume and read by the
 * current-year helpers, so those helpers rely on that method having set them first.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.VolumeHoldings
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using Garvefen.FM.Common;
    using Garvefen.FM.ServerLibrary;
    using Garvefen.FM.Client.Workplace.Gui;
    using Garvefen.FM.ServerLibrary.FinSourcePlanning;

    /// <summary>
    /// Класс для расчёта объёма государственного долга с 2015г
    /// </summary>
    public class BorrowingVolumeServer
    {
        /// <summary> Схема </summary>
        private readonly IScheme scheme;

        /// <summary>
        /// Утилиты для работы с ИФ и константами ИФ
        /// </summary>
        private readonly FinSourcesRererencesUtils finSourcesRererencesUtils;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="scheme"></param>
        public BorrowingVolumeServer(IScheme scheme)
        {
            this.scheme = scheme;
            // The reference utilities are built on the same scheme and are what GetConstCode uses
            // to turn constant names into financing-source codes.
            finSourcesRererencesUtils = new FinSourcesRererencesUtils(scheme);
        }

        /// <summary>
        /// Объект таблицы фактических данных об доходах местного бюджета городского округа
        /// </summary>
        private IEntity budIncomesDataEntity;

        /// <summary>
        /// Объект таблицы фактических данных об расходах местного бюджета городского округа
        /// </summary>
        private IEntity budChargeDataEntity;

        /// <summary>
        /// Использования по источникам финансирования дефицита бюджета
        /// </summary>
        /// <param name="sourceID">Источник ФДБ</param>
        /// <param name="borrowVariant">Вариант по заимствованиям</param>
        /// <param name="incomesVariant">Вариант доходов</param>
        /// <param name="outcomesVariant">Вариант расходов</param>
        /// <param name="euroRate">Курс Евро</param>
        /// <param name="dollarRate">Курс доллара</param>
        /// <param name="budgetDataType">План или факт?</param>
        /// <returns></returns>
        public DataRow[] VolumeHoldingResults(int sourceID,
            int borrowVariant,
            int incomesVariant,
            int outcomesVariant,
            decimal euroRate,
            decimal dollarRate,
            BorrowingVolumeBudgetType budgetDataType)
        {
            #region Подготовка объёмов государственного долга (2012г)
            // Перенос данных из Бюджет. 
            BudgetTransfert btr = new BudgetTransfert(scheme);
            // The protocol comes from the workplace's active scheme, not from the scheme passed to
            // the constructor, and is handed to the transfer below.
            IClassifiersProtocol classifiersProtocol = (IClassifiersProtocol)WorkplaceSingleton.Workplace.ActiveScheme.GetProtocol("Workplace.exe");
            // The transfer runs once per call, before any of the four years is calculated, using
            // the budget level derived from the scheme and the VolumeHoldings option.
            btr.TransfertData(incomesVariant, outcomesVariant, borrowVariant,
                sourceID, Utils.GetBudgetLevel(scheme), euroRate, dollarRate, BudgetTransfertOption.VolumeHoldings, classifiersProtocol);
            #endregion


            // Exactly four rows: index i holds year DateTime.Today.Year + i, so for a current year
            // Y the rows cover Y, Y+1, Y+2 and Y+3. Only index 0 is the current year, which the
            // income, charge and financing-source helpers handle differently from later years.
            DataRow[] dRows = new DataRow[4];
            for (int i = 0; i <= 3; i++)
            {
                // Each call opens its own database connection and fills its own DataTable, so the
                // four returned rows belong to four separate tables.
                dRows[i] = this.CalculateBorrowingVolume(sourceID,
                    borrowVariant,
                    incomesVariant,
                    outcomesVariant,
                    DateTime.Today.Year + i,
                    budgetDataType);
            }
            // Rows come back in ascending year order, with the current year first.
            return dRows;
        }

        /// <summary>
        /// Метод расчета объема государственного долга
        /// </summary>
        /// <param name="sourceID"></param>
        /// <param name="borrowVariant"></param>
        /// <param name="incomesVariant"></param>
        /// <param name="outcomesVariant"></param>
        /// <param name="year"></param>
        /// <param name="budgetDataType"></param>
        /// <returns></returns>
        public DataRow CalculateBorrowingVolume(int sourceID,
            int borrowVariant,
            int incomesVariant,
            int outcomesVariant,
            int year,
            BorrowingVolumeBudgetType budgetDataType)
        {
            // This connection is passed to the income and charge helpers and is disposed when the
            // row is returned. GetResultIF and GetResultIFDirection open their own connection from
            // the workplace's active scheme instead.
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                // Collects a message for each constant that cannot be found. A missing constant
                // yields an empty code, and the amount for that code then comes out as zero, so
                // the calculation continues instead of stopping.
                List<string> errors = new List<string>();

                // Entities are looked up by fixed identifiers. The borrowing volume entity
                // supplies the table that receives the new row.
                IEntity entityBorrowVolume = scheme.RootPackage.FindEntityByName("47d09e3f-c5b1-4a73-80cc-3a222ab8fe30");
                // These two are stored in fields because GetBudgetIncomesData and
                // GetBudgetChargeData read them for the current year; when a field is null, those
                // helpers return zero.
                this.budIncomesDataEntity = scheme.RootPackage.FindEntityByName("4cfdd7af-3c90-4f27-8330-57e4e671ea26");
                this.budChargeDataEntity = scheme.RootPackage.FindEntityByName("9ab30b73-a50a-434c-b002-06918a82376b");

                // вид региона
                int terrType = GetRegionType();

                // агрегированный параметр incomes
                decimal income = GetIncomes(sourceID, incomesVariant, terrType, year, budgetDataType, db);

                // субвенции 
                decimal subvention = GetIncomes(sourceID, incomesVariant, terrType, year, "Codestr like '___20203%'", budgetDataType, db);

                // безвозмездные поступления безвозмездные и безвозвратные
                decimal uncompensatReceipts = GetIncomes(sourceID, incomesVariant, terrType, year, "Codestr like '___2%'", budgetDataType, db);

                // агрегированный параметр outcomes
                decimal charge = GetOutcomes(outcomesVariant, sourceID, year, terrType, budgetDataType, db);

                // дефецит
                decimal deficit = income - charge;

                // Each lookup below turns a constant name into a financing-source code held in
                // kif_code and sums the result rows for that code. Pairs or triples of names go
                // through GetConstsIfSum, which counts a code shared by several names only once.
                string kif_code;

                //безопасный запас
                kif_code = GetConstCode("KIFStockSale", ref errors, 3, 6);
                // The safety stock uses the 6-character part of the constant's code that starts at
                // index 3. GetResultIFDirection matches that part after any three leading
                // characters and multiplies each amount by the matched row's RefKIF.
                decimal safetyStock = GetResultIFDirection(borrowVariant, sourceID, year, terrType, kif_code);

                // изменение остатков
                kif_code = GetConstCode("KIFSurplusBalances", ref errors, 3, 4);
                // RemainsChange is set to zero, so it adds nothing to the volume formula or to its
                // own column.
                decimal remainsChange = new decimal(0);

                // выпуск ценных бумаг
                decimal capital = GetConstsIfSum(borrowVariant, sourceID, year, terrType, ref errors, "KIFCapital", "KIFCapitalForgn");

                // погашение цен. бумаг
                decimal issueCapital = GetConstsIfSum(borrowVariant, sourceID, year, terrType, ref errors, "KIFRetireCapital", "KIFRetireCapitalForgn");

                // Общая сумма погашения цен. бумаг
                decimal dischargeCapital = capital - issueCapital;

                // кредиты от кредитных и орг. 
                decimal credit = GetConstsIfSum(borrowVariant, sourceID, year, terrType, ref errors, "KIFCILendAgnc", "KIFCILendAgncForgn");

                // кредиты от кредитных и орг. погаш

                decimal receiptCredit = GetConstsIfSum(borrowVariant, sourceID, year, terrType, ref errors, "KIFCILendAgncRepay", "KIFCILendAgncForgnRepay");

                // общая сумма кредитов
                decimal repayCredit = credit - receiptCredit;

                // бюджетные кредиты
                kif_code = GetConstCode("KIFCIBudg", ref errors);
                // Single-code lookups use GetResultIF, which returns zero without querying when
                // the constant was not found and kif_code is empty.
                decimal budgetCredit = GetResultIF(borrowVariant, sourceID, year, terrType, kif_code);

                kif_code = GetConstCode("KIFCIBudgRepay", ref errors);
                // The net budget credit is budgetCredit minus receiptBudgCredit; for example, 40
                // and 15 give 25, which is stored in the BudgetCredit column.
                decimal receiptBudgCredit = GetResultIF(borrowVariant, sourceID, year, terrType, kif_code);

                // общая сумма бюджетных кредитов
                decimal repayBudgCredit = budgetCredit - receiptBudgCredit;

                // превышение выдачи над возвратом 

                decimal creditExtensionBudget = GetConstsIfSum(borrowVariant, sourceID, year, terrType, ref errors, "KIFCOBudgExt", "KIFCOBudgExtMR", "KIFCOBudgExtPos");

                // Выдача кредитов физическим лицам
                kif_code = GetConstCode("KIFCOBudgExtPerson", ref errors);
                // Lending to persons and its returns each use a single code, while the budget
                // extension and return amounts each sum three constants.
                decimal creditExtensionPerson = GetResultIF(borrowVariant, sourceID, year, terrType, kif_code);

                // возврат кредитов
                decimal creditReturnBudget = GetConstsIfSum(borrowVariant, sourceID, year, terrType, ref errors, "KIFCOBudgReturn", "KIFCOBudgReturnMR", "KIFCOBudgReturnPos");

                // возвраты кредитов физлиц
                kif_code = GetConstCode("KIFCOReturnPerson", ref errors);
                decimal creditReturnPerson = GetResultIF(borrowVariant, sourceID, year, terrType, kif_code);

                // гарантии
                kif_code = GetConstCode("KIFGrnt", ref errors);
                // The guarantee amount enters the volume formula with a minus sign inside the
                // negation, so it raises the result.
                decimal nameGuarantee = GetResultIF(borrowVariant, sourceID, year, terrType, kif_code);

                // кредиты
                decimal borrowing = creditReturnBudget + creditReturnPerson - creditExtensionBudget - creditExtensionPerson;

                //Результат формулы
                decimal getVolumeHoldings = -(income - charge + safetyStock + remainsChange + repayCredit + repayBudgCredit +
                    borrowing - nameGuarantee);

                // dt gets its columns from the fill, and NewRow builds the new row from those
                // columns, so every name assigned below must exist in the entity's table.
                using (IDataUpdater du = entityBorrowVolume.GetDataUpdater())
                {
                    DataTable dt = new DataTable();
                    du.Fill(ref dt);
                    DataRow row = dt.NewRow();
                    row.BeginEdit();

                    row["SourceID"] = sourceID;
                    // TaskID is always -1 for rows built here.
                    row["TaskID"] = -1;
                    // The ID is either DBNull or the entity generator's next value, depending on
                    // the provider; see GetNewId.
                    row["ID"] = GetNewId(entityBorrowVolume);
                    // The year is encoded as the text YYYY0001. The helpers match the same year
                    // with a 'YYYY____' pattern, and VolumeHoldingsReport later reads the first
                    // four characters back as the year.
                    row["RefYearDayUNV"] = string.Format("{0}0001", year);
                    row["RefBrwVariant"] = borrowVariant;
                    row["RefIncVariant"] = incomesVariant;
                    row["RefRVariant"] = outcomesVariant;
                    // Subvention and UncompensatReceipts are stored for the report, but they do
                    // not enter the deficit or the volume formula.
                    row["Income"] = income;
                    row["Subvention"] = subvention;
                    row["UncompensatReceipts"] = uncompensatReceipts;
                    row["Charge"] = charge;
                    row["Deficit"] = deficit;
                    row["SafetyStock"] = safetyStock;
                    row["RemainsChange"] = remainsChange;
                    // Capital, Credit and BudgetCredit receive the net differences. The two
                    // columns after each receive the first and the second gross sum from which
                    // that difference was taken, in that order.
                    row["Capital"] = dischargeCapital;
                    row["IssueCapital"] = capital;
                    row["DischargeCapital"] = issueCapital;
                    row["Credit"] = repayCredit;
                    row["ReceiptCredit"] = credit;
                    row["RepayCredit"] = receiptCredit;
                    row["BudgetCredit"] = repayBudgCredit;
                    row["ReceiptBudgCredit"] = budgetCredit;
                    row["RepayBudgCredit"] = receiptBudgCredit;
                    // Borrowing is returns minus extensions: returns of 30 and 5 against
                    // extensions of 20 and 10 give 5, which enters the volume formula with a plus
                    // sign.
                    row["Borrowing"] = borrowing;
                    row["CreditExtensionBudget"] = creditExtensionBudget;
                    row["CreditExtensionPerson"] = creditExtensionPerson;
                    row["CreditReturnBudget"] = creditReturnBudget;
                    row["CreditReturnPerson"] = creditReturnPerson;
                    // VolumeHoldings is the negated formula sum. With income 100, charge 120 and
                    // every other term zero, it is -(100 - 120) = 20; a guarantee of 5 would raise
                    // it to 25.
                    row["VolumeHoldings"] = getVolumeHoldings;

                    
                    row["NameGuarantee"] = nameGuarantee;
                    // The three plan columns are always zero here, and NonBorrow repeats the
                    // volume figure.
                    row["IssueCapitalPlan"] = default(decimal);
                    row["ReceiptCreditPlan"] = default(decimal);
                    row["ReceiptBudgCreditPlan"] = default(decimal);
                    row["NonBorrow"] = getVolumeHoldings;


                    row.EndEdit();
                    // A row from NewRow stays Detached until it is added, so this attaches it to
                    // dt. The returned row therefore belongs to the filled table, with RowState
                    // Added.
                    if (row.RowState == DataRowState.Detached)
                    {
                        dt.Rows.Add(row);
                    }

                    // Returning inside the using blocks still disposes the data updater and the
                    // database before the caller receives the row.
                    return row;
                }
            }
        }

        /// <summary>
        /// Получение кодов констант из базы
        /// </summary>
        /// <param name="errors">Список ошибок для выдачи при построении отчётной формы</param>
        /// <param name="constNames">Список имен констант</param>
        /// <returns></returns>
        private List<string> GetConstUniqueCodes(ref List<string> errors, params string[] constNames)
        {
            // Keeps codes in first-seen order and drops repeats, so constants that resolve to the
            // same code are summed once. Several missing constants also collapse into a single
            // empty code, though each one still adds its own error message.
            List<string> results = new List<string>();
            string code;
            foreach (string constName in constNames)
            {
                code = GetConstCode(constName, ref errors);
                if (!results.Contains(code))
                {
                    results.Add(code);
                }
            }
            return results;
        }

        /// <summary>
        /// Получение суммы значения атрибута из присланной ИФ по признаку, что ИФ используется в источниках с заранее определёнными номерами
        /// </summary>
        /// <param name="borrowVariant">Вариант показателей заимствований</param>
        /// <param name="sourceId">Источник ФДБ</param>
        /// <param name="year">Год</param>
        /// <param name="budgetLevel">Вид региона</param>
        /// <param name="errors">Список ошибок для построения отчётной формы</param>
        /// <param name="constNames">Список имен констант, чьи значения надо просуммировать</param>
        /// <returns></returns>
        private decimal GetConstsIfSum(int borrowVariant, int sourceId, int year, int budgetLevel, ref List<string> errors, params string[] constNames)
        {
            // Sums GetResultIF over each distinct code, and empty codes add zero. For example, if
            // both names resolve to one code whose total is 50, the result is 50, not 100.
            List<string> constIfCodes = GetConstUniqueCodes(ref errors, constNames);
            decimal result = new decimal(0);
            foreach (string code in constIfCodes)
            {
                result += GetResultIF(borrowVariant, sourceId, year, budgetLevel, code);
            }
            return result;
        }

        /// <summary>
        /// Получить тип региона
        /// </summary>
        /// <returns></returns>
        private int GetRegionType()
        {
            // Returns -1 when the global constant TerrPartType is absent, and that value then goes
            // unchanged into every budget level filter of the queries. Otherwise the constant's
            // value is converted to int before Utils.GetBudgetLevel maps it.
            int terrType = -1;
            if (scheme.GlobalConstsManager.Consts.ContainsKey("TerrPartType"))
            {
                terrType = Utils.GetBudgetLevel(Convert.ToInt32(scheme.GlobalConstsManager.Consts["TerrPartType"].Value));
            }
            return terrType;
        }

        /// <summary>
        /// Получить код КД по его имени
        /// </summary>
        /// <param name="constName">Имя константы</param>
        /// <returns>Код по справочнику ИФ</returns>
        private string GetConstCode(string constName, ref List<string> errors)
        {
            // The first element of the constant data is used as the code. A null result records an
            // error and yields an empty string, which the amount helpers treat as zero.
            object[] constObjects = finSourcesRererencesUtils.GetConstDataByName(constName);
            if (constObjects == null)
            {
                errors.Add(string.Format("Константа с идентификатором '{0}' не найдена в справочнике констант для ИФ", constName));
                return string.Empty;
            }
            else
            {
                return finSourcesRererencesUtils.GetConstDataByName(constName)[0].ToString();
            }
        }

        /// <summary>
        /// Получить часть кода КД по его имени
        /// </summary>
        /// <param name="constName">Имя константы</param>
        /// <param name="codePartIndex">Начальный индекс кода КД</param>
        /// <param name="codePartLength">Длина добываемого кода</param>
        /// <returns>Код по справочнику ИФ</returns>
        private string GetConstCode(string constName, ref List<string> errors, int codePartIndex, int codePartLength)
        {
            // An empty code gives null here, which GetResultIFDirection also turns into zero.
            // Otherwise Substring needs at least codePartIndex + codePartLength characters and
            // throws ArgumentOutOfRangeException on a shorter code; with 3 and 6, the code needs 9
            // or more characters.
            string code = GetConstCode(constName, ref errors);
            if (!string.IsNullOrEmpty(code))
            {
                return code.Substring(codePartIndex, codePartLength);    
            }
            return null;
        }

        /// <summary>
        /// Метод получения значения агрегированного параметра по фильтру кодов КД
        /// </summary>
        /// <param name="sourceID">Источник ФДБ</param>
        /// <param name="variant">Вариант расчётов</param>
        /// <param name="budgetLevel">Бюджетный уровень</param>
        /// <param name="year">Год расчётов</param>
        /// <param name="kdCodesFilter">Фильтр кодов КД</param>
        /// <param name="budgetDataType">План или факт?</param>
        /// <param name="db">БД</param>
        /// <returns>Сумма расчётного агрегированного параметра</returns>
        private decimal GetIncomes(int sourceID, int variant, int budgetLevel, int year, string kdCodesFilter, BorrowingVolumeBudgetType budgetDataType, IDatabase db)
        {
            // For the current year, the value comes from the budget income data instead, with the
            // same KD filter applied there.
            bool isCurrentYear = year == DateTime.Today.Year;
            if (isCurrentYear)
            {
                return this.GetBudgetIncomesData(year, kdCodesFilter, budgetDataType, db);
            }

            IEntity agregateParameterEntity = scheme.RootPackage.FindEntityByName("3f71b13b-3e87-45ad-8f72-1d023da07d10");
            IEntity factorsEntity = scheme.RootPackage.FindEntityByName("a6e33772-325a-4932-a0aa-7ce82f0b3921");

            decimal sumIncome = new decimal(0);

            // Получение списка ID кодов КД
            string codesCommand = string.Format("Select ID from {0} where ({1})", factorsEntity.FullDBName, kdCodesFilter);
            // The filter is inserted as raw SQL. codesCommand selects factor IDs matching it: for
            // example, Codestr like '___20203%' keeps codes whose characters from the fourth
            // onward begin with 20203. The outer sum then keeps only rows whose RefKD is among
            // those IDs. Only years other than the current one reach this point, so the Forecast
            // column is summed over RefYearDayUNV values that start with the year.
            string incomesCommand = string.Format("Select Sum({0}) from {1} where SourceID = {2} and RefVariant = {3} and RefYearDayUNV like '{4}____' and RefKD IN ({5}) and RefBudLevel = {6}",
                year == DateTime.Today.Year ? "Estimate" : "Forecast",
                agregateParameterEntity.FullDBName,
                sourceID,
                variant,
                year,
                codesCommand,
                budgetLevel);

            // A SQL sum over no rows returns DBNull, which leaves the total at zero instead of
            // failing the conversion.
            object sumResult = db.ExecQuery(incomesCommand, QueryResultTypes.Scalar);
            if (!(sumResult is System.DBNull))
            {
                sumIncome = Convert.ToDecimal(sumResult);
            }

            return sumIncome;
        }

        /// <summary>
        /// Метод получения значения агрегированного параметра
        /// </summary>
        /// <param name="sourceID">Источник ФДБ</param>
        /// <param name="variant">Вариант расчётов</param>
        /// <param name="budgetLevel">Бюджетный уровень</param>
        /// <param name="year">Год расчётов</param>
        /// <param name="budgetDataType">План или факт?</param>
        /// <param name="db">БД</param>
        /// <returns>Сумма расчётного агрегированного параметра</returns>
        private decimal GetIncomes(int sourceID, int variant, int budgetLevel, int year, BorrowingVolumeBudgetType budgetDataType, IDatabase db)
        {
            // Works like the filtered overload but without a RefKD restriction. For the current
            // year, the empty filter makes GetBudgetIncomesData sum every code.
            bool isCurrentYear = year == DateTime.Today.Year;
            if (isCurrentYear)
            {
                return this.GetBudgetIncomesData(year, string.Empty, budgetDataType, db);
            }

            IEntity agregateParameterEntity = scheme.RootPackage.FindEntityByName("3f71b13b-3e87-45ad-8f72-1d023da07d10");

            decimal sumIncome = new decimal(0);

            string incomesCommand = string.Format("Select Sum({0}) from {1} where SourceID = {2} and RefVariant = {3} and RefBudLevel = {4} and RefYearDayUNV like '{5}____'",
                year == DateTime.Today.Year ? "Estimate" : "Forecast",
                agregateParameterEntity.FullDBName, 
                sourceID,
                variant,
                budgetLevel,
                year);

            object sumResult = db.ExecQuery(incomesCommand, QueryResultTypes.Scalar);
            if (!(sumResult is System.DBNull))
            {
                sumIncome = Convert.ToDecimal(sumResult);
            }

            return sumIncome;
        }

        /// <summary>
        /// Метод получения значения агрегированного параметра
        /// </summary>
        /// <param name="variant">Вариант расчета</param>
        /// <param name="budgetLevel">Бюджетный уровень</param>
        /// <param name="sourceID">Источник ФДБ</param>
        /// <param name="year">Отчетный год</param>
        /// <param name="budgetDataType">План или Факт?</param>
        /// <param name="db">БД</param>
        /// <returns>Сумма агрегированного параметра</returns>
        private decimal GetOutcomes(int variant, int sourceID, int year, int budgetLevel, BorrowingVolumeBudgetType budgetDataType, IDatabase db)
        {
            // Current-year charges come from the budget charge data. Other years sum Summa in the
            // outcome aggregate table, filtered on RefBdgtLvls rather than RefBudLevel.
            bool isCurrentYear = year == DateTime.Today.Year;
            if (isCurrentYear)
            {
                return this.GetBudgetChargeData(year, budgetDataType, db);
            }

            IEntity agregateParameterEntity = scheme.RootPackage.FindEntityByName("8f855460-2f2f-4490-9f13-da62b425ae44");

            decimal sumOutcome = new decimal(0);

            string outcomesCommand = string.Format("select Sum(Summa) from {0} where SourceID = {1} and RefVariant = {2} and RefBdgtLvls = {3} and RefYearDayUNV like '{4}____'",
                                                        agregateParameterEntity.FullDBName,
                                                        sourceID,
                                                        variant,
                                                        budgetLevel,
                                                        year);

            object sumResult = db.ExecQuery(outcomesCommand, QueryResultTypes.Scalar);
            if (!(sumResult is System.DBNull))
            {
                sumOutcome = Convert.ToDecimal(sumResult);
            }

            return sumOutcome;
        }

        /// <summary>
        /// Метод получения значения ИФ
        /// </summary>
        /// <param name="variant">Вариант расчета</param>
        /// <param name="sourceID">Источник ФДБ</param>
        /// <param name="year">Отчетный год</param>
        /// <param name="budgetLevel">Бюджетный уровень</param>
        /// <param name="kifCode">Код ИФ</param>
        /// <returns>Сумма значений по коду ИФ</returns>
        private decimal GetResultIF(int variant, int sourceID, int year, int budgetLevel, string kifCode)
        {
            // A missing constant arrives as an empty code and contributes zero without any query.
            if (string.IsNullOrEmpty(kifCode))
            {
                return new decimal(0);
            }
            decimal sumKif = new decimal(0);
            IEntity entintyKifs = scheme.RootPackage.FindEntityByName("a531f087-b785-4ab6-8934-6f7f29ea4660");
            IEntity entintyResultKifs = scheme.RootPackage.FindEntityByName("27a49ecd-e9e7-49bc-bec7-c3fd83a10522");
            // Opens a connection from the workplace's active scheme rather than using the database
            // passed around by CalculateBorrowingVolume.
            using (IDatabase dbDWH = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // This select of matching IDs is reused as a subquery inside sumKifCommand. Both
                // statements pass the code through the p0 parameter rather than placing it in the
                // SQL text.
                string kifCommand = string.Format("select id from {0} where CodeStr = ? and SourceID = {1}",
                                                            entintyKifs.FullDBName, sourceID);
                dbDWH.ExecQuery(kifCommand, QueryResultTypes.Scalar, new DbParameterDescriptor("p0", kifCode));
                // For the current year, Estimate and Fact are added with COALESCE, so a null in
                // either counts as zero instead of dropping that row's amount from the sum. Other
                // years sum Forecast.
                string sumKifCommand = string.Format(@"select Sum({0}) from {1} where SourceID = {2} and RefSVariant = {3} and RefBudgetLevels = {4} and RefYearDayUNV like '{5}____' and RefKIF in ({6})",
                    year == DateTime.Today.Year ? "COALESCE(Estimate, 0) + COALESCE(Fact, 0)" : "Forecast", entintyResultKifs.FullDBName, sourceID, variant, budgetLevel, year, kifCommand);
                object sumResult = dbDWH.ExecQuery(sumKifCommand, QueryResultTypes.Scalar, new DbParameterDescriptor("p0", kifCode));
                if (!(sumResult is System.DBNull))
                {
                    sumKif = Convert.ToDecimal(sumResult);
                }
                return sumKif;
            }
        }

        /// <summary>
        /// Метод получения значения по направлениям ИФ
        /// </summary>
        /// <param name="variant">Вариант расчета</param>
        /// <param name="sourceID">Источник ФДБ</param>
        /// <param name="year">Отчетный год</param>
        /// <param name="budgetLevel">Бюджетный уровень</param>
        /// <param name="kifCode">Код ИФ</param>
        /// <returns></returns>
        private decimal GetResultIFDirection(int variant, int sourceID, int year, int budgetLevel, string kifCode)
        {
            if (string.IsNullOrEmpty(kifCode))
            {
                return new decimal(0);
            }
            decimal sumKif = new decimal(0);
            IEntity entintyKifs = scheme.RootPackage.FindEntityByName("a531f087-b785-4ab6-8934-6f7f29ea4660");
            IEntity entintyResultKifs = scheme.RootPackage.FindEntityByName("27a49ecd-e9e7-49bc-bec7-c3fd83a10522");
            using (IDatabase dbDWH = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
            {
                // Joins result rows to financing-source rows by ID and sums each amount multiplied
                // by the source row's RefKIF. Unlike GetResultIF, the current year uses Estimate
                // alone.
                string sumKifCommand = string.Format(@"select Sum(ifResult.{0}*kifPlan.RefKIF) from {1} ifResult, {2} kifPlan 
                    where kifPlan.ID in (select ID from {2} where CodeStr like ?) 
                    and ifResult.RefSVariant = {3} and ifResult.SourceID = {4} and ifResult.RefYearDayUNV like '{5}____' 
                    and ifResult.RefKIF = kifPlan.ID 
                    and ifResult.REFBUDGETLEVELS = {6}",
                    year == DateTime.Today.Year ? "Estimate" : "Forecast", entintyResultKifs.FullDBName, entintyKifs.FullDBName, variant, sourceID, year, budgetLevel);
                // The pattern ___code% skips any first three characters, which lines up with the
                // Substring starting at index 3 in GetConstCode, so the code part is compared at
                // the position it was cut from.
                object sumResult = dbDWH.ExecQuery(sumKifCommand, 
                                                    QueryResultTypes.Scalar,
                                                    new DbParameterDescriptor("p0", string.Format("___{0}%", kifCode)));
                if (!(sumResult is System.DBNull))
                {
                    sumKif = Convert.ToDecimal(sumResult);
                }
                return sumKif;
            }
        }

        /// <summary>
        /// Метод получения идентификатора
        /// </summary>
        /// <param name="entity">Объект</param>
        /// <returns>Идентификатор</returns>
        private object GetNewId(IEntity entity)
        {
            // Checks the provider factory name without regard to case. For System.Data.SqlClient
            // the ID is left as DBNull; for any other provider the entity's generator supplies the
            // next value.
            if (string.Compare(this.scheme.SchemeDWH.FactoryName, "System.Data.SqlClient", true) == 0)
            {
                return DBNull.Value;
            }
            else
            {
                return entity.GetGeneratorNextValue;                
            }
        }

        /// <summary>
        /// Sums the current year's charges from the budget charge table, reading its Summe column.
        /// The table comes from the field set in CalculateBorrowingVolume, and a null field gives
        /// zero. Only Fact, Charge and Estimate select data; any other type returns zero.
        /// </summary>
        private decimal GetBudgetChargeData(int year, BorrowingVolumeBudgetType budgetDataType, IDatabase db)
        {
            if (this.budChargeDataEntity == null)
            {
                return new decimal(0);
            }

            // p0 matches any RefDateUNV of the year, meaning the year followed by four characters,
            // while p1 picks one exact period code per query.
            string dateCondition = string.Format("{0}____", year);
            string sourceCommand = string.Format("select Sum(Summe) from {0} where RefDateUNV like ? and RefYearDayUNV = ?",
                                            this.budChargeDataEntity.FullDBName);

            decimal result = new decimal(0);

            if (budgetDataType == BorrowingVolumeBudgetType.Fact)
            {
                // кварталы: 9991, 9992, 9993, 9994
                for (int i = 1; i <= 4; i++)
                {
                    // For year Y, the codes are Y*10000 + 9991 through Y*10000 + 9994, so i = 2
                    // gives Y followed by 9992. The four results are summed, and a quarter with no
                    // data adds nothing.
                    int period = (year * 10000) + 9990 + i;
                    object quarterIncomes = db.ExecQuery(sourceCommand, 
                                                            QueryResultTypes.Scalar,
                                                            new DbParameterDescriptor("p0", dateCondition), 
                                                            new DbParameterDescriptor("p1", period));
                    if (quarterIncomes != null && (quarterIncomes != DBNull.Value))
                    {
                        result += Convert.ToDecimal(quarterIncomes);
                    }
                }
            }

            if (budgetDataType == BorrowingVolumeBudgetType.Charge)
            {
                // выбираем данные по месяцам и суммируем 
                for (int i = 1; i <= 12; i++)
                {
                    // The code is Y*10000 + i*100, so i = 1 gives YYYY0100 and i = 12 gives
                    // YYYY1200. Twelve queries are summed.
                    int month = (year * 10000) + i * 100;
                    object monthIncomes = db.ExecQuery(sourceCommand, 
                                                        QueryResultTypes.Scalar,
                                                        new DbParameterDescriptor("p0", dateCondition), 
                                                        new DbParameterDescriptor("p1", month));
                    if (monthIncomes != null && (monthIncomes != DBNull.Value))
                    {
                        result += Convert.ToDecimal(monthIncomes);
                    }
                }
            }

            if (budgetDataType == BorrowingVolumeBudgetType.Estimate)
            {
                // Год * 10000 + 1 (20080001 в таблице)
                int estimatePeriod = (year * 10000) + 1;
                // Estimate reads the single period YYYY0001 and returns it directly. If that
                // period has no data, the method falls through and returns zero.
                object estimateIncomes = db.ExecQuery(sourceCommand, 
                                                        QueryResultTypes.Scalar,
                                                        new DbParameterDescriptor("p0", dateCondition), 
                                                        new DbParameterDescriptor("p1", estimatePeriod));
                if (estimateIncomes != null && (estimateIncomes != DBNull.Value))
                {
                    return Convert.ToDecimal(estimateIncomes);
                }
            }

            return result;

        }

        /// <summary>
        /// Получение данных из таблицы ИБ о доходах по местному бюджету за действующий год
        /// </summary>
        /// <param name="year">Год</param>
        /// <param name="kdCodesFilter">Фильтр кодов КД</param>
        /// <param name="budgetDataType">Тип данных: Прогноз, План или Факт</param>
        /// <param name="db">Объект текущей БД</param>
        /// <returns>Сумма доходов по данным из ИБ за данный период</returns>
        private decimal GetBudgetIncomesData(int year, string kdCodesFilter, BorrowingVolumeBudgetType budgetDataType, IDatabase db)
        {
            // The incomes table comes from the field set in CalculateBorrowingVolume, and a null
            // field gives zero.
            if (this.budIncomesDataEntity == null)
            {
                return new decimal(0);
            }

            string dateCondition = string.Format("{0}____", year);
            string sourceCommand = string.Format("select Sum(Summa) from {0} where RefDateUNV like ? and RefYearDayUNV = ?",
                                                        this.budIncomesDataEntity.FullDBName);

            // The KD filter is appended as raw SQL against d_KD_ASBudget, so the same Codestr
            // pattern used for later years also limits current-year incomes. An empty filter sums
            // every code.
            if (!string.IsNullOrEmpty(kdCodesFilter))
            {
                sourceCommand += string.Format(" and RefKDASBudget in (select id from d_KD_ASBudget where {0})", kdCodesFilter);
            }

            decimal result = new decimal(0);

            #region Чтение данных
            // The branches mirror GetBudgetChargeData but sum the Summa column. Estimate returns
            // its single value at once, while Charge and Fact add up twelve monthly or four
            // quarterly sums.
            if (budgetDataType == BorrowingVolumeBudgetType.Estimate)
            {
                int period = (year * 10000) + 1; // Год * 10000 + 1 (20080001 в таблице)
                object estimateIncomes = db.ExecQuery(sourceCommand, 
                                                        QueryResultTypes.Scalar,
                                                        new DbParameterDescriptor("p0", dateCondition), 
                                                        new DbParameterDescriptor("p1", period));
                if (estimateIncomes != null && (estimateIncomes != DBNull.Value))
                {
                    return Convert.ToDecimal(estimateIncomes);
                }
            }

            if (budgetDataType == BorrowingVolumeBudgetType.Charge)
            {
                // выбираем данные по месяцам и суммируем 
                for (int i = 1; i <= 12; i++)
                {
                    int month = (year * 10000) + i * 100;
                    object monthIncomes = db.ExecQuery(sourceCommand, 
                                                        QueryResultTypes.Scalar,
                                                        new DbParameterDescriptor("p0", dateCondition), 
                                                        new DbParameterDescriptor("p1", month));
                    if (monthIncomes != null && (monthIncomes != DBNull.Value))
                    {
                        result += Convert.ToDecimal(monthIncomes);
                    }
                }
            }

            if (budgetDataType == BorrowingVolumeBudgetType.Fact)
            {
                // кварталы: 9991, 9992, 9993, 9994
                for (int i = 1; i <= 4; i++)
                {
                    int period = (year * 10000) + 9990 + i;
                    object quarterIncomes = db.ExecQuery(sourceCommand, 
                                                            QueryResultTypes.Scalar,
                                                            new DbParameterDescriptor("p0", dateCondition), 
                                                            new DbParameterDescriptor("p1", period));
                    if (quarterIncomes != null && (quarterIncomes != DBNull.Value))
                    {
                        result += Convert.ToDecimal(quarterIncomes);
                    }
                }
            }
            #endregion

            return result;
        }
    }
}
