// Stand-in for the Infragistics toolbar settings, written for this project.
namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>Kept only: the stand-in's toolbars are fixed at the top and cannot be customized.</summary>
    public class UltraToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }

        public DefaultableBoolean AllowDockBottom { get; set; }

        public DefaultableBoolean AllowDockLeft { get; set; }

        public DefaultableBoolean AllowDockRight { get; set; }

        public DefaultableBoolean AllowDockTop { get; set; }

        public DefaultableBoolean AllowFloating { get; set; }

        public DefaultableBoolean AllowHiding { get; set; }

        public UIElementBorderStyle BorderStyleDocked { get; set; }

        public DefaultableBoolean FillEntireRow { get; set; }

        public GrabHandleStyle GrabHandleStyle { get; set; }
    }
}
