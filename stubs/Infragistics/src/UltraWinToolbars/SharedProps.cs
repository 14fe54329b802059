// Stand-in for the Infragistics SharedProps of a tool, written for this project.
using System;

namespace Infragistics.Win.UltraWinToolbars
{
    public class SharedProps
    {
        private string caption;
        private string toolTipText;
        private bool enabled = true;
        private bool visible = true;

        internal event EventHandler Changed;

        public SharedProps()
        {
            AppearancesSmall = new AppearancesSmall();
            AppearancesSmall.Changed += delegate { OnChanged(); };
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; OnChanged(); }
        }

        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; OnChanged(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; OnChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnChanged(); }
        }

        /// <summary>Its Appearance.Image is the tool's image.</summary>
        public AppearancesSmall AppearancesSmall { get; private set; }

        /// <summary>Kept only: the stand-in shows the image when there is one, else the caption.</summary>
        public ToolDisplayStyle DisplayStyle { get; set; }

        /// <summary>The width of a combo tool (0 - default).</summary>
        public int Width { get; set; }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}
