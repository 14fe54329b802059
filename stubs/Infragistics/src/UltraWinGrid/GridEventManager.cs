// Stand-in for the Infragistics GridEventManager, written for this project.
namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>Switches the grid's events (InitializeLayout, InitializeRow, AfterRowActivate) off and on.</summary>
    public class GridEventManager
    {
        internal GridEventManager()
        {
            Enabled = true;
        }

        internal bool Enabled { get; private set; }

        public void SetEnabled(EventGroups group, bool enabled)
        {
            Enabled = enabled;
        }
    }
}
