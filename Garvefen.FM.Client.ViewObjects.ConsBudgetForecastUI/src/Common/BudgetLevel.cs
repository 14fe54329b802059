namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common
{
    /// <summary>
    /// Уровень бюджета прогноза доходов
    /// </summary>
    public enum BudgetLevel
    {
        /// <summary>
        /// Областной бюджет
        /// </summary>
        RegionBudget,
        /// <summary>
        /// Местные бюджеты
        /// </summary>
        LocalBudget,
        /// <summary>
        /// Консолидированный бюджет субъекта
        /// </summary>
        ConsSubjectBudget
    }
}
