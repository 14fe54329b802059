// Stand-in for the Infragistics explorer bar group and item settings, written for this project.
namespace Infragistics.Win.UltraWinExplorerBar
{
    public class UltraExplorerBarGroupSettings
    {
        /// <summary>Kept only; the stand-in has no drag and drop.</summary>
        public DefaultableBoolean AllowDrag { get; set; }

        /// <summary>Kept only; the stand-in has no renaming of items.</summary>
        public DefaultableBoolean AllowEdit { get; set; }

        /// <summary>Kept only; the stand-in has no drag and drop.</summary>
        public DefaultableBoolean AllowItemDrop { get; set; }

        /// <summary>Kept only; the stand-in draws the item area with the bar's border.</summary>
        public UIElementBorderStyle BorderStyleItemArea { get; set; }

        /// <summary>False hides the group header.</summary>
        public DefaultableBoolean HeaderVisible { get; set; }
    }

    public class UltraExplorerBarItemSettings
    {
        public UltraExplorerBarItemSettings()
        {
            AppearancesSmall = new AppearancesSmall();
        }

        /// <summary>Kept only; the stand-in has no drag and drop.</summary>
        public ItemDragStyle AllowDragCopy { get; set; }

        /// <summary>Kept only; the stand-in has no drag and drop.</summary>
        public ItemDragStyle AllowDragMove { get; set; }

        /// <summary>Its Appearance.Image is shown before the item text.</summary>
        public AppearancesSmall AppearancesSmall { get; private set; }
    }
}
