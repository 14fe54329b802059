/*
 * Rebuilds the yearly budget remainder rows of the current funding variant and source from a small
 * form. Accept reads the incomes variant, outcomes variant and opening balance, then Calculate
 * marks all existing rows for deletion and appends one new row per year. Each year's figures are
 * three scalar sums produced by Sum. Each year's closing balance becomes the next year's opening
 * balance. One Update call writes the deletions and the new rows together.
 */
using System;
using System.Data;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Balance
{
    /// <summary>
    /// Расчет остатков средств бюджета по годам текущего варианта ИФ: доходы и расходы выбранных
    /// вариантов, профицит (дефицит), поступления по источникам финансирования и остатки на начало и
    /// конец года; остаток на конец года - остаток на начало следующего. Строки варианта
    /// (f_S_RemainsDesign) заменяются рассчитанными.
    /// </summary>
    public class CalculatePlanResultWizard : CreditParamsForm
    {
        /// <summary>Число лет расчета: год планирования и плановый период.</summary>
        private const int YearsCount = 3;
        /// <summary>
        /// Entity key whose Forecast column is summed per year for the chosen incomes variant.
        /// </summary>
        private const string IncomesKey = "7f6fa2a2-cc51-47ad-a898-41588929e8d0";

        private readonly System.Windows.Forms.TextBox incomes;
        private readonly System.Windows.Forms.TextBox outcomes;
        private readonly System.Windows.Forms.TextBox remains;

        /// <summary>
        /// The variant caption is display-only; the incomes and outcomes boxes start at -1 and the
        /// opening balance at 0, and the balance label names 1 January of BaseYear.
        /// </summary>
        public CalculatePlanResultWizard()
            : base("Расчет остатков средств бюджета")
        {
            AddText("Variant", "Вариант ИФ", FinSourcePlanningNavigation.Instance.CurrentVariantCaption).ReadOnly = true;
            incomes = AddText("IncomesVariant", "Вариант доходов (ID)", -1);
            outcomes = AddText("OutcomesVariant", "Вариант расходов (ID)", -1);
            remains = AddText("RemainsBegin", string.Format("Остаток средств на 01.01.{0}", FinSourcePlanningNavigation.BaseYear), 0);
        }

        protected override void Accept()
        {
            // All three values are parsed from the text boxes before any database work starts.
            Calculate(Number<int>(incomes, "Вариант доходов (ID)"), Number<int>(outcomes, "Вариант расходов (ID)"),
                Number<decimal>(remains, "Остаток средств"));
        }

        private static void Calculate(int incomesVariant, int outcomesVariant, decimal remainsBegin)
        {
            // Variant and source are read once, so every generated row and every sources sum uses
            // the same pair even if navigation changes during the run.
            IScheme scheme = FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme;
            int variant = FinSourcePlanningNavigation.Instance.CurrentVariantID;
            int sourceID = FinSourcePlanningNavigation.Instance.CurrentSourceID;
            IEntity remainsEntity = scheme.RootPackage.FindEntityByName(SchemeObjectsKeys.f_S_RemainsDesign);
            using (IDatabase db = scheme.SchemeDWH.DB)
            using (IDataUpdater du = remainsEntity.GetDataUpdater("RefSVariant = ? and SourceID = ?", null,
                new DbParameterDescriptor("RefSVariant", variant), new DbParameterDescriptor("SourceID", sourceID)))
            {
                DataTable table = new DataTable();
                du.Fill(ref table);
                // Select() returns a separate array, so rows can be marked deleted while looping;
                // they stay in the table as deletions for the final Update.
                foreach (DataRow old in table.Select())
                    old.Delete();
                // Covers BaseYear and the next two years (YearsCount = 3).
                for (int year = FinSourcePlanningNavigation.BaseYear; year < FinSourcePlanningNavigation.BaseYear + YearsCount; year++)
                {
                    decimal income = Sum(db, scheme, IncomesKey, "Forecast", "RefVariant = ?", year, incomesVariant);
                    decimal charge = Sum(db, scheme, SchemeObjectsKeys.f_R_FO26R, "Summa", "RefVariant = ?", year, outcomesVariant);
                    decimal sources = Sum(db, scheme, SchemeObjectsKeys.f_S_Plan_Key, "Forecast", "RefSVariant = ? and SourceID = ?", year, variant, sourceID);
                    DataRow row = table.NewRow();
                    // Each new row takes the next generator value of the remains entity for its
                    // ID.
                    row["ID"] = remainsEntity.GetGeneratorNextValue;
                    row["SourceID"] = sourceID;
                    row["RefSVariant"] = variant;
                    row["RefIncVariant"] = incomesVariant;
                    row["RefRVariant"] = outcomesVariant;
                    // Year keys look like year * 10000 + 1, e.g. 2025 gives 20250001, which falls
                    // inside the range that Sum queries for that year.
                    row["RefYearDayUNV"] = year * 10000 + 1;
                    row["RemainsBegin"] = remainsBegin;
                    row["Income"] = income;
                    row["Charge"] = charge;
                    // Deficit is income minus charge only; a negative value means expenses exceed
                    // income.
                    row["Deficit"] = income - charge;
                    row["Sources"] = sources;
                    // Carries the balance forward. Example: opening 100, income 500, charge 450,
                    // sources 20 gives deficit 50 and closing 170, and the next year then opens at
                    // 170.
                    remainsBegin += income - charge + sources;
                    row["RemainsEnd"] = remainsBegin;
                    table.Rows.Add(row);
                }
                // A single Update applies both the deletions and the inserts made above.
                du.Update(ref table);
            }
        }

        /// <summary>Сумма столбца column объекта за год year по условию filter с его значениями.</summary>
        private static decimal Sum(IDatabase db, IScheme scheme, string entityKey, string column, string filter, int year, params object[] values)
        {
            // Parameters are positional: the filter's values come first and the two year bounds
            // last, matching the order of the question marks in the query text.
            IDbDataParameter[] parameters = new IDbDataParameter[values.Length + 2];
            for (int i = 0; i < values.Length; i++)
                parameters[i] = new DbParameterDescriptor("p" + i, values[i]);
            // The bounds cover every day key of the year, e.g. 2025 gives 20250000 to 20259999.
            parameters[values.Length] = new DbParameterDescriptor("YearBegin", year * 10000);
            parameters[values.Length + 1] = new DbParameterDescriptor("YearEnd", year * 10000 + 9999);
            object sum = db.ExecQuery(string.Format("select Sum({0}) from {1} where {2} and RefYearDayUNV between ? and ?",
                column, scheme.RootPackage.FindEntityByName(entityKey).FullDBName, filter), QueryResultTypes.Scalar, parameters);
            // When no rows match, SUM yields NULL and the method returns 0, so a year without data
            // adds nothing to the balance.
            return sum == null || sum == DBNull.Value ? 0 : Convert.ToDecimal(sum);
        }
    }
}
