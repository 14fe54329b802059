// Stand-in for the Infragistics UltraTabControl, written for this project.
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>
    /// A TabControl whose pages are the UltraTabPageControls of its Tabs, in the order of Tabs;
    /// a tab that is not Visible has no page shown. The shared controls page is not shown.
    /// </summary>
    public class UltraTabControl : TabControl, ISupportInitialize
    {
        private bool initializing;

        public UltraTabControl()
        {
            Tabs = new UltraTabsCollection(this);
        }

        public UltraTabsCollection Tabs { get; private set; }

        public UltraTabSharedControlsPage SharedControlsPage { get; set; }

        /// <summary>Kept only; the stand-in has the look of the system.</summary>
        public UltraTabControlStyle Style { get; set; }

        /// <summary>The tab of the selected page, or null; setting it selects the tab's page.</summary>
        public UltraTab SelectedTab
        {
            get
            {
                foreach (UltraTab tab in Tabs)
                    if (tab.TabPage != null && tab.TabPage == base.SelectedTab)
                        return tab;
                return null;
            }
            set { base.SelectedTab = value == null ? null : value.TabPage; }
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            SyncPages();
        }

        protected override Control.ControlCollection CreateControlsInstance()
        {
            return new PagesCollection(this);
        }

        /// <summary>Shows the pages of the visible tabs, in the order of Tabs.</summary>
        internal void SyncPages()
        {
            if (initializing)
                return;
            TabPage selected = base.SelectedTab;
            SuspendLayout();
            TabPages.Clear();
            foreach (UltraTab tab in Tabs)
            {
                if (tab.TabPage == null || !tab.Visible)
                    continue;
                tab.TabPage.Text = tab.Text;
                TabPages.Add(tab.TabPage);
            }
            if (selected != null && TabPages.Contains(selected))
                base.SelectedTab = selected;
            ResumeLayout();
        }

        /// <summary>Takes the pages that the designer adds; the shared page is not shown.</summary>
        private class PagesCollection : TabControl.ControlCollection
        {
            public PagesCollection(TabControl owner) : base(owner)
            {
            }

            public override void Add(Control value)
            {
                if (!(value is UltraTabSharedControlsPage))
                    base.Add(value);
            }
        }
    }
}
