namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common
{
    /// <summary>
    /// Территориальный разрез прогноза доходов
    /// </summary>
    public enum Municipal
    {
        /// <summary>
        /// Только МО (муниципальные районы и городские округа)
        /// </summary>
        Only,
        /// <summary>
        /// МР, ГО и поселения
        /// </summary>
        MrGoSettlement
    }
}
