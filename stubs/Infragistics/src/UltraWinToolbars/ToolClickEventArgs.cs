// Stand-in for the Infragistics tool click event arguments and delegate, written for this project.
using System;

namespace Infragistics.Win.UltraWinToolbars
{
    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; private set; }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    /// <summary>The tool whose value changed.</summary>
    public class ToolEventArgs : EventArgs
    {
        public ToolEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; private set; }
    }

    public delegate void ToolEventHandler(object sender, ToolEventArgs e);
}
