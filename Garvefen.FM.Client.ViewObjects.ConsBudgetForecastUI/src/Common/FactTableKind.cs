namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common
{
    /// <summary>
    /// Из какой таблицы фактов взята строка сводного баланса
    /// </summary>
    public enum FactTableKind
    {
        /// <summary>
        /// Доходы
        /// </summary>
        Incomes,
        /// <summary>
        /// Расходы
        /// </summary>
        Charge,
        /// <summary>
        /// Источники финансирования
        /// </summary>
        IF
    }
}
