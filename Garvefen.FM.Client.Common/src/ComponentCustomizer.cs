using System.ComponentModel;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Общая настройка компонентов Infragistics модулей.
    /// </summary>
    public static class ComponentCustomizer
    {
        /// <summary>
        /// Компоненты модуля получают общие для приложения русские строки.
        /// </summary>
        public static void CustomizeInfragisticsComponents(IContainer components)
        {
            InfragisticsRusification.LocalizeAll();
        }

        /// <summary>
        /// Элементы управления окна получают общие для приложения русские строки.
        /// </summary>
        public static void CustomizeInfragisticsControls(System.Windows.Forms.Control control)
        {
            InfragisticsRusification.LocalizeAll();
        }
    }
}
