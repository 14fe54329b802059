// Stand-in for the Infragistics UIElement and its event arguments, written for this project.
using System;

namespace Infragistics.Win
{
    /// <summary>A part of a control under the mouse pointer.</summary>
    public class UIElement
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
