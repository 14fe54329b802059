namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Helpers
{
    /// <summary>
    /// Параметры предварительного прогноза
    /// </summary>
    public class PriorForecastParams
    {
        /// <summary>
        /// Источник данных "ФО / 29 / Проект бюджета" года
        /// </summary>
        public int SourceId { get; set; }

        /// <summary>
        /// Год прогноза
        /// </summary>
        public int Year { get; set; }

        public TerrType TerrType { get; set; }

        public PriorForecastFormParams PriorForecastFormParams { get; set; }

        /// <summary>
        /// Вариант контингента (данные без распределения по уровням)
        /// </summary>
        public int ContingentVariant { get; set; }

        /// <summary>
        /// Вариант распределения по уровням бюджетов
        /// </summary>
        public int BudLevelVariant { get; set; }

        /// <summary>
        /// Показывать оценку предыдущего года
        /// </summary>
        public bool Estimate { get; set; }

        /// <summary>
        /// Показывать прогноз на год и два следующих
        /// </summary>
        public bool Forecast { get; set; }
    }
}
