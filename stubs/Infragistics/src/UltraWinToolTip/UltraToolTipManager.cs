// Stand-in for the Infragistics UltraToolTipManager, written for this project: the tooltips of
// controls, set and shown by code, over the WinForms ToolTip.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolTip
{
    public enum ToolTipDisplayStyle { Default, Standard, BalloonTip, Office2007 }

    public enum ToolTipImage { Default, None, Error, Info, Warning }

    /// <summary>The tooltip of one control: text, image and title.</summary>
    public class UltraToolTipInfo
    {
        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled)
        {
            ToolTipText = toolTipText;
            ToolTipImage = toolTipImage;
            ToolTipTitle = toolTipTitle;
            Enabled = enabled;
        }

        public string ToolTipText { get; set; }

        public ToolTipImage ToolTipImage { get; set; }

        public string ToolTipTitle { get; set; }

        public DefaultableBoolean Enabled { get; set; }
    }

    /// <summary>Keeps the tooltips of controls and shows one at a point of the screen.</summary>
    public class UltraToolTipManager : Component
    {
        private readonly System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip();
        private readonly Dictionary<Control, UltraToolTipInfo> infos = new Dictionary<Control, UltraToolTipInfo>();

        public UltraToolTipManager(IContainer container)
        {
            container.Add(this);
        }

        public ToolTipDisplayStyle DisplayStyle { get; set; }

        /// <summary>The form or control whose controls have the tooltips; kept only.</summary>
        public ContainerControl ContainingControl { get; set; }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            infos[control] = info;
        }

        /// <summary>Shows the control's tooltip at a point of the screen (if it has one and it is on).</summary>
        public void ShowToolTip(Control control, Point screenPoint)
        {
            UltraToolTipInfo info;
            if (!infos.TryGetValue(control, out info) || info.Enabled == DefaultableBoolean.False || string.IsNullOrEmpty(info.ToolTipText))
                return;
            toolTip.IsBalloon = DisplayStyle == ToolTipDisplayStyle.BalloonTip;
            toolTip.ToolTipTitle = info.ToolTipTitle ?? string.Empty;
            toolTip.ToolTipIcon = info.ToolTipImage == ToolTipImage.Info ? ToolTipIcon.Info
                : info.ToolTipImage == ToolTipImage.Warning ? ToolTipIcon.Warning
                : info.ToolTipImage == ToolTipImage.Error ? ToolTipIcon.Error : ToolTipIcon.None;
            Point point = control.PointToClient(screenPoint);
            toolTip.Show(info.ToolTipText, control, point.X, point.Y, 5000);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
