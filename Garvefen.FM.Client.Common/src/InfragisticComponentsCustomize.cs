using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Общая настройка гридов модулей.
    /// </summary>
    public static class InfragisticComponentsCustomize
    {
        /// <summary>
        /// Грид получает общие для приложения русские строки.
        /// </summary>
        public static void CustomizeUltraGridParams(UltraGrid grid)
        {
            InfragisticsRusification.LocalizeAll();
        }
    }
}
