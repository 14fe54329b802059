// Stand-in for the Infragistics UltraWinGrid Resources class, written for this project.
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>Texts the grid shows, replaceable by name: "NoRowsText" (shown when the grid has no rows).</summary>
    public static class Resources
    {
        private static readonly ResourceCustomizer customizer = new ResourceCustomizer();

        public static ResourceCustomizer Customizer
        {
            get { return customizer; }
        }
    }
}
