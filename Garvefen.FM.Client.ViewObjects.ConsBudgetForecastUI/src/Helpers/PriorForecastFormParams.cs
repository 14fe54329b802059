namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Helpers
{
    /// <summary>
    /// Форма предварительного прогноза
    /// </summary>
    public enum PriorForecastFormParams
    {
        /// <summary>
        /// Контингент
        /// </summary>
        Contingent = 0,
        /// <summary>
        /// Контингент с распределением по уровням бюджетов
        /// </summary>
        ContingentSplit,
        /// <summary>
        /// Вариант распределения по уровням бюджетов
        /// </summary>
        BudLevelsVariant
    }
}
