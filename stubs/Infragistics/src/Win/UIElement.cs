// Stand-in for the Infragistics UIElement and its event arguments, written for this project.
using System;
using System.Drawing;

namespace Infragistics.Win
{
    /// <summary>A part of a control under the mouse pointer.</summary>
    public class UIElement
    {
        /// <summary>The element's bounds in the control's client coordinates.</summary>
        public Rectangle Rect { get; internal set; }

        /// <summary>The innermost element at the point (client coordinates), or null.</summary>
        public virtual UIElement ElementFromPoint(Point point)
        {
            return Rect.Contains(point) ? this : null;
        }

        /// <summary>The visible area of the element (its bounds).</summary>
        public Rectangle ClipRect
        {
            get { return Rect; }
        }

        /// <summary>The object of type the element stands for (a cell, a row), or null.</summary>
        public virtual object GetContext(Type type)
        {
            return null;
        }
    }

    /// <summary>An image drawn in a control.</summary>
    public class ImageUIElement : UIElement
    {
    }

    public class UIElementEventArgs : EventArgs
    {
        public UIElementEventArgs(UIElement element)
        {
            Element = element;
        }

        public UIElement Element { get; private set; }
    }

    public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);
}
