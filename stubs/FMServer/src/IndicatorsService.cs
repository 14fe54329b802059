// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The indicators of the budget project (BKKU) for three years from the base year, computed
    /// from the variants' data: incomes (f_D_FOPlanInc.Forecast of the income variant), outcomes
    /// (f_R_FO26R.Summa of the outcome variant), the debt at the end of each year and its service
    /// (the received credits of the sources variant with their repayment and service plans).
    /// Deficit and service are assessed logically (within a limit or not), the debt by intervals.
    /// </summary>
    internal class IndicatorsService : IIndicatorsService
    {
        private const string IncomeVariantKey = "1525f07f-8a60-47af-9b80-7200e74956bc";
        private const string OutcomeVariantKey = "e8cb8e78-f486-46c1-800f-284eb791d95a";
        private const string SourcesVariantKey = "94a75cd5-351c-41dc-8962-a9ffc80c4419";

        private readonly Scheme scheme;

        public IndicatorsService(Scheme scheme)
        {
            this.scheme = scheme;
        }

        public int YearsCount
        {
            get { return 3; }
        }

        public DataSet CalculateAndAssessIndicators(string ifVariant, string incomeVariant, string baseYear, string outcomeVariant, int currentVariantID)
        {
            int year0 = Convert.ToInt32(baseYear);
            int n = YearsCount;
            double[] incomes = new double[n], outcomes = new double[n], debt = new double[n], service = new double[n];
            List<string> errors = new List<string>();
            using (Database db = scheme.Warehouse.Open())
            {
                int incomeID = FindVariant(db, IncomeVariantKey, incomeVariant, "доходов", errors);
                int outcomeID = FindVariant(db, OutcomeVariantKey, outcomeVariant, "расходов", errors);
                int sourcesID = string.IsNullOrEmpty(ifVariant) ? currentVariantID : FindVariant(db, SourcesVariantKey, ifVariant, "источников финансирования", errors);
                DataTable credits = Select(db, "select ID, StartDate, Sum from f_S_Creditincome where RefVariant = ?", sourcesID);
                DataTable debtPlan = Select(db, "select p.EndDate, p.Sum from t_S_PlanDebtCI p, f_S_Creditincome c where c.ID = p.RefCreditInc and c.RefVariant = ?", sourcesID);
                DataTable servicePlan = Select(db, "select p.EndDate, p.Sum from t_S_PlanServiceCI p, f_S_Creditincome c where c.ID = p.RefCreditInc and c.RefVariant = ?", sourcesID);
                for (int i = 0; i < n; i++)
                {
                    int year = year0 + i;
                    incomes[i] = YearSum(db, "select sum(Forecast) from f_D_FOPlanInc where RefVariant = ? and RefYearDayUNV between ? and ?", incomeID, year);
                    outcomes[i] = YearSum(db, "select sum(Summa) from f_R_FO26R where RefVariant = ? and RefYearDayUNV between ? and ?", outcomeID, year);
                    DateTime yearEnd = new DateTime(year, 12, 31);
                    debt[i] = SumUpTo(credits, "StartDate", yearEnd) - SumUpTo(debtPlan, "EndDate", yearEnd);
                    service[i] = SumUpTo(servicePlan, "EndDate", yearEnd) - SumUpTo(servicePlan, "EndDate", yearEnd.AddYears(-1));
                }
            }

            DataSet result = new DataSet("BKKUIndicators");
            DataTable indicators = CreateIndicatorsTable(n);
            DataTable values = new DataTable("IndicatorValues");
            values.Columns.Add("IndicatorName", typeof(string));
            values.Columns.Add("Year", typeof(int));
            values.Columns.Add("Name", typeof(string));
            values.Columns.Add("Value", typeof(double));
            result.Tables.Add(indicators);
            result.Tables.Add(values);
            result.Relations.Add("IndicatorValues", indicators.Columns["IndicatorName"], values.Columns["IndicatorName"]);

            AddIndicator(indicators, values, errors, year0, "БК1", "Дефицит бюджета к доходам", "(Расходы - Доходы) / Доходы * 100",
                "не более 10% доходов", null, outcomes, "Расходы", incomes, "Доходы", true, 10, 10);
            AddIndicator(indicators, values, errors, year0, "БК2", "Долг к доходам бюджета", "Долг на конец года / Доходы * 100",
                "до 50% доходов - норма, до 100% - внимание, свыше 100% - нарушение", debt, null, "Долг на конец года", incomes, "Доходы", false, 50, 100);
            AddIndicator(indicators, values, errors, year0, "БК3", "Расходы на обслуживание долга к расходам", "Обслуживание долга / Расходы * 100",
                "не более 15% расходов", service, null, "Обслуживание долга", outcomes, "Расходы", true, 15, 15);
            return result;
        }

        private static DataTable CreateIndicatorsTable(int years)
        {
            DataTable table = new DataTable("Indicators");
            foreach (string name in new[] { "IndicatorName", "Caption", "Formula", "Comment", "AssessCrit" })
                table.Columns.Add(name, typeof(string));
            table.Columns.Add("AssessionType", typeof(AssessionType));
            table.Columns.Add("NonAssessReason", typeof(object));
            for (int i = 0; i < years; i++)
            {
                table.Columns.Add("Value" + i, typeof(double));
                table.Columns.Add("Assess" + i, typeof(double));
                table.Columns.Add("FormulaValue" + i, typeof(string));
            }
            return table;
        }

        /// <summary>
        /// One indicator: numerator (the given one, or outcomes minus incomes for the deficit) over
        /// the denominator in percent. Logical: 0 within the limit, 1 beyond. Intervals: 0 up to
        /// the first bound, 0.5 up to the second, 1 beyond.
        /// </summary>
        private void AddIndicator(DataTable indicators, DataTable values, List<string> variantErrors, int year0, string name, string caption, string formula,
            string criterion, double[] numerator, double[] outcomes, string numeratorName, double[] denominator, string denominatorName,
            bool logical, double bound, double upperBound)
        {
            DataRow row = indicators.NewRow();
            row["IndicatorName"] = name;
            row["Caption"] = caption;
            row["Formula"] = formula;
            row["AssessCrit"] = criterion;
            indicators.Rows.Add(row);
            List<string> reasons = new List<string>(variantErrors);
            int violations = 0;
            for (int i = 0; i < YearsCount; i++)
            {
                int year = year0 + i;
                double top = outcomes != null ? outcomes[i] - denominator[i] : numerator[i];
                AddValue(values, name, year, outcomes != null ? "Дефицит" : numeratorName, top);
                AddValue(values, name, year, denominatorName, denominator[i]);
                if (denominator[i] == 0)
                {
                    reasons.Add(string.Format("{0}: нет данных \"{1}\"", year, denominatorName));
                    continue;
                }
                double value = Math.Round(top / denominator[i] * 100, 2);
                double assess = logical ? (value > bound ? 1 : 0) : (value > upperBound ? 1 : value > bound ? 0.5 : 0);
                if (assess != 0)
                    violations++;
                row["Value" + i] = value;
                row["Assess" + i] = assess;
                row["FormulaValue" + i] = string.Format("{0}: {1} / {2} * 100 = {3}", year, top, denominator[i], value);
            }
            if (reasons.Count > 0)
            {
                row["AssessionType"] = AssessionType.NotAssessed;
                row["NonAssessReason"] = reasons;
                row["Comment"] = "Индикатор не оценен";
            }
            else
            {
                row["AssessionType"] = logical ? AssessionType.LogicalAssessed : AssessionType.IntervalAssessed;
                row["Comment"] = violations == 0 ? "Значения в пределах критерия" : string.Format("Критерий не выполнен в {0} год(ах)", violations);
            }
        }

        private static void AddValue(DataTable values, string name, int year, string valueName, double value)
        {
            values.Rows.Add(name, year, valueName, value);
        }

        /// <summary>ID of the variant "OlapName.Name" of the classifier; -1 with a message when none.</summary>
        private int FindVariant(Database db, string key, string text, string kind, List<string> errors)
        {
            IClassifier classifier = scheme.Classifiers[key];
            string prefix = classifier.OlapName + ".";
            string name = !string.IsNullOrEmpty(text) && text.StartsWith(prefix) ? text.Substring(prefix.Length) : null;
            object id = name == null ? null : db.ExecQuery(string.Format("select ID from {0} where Name = ?", classifier.FullDBName),
                QueryResultTypes.Scalar, db.CreateParameter("Name", name));
            if (id == null || id is DBNull)
            {
                errors.Add(string.Format("Не выбран вариант {0}", kind));
                return -1;
            }
            return Convert.ToInt32(id);
        }

        private static DataTable Select(Database db, string query, int variant)
        {
            return (DataTable)db.ExecQuery(query, QueryResultTypes.DataTable, db.CreateParameter("RefVariant", variant));
        }

        private static double YearSum(Database db, string query, int variant, int year)
        {
            object sum = db.ExecQuery(query, QueryResultTypes.Scalar, db.CreateParameter("RefVariant", variant),
                db.CreateParameter("From", year * 10000), db.CreateParameter("To", year * 10000 + 9999));
            return sum == null || sum is DBNull ? 0 : Convert.ToDouble(sum);
        }

        private static double SumUpTo(DataTable table, string dateColumn, DateTime date)
        {
            double sum = 0;
            foreach (DataRow row in table.Rows)
                if (!(row[dateColumn] is DBNull) && !(row["Sum"] is DBNull) && Convert.ToDateTime(row[dateColumn]) <= date)
                    sum += Convert.ToDouble(row["Sum"]);
            return sum;
        }
    }
}
