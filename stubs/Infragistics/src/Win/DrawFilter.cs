// Stand-in for the Infragistics draw filter interface and its parameters, written for this project.
using System;
using System.Drawing;

namespace Infragistics.Win
{
    [Flags]
    public enum DrawPhase
    {
        None = 0,
        /// <summary>Before the element's foreground (text, image) is drawn; the background is drawn already.</summary>
        BeforeDrawForeground = 1
    }

    /// <summary>What a draw filter gets: where to draw and which element.</summary>
    public struct UIElementDrawParams
    {
        public UIElementDrawParams(Graphics graphics, UIElement element)
            : this()
        {
            Graphics = graphics;
            Element = element;
        }

        public Graphics Graphics { get; private set; }

        public UIElement Element { get; private set; }
    }

    /// <summary>Draws elements of a control in place of the control: the grid asks it for each cell.</summary>
    public interface IUIElementDrawFilter
    {
        /// <summary>The phases the filter draws for this element.</summary>
        DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);

        /// <summary>Draws the phase; true if the control draws nothing more of it.</summary>
        bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
    }
}
