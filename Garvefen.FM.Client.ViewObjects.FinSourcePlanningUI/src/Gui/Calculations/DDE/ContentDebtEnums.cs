namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DDE

{
    /// <summary>
    /// Период расчета ДДЭ
    /// </summary>
    public enum DdeCalculationPeriod
    {
        /// <summary>
        /// The values are implicit: Year is 0, Quarter is 1 and Month is 2. Inserting or reordering
        /// members shifts any stored numbers.
        /// </summary>
        Year,
        /// <summary>
        /// Quarter period; implicit value 1.
        /// </summary>
        Quarter,
        /// <summary>
        /// Month period; implicit value 2.
        /// </summary>
        Month
    }

    /// <summary>
    /// Текущий или следующий период планирования
    /// </summary>
    public enum DdePlaningLevel
    {
        /// <summary>
        /// Текущий год планирования
        /// </summary>
        CurrentYear,

        /// <summary>
        /// Следующий год планирования
        /// </summary>
        NextYear
    }
}
