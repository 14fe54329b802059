// Stand-in for the Infragistics ToolBase and ButtonTool, written for this project.
namespace Infragistics.Win.UltraWinToolbars
{
    public abstract class ToolBase
    {
        protected ToolBase(string key)
        {
            Key = key;
            SharedProps = new SharedProps();
        }

        public string Key { get; private set; }

        /// <summary>Caption, tooltip, image, enabled and visible state, shared by every place the tool shows.</summary>
        public SharedProps SharedProps { get; private set; }
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key)
        {
        }
    }
}
