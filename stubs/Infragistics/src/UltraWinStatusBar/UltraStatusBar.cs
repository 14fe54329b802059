// Stand-in for the Infragistics UltraStatusBar, its panels and their styles, written for this project.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinStatusBar
{
    public enum PanelStyle { Text, AutoStatusText, Progress }

    /// <summary>A status strip; its Panels are labels added after the items it holds already.</summary>
    public class UltraStatusBar : StatusStrip
    {
        public UltraStatusBar()
        {
            Panels = new StatusPanelsCollection(this);
        }

        public StatusPanelsCollection Panels { get; private set; }
    }

    /// <summary>A panel of the status bar, by its key.</summary>
    public class UltraStatusPanel
    {
        internal UltraStatusPanel(string key, PanelStyle style)
        {
            Key = key;
            Style = style;
            Label = new ToolStripStatusLabel { Name = key, BorderSides = ToolStripStatusLabelBorderSides.Left };
        }

        public string Key { get; private set; }

        public PanelStyle Style { get; private set; }

        public string Text
        {
            get { return Label.Text; }
            set { Label.Text = value; }
        }

        internal ToolStripStatusLabel Label { get; private set; }
    }

    public class StatusPanelsCollection : IEnumerable
    {
        private readonly UltraStatusBar bar;
        private readonly List<UltraStatusPanel> panels = new List<UltraStatusPanel>();

        internal StatusPanelsCollection(UltraStatusBar bar)
        {
            this.bar = bar;
        }

        /// <summary>The panel of this key, or null.</summary>
        public UltraStatusPanel this[string key]
        {
            get { return panels.Find(p => string.Equals(p.Key, key, System.StringComparison.OrdinalIgnoreCase)); }
        }

        public int Count
        {
            get { return panels.Count; }
        }

        public UltraStatusPanel Add(string key, PanelStyle style)
        {
            UltraStatusPanel panel = new UltraStatusPanel(key, style);
            panels.Add(panel);
            bar.Items.Add(panel.Label);
            return panel;
        }

        public IEnumerator GetEnumerator()
        {
            return panels.GetEnumerator();
        }
    }
}
