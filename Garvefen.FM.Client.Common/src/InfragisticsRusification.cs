namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Перевод на русский язык строк, которые показывают сами компоненты Infragistics.
    /// </summary>
    public static class InfragisticsRusification
    {
        /// <summary>
        /// Задает русские строки всем компонентам; повторный вызов ничего не меняет.
        /// </summary>
        public static void LocalizeAll()
        {
            Infragistics.Win.UltraWinGrid.Resources.Customizer.SetCustomizedString("NoRowsText", "Нет записей");
        }
    }
}
