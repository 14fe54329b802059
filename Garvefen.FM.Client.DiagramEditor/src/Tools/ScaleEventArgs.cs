/*
 * Carries one scale factor value, set once in the constructor, to event handlers.
 */
using System;

namespace Garvefen.FM.Client.DiagramEditor.Tools
{
    public class ScaleEventArgs : EventArgs
    {
        public readonly int ScaleFactor;

        public ScaleEventArgs(int scaleFactor)
        {
            ScaleFactor = scaleFactor;
        }
    }
}
