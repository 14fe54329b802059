namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common
{
    /// <summary>
    /// Типы итоговых строк прогноза доходов; не совпадают с типами территорий (3-7, 14) и с
    /// типами строк 30, 40, 50
    /// </summary>
    public enum ConsTerritoryType
    {
        /// <summary>
        /// Годовые назначения по месячному отчету
        /// </summary>
        MonthRep = 100,
        /// <summary>
        /// Итого по МО
        /// </summary>
        RegionsResult = 101,
        /// <summary>
        /// Всего
        /// </summary>
        TotalResult = 102,
        /// <summary>
        /// Консолидированный бюджет МР
        /// </summary>
        ConsMo = 103
    }
}
