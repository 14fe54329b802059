// Stand-in for the Infragistics toolbars enumerations, written for this project.
namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition { Top, Bottom, Left, Right, Floating }

    public enum GrabHandleStyle { Default, None }

    public enum ToolDisplayStyle { Default, ImageOnlyOnToolbars, TextOnlyAlways, ImageAndText }

    public enum RuntimeCustomizationOptions { Default, None }
}
