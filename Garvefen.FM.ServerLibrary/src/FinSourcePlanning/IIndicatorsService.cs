using System.Data;

namespace Garvefen.FM.ServerLibrary.FinSourcePlanning
{
    /// <summary>
    /// Способ оценки индикатора проекта бюджета.
    /// </summary>
    public enum AssessionType
    {
        /// <summary>Индикатор не оценен: не хватает данных для расчета.</summary>
        NotAssessed,
        /// <summary>Оценка "выполнено/не выполнено": 0 или 1.</summary>
        LogicalAssessed,
        /// <summary>Оценка по интервалам: 0 (норма), 0.5 (внимание), 1 (нарушение).</summary>
        IntervalAssessed
    }

    /// <summary>
    /// Служба расчета и оценки индикаторов проекта бюджета (БККУ).
    /// </summary>
    public interface IIndicatorsService
    {
        /// <summary>
        /// Число лет расчета, начиная с базового года.
        /// </summary>
        int YearsCount { get; }

        /// <summary>
        /// Рассчитывает индикаторы по вариантам ИФ, доходов и расходов (каждый "OlapName.Наименование")
        /// на YearsCount лет от базового года. Таблица индикаторов (IndicatorName, Caption, Formula,
        /// Comment, AssessCrit, AssessionType, NonAssessReason, Value{i}, Assess{i}, FormulaValue{i})
        /// и подчиненная таблица исходных значений.
        /// </summary>
        DataSet CalculateAndAssessIndicators(string ifVariant, string incomeVariant, string baseYear, string outcomeVariant, int currentVariantID);
    }
}
