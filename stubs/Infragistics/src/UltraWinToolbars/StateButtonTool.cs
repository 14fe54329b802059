// Stand-in for the Infragistics StateButtonTool, written for this project.
namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>A button that stays pressed (Checked) until it is clicked again.</summary>
    public class StateButtonTool : ToolBase
    {
        public StateButtonTool(string key) : base(key)
        {
        }

        public bool Checked { get; set; }
    }
}
