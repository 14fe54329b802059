/*
 * Paints flag icons into the grid's Flags cells in place of the number: GetPhasesToFilter claims
 * only the foreground phase of those cells, and DrawElement draws one icon per set bit.
 */
using System;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui
{
    /// <summary>
    /// Рисует в ячейках столбца Flags иконки установленных признаков шаблона: признак с битом
    /// 1 &lt;&lt; i - иконкой 16x16 на смещении 16 * i от левого края ячейки.
    /// </summary>
    internal class UltraGridCellFlagsDrawFilter : IUIElementDrawFilter
    {
        /// <summary>
        /// Index i is the icon for bit 1 &lt;&lt; i, so this order fixes which flag each icon
        /// stands for; bits 3 and up get no icon.
        /// </summary>
        private static readonly Image[] flagImages =
        {
            Properties.Resources.flag_editing, Properties.Resources.flag_document, Properties.Resources.flag_changed
        };

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            CellUIElement cell = drawParams.Element as CellUIElement;
            return cell != null && cell.Cell.Column.Key == "Flags" ? DrawPhase.BeforeDrawForeground : DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            object value = ((CellUIElement)drawParams.Element).Cell.Value;
            int flags = value == DBNull.Value ? 0 : Convert.ToInt32(value);
            Rectangle rect = drawParams.Element.Rect;
            for (int i = 0; i < flagImages.Length; i++)
                if ((flags & (1 << i)) != 0)
                    drawParams.Graphics.DrawImage(flagImages[i], rect.X + 16 * i, rect.Y + (rect.Height - 16) / 2, 16, 16);
            // Returning true marks the foreground as drawn, so the cell's numeric text is not
            // painted.
            return true;
        }
    }
}
