namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common
{
    /// <summary>
    /// Параметры сводного баланса бюджета
    /// </summary>
    public class BalanceParams
    {
        /// <summary>
        /// Год варианта: по нему выбирается источник данных "ФО / 0029 / Проект бюджета"
        /// </summary>
        public int VariantYear { get; set; }

        /// <summary>
        /// Год данных баланса
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// Вариант доходов
        /// </summary>
        public int IncomesVariant { get; set; }

        /// <summary>
        /// Вариант расходов
        /// </summary>
        public int ChargeVariant { get; set; }

        /// <summary>
        /// Вариант источников финансирования
        /// </summary>
        public int IFVariant { get; set; }
    }
}
