using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Вспомогательные методы для работы с элементами Infragistics.
    /// </summary>
    public static class InfragisticsHelper
    {
        /// <summary>
        /// Подсвечивает кнопку панели инструментов (переход от цвета кнопки к оранжевому), чтобы
        /// обратить на нее внимание, или снимает подсветку.
        /// </summary>
        public static void BurnTool(ToolBase tool, bool burn)
        {
            Appearance appearance = tool.SharedProps.AppearancesSmall.Appearance;
            if (!burn)
            {
                appearance.ResetBackColor();
                appearance.ResetBackColor2();
                appearance.BackGradientStyle = GradientStyle.None;
                return;
            }
            appearance.BackColor = Color.FromKnownColor(KnownColor.Control);
            appearance.BackColor2 = Color.FromKnownColor(KnownColor.Orange);
            appearance.BackGradientStyle = GradientStyle.ForwardDiagonal;
        }
    }
}
