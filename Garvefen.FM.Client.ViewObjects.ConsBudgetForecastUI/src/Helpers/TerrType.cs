namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Helpers
{
    /// <summary>
    /// Территория предварительного прогноза; значения равны типам территорий (RefTerr)
    /// </summary>
    public enum TerrType
    {
        /// <summary>
        /// Субъект
        /// </summary>
        SB = 3,
        /// <summary>
        /// Муниципальный район
        /// </summary>
        MR = 4,
        /// <summary>
        /// Городской округ
        /// </summary>
        GO = 7
    }
}
