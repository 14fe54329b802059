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
        private bool syncing;
        private UltraTab selectedTab;
        private UltraTabControlStyle style;

        public UltraTabControl()
        {
            Tabs = new UltraTabsCollection(this);
        }

        public UltraTabsCollection Tabs { get; private set; }

        public UltraTabSharedControlsPage SharedControlsPage { get; set; }

        /// <summary>The selected tab changed (by the user or by code).</summary>
        public event SelectedTabChangedEventHandler SelectedTabChanged;

        /// <summary>Another tab is about to be selected by the user or by code.</summary>
        public event SelectedTabChangingEventHandler SelectedTabChanging;

        /// <summary>The selected tab.</summary>
        public UltraTab ActiveTab
        {
            get { return SelectedTab; }
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            if (syncing || SelectedTabChanging == null || e.TabPage == null)
                return;
            SelectedTabChangingEventArgs args = new SelectedTabChangingEventArgs(((UltraTabPageControl)e.TabPage).Tab);
            SelectedTabChanging(this, args);
            e.Cancel = args.Cancel;
        }

        /// <summary>A property changed (Style).</summary>
        public event Infragistics.Win.PropertyChangedEventHandler PropertyChanged;

        /// <summary>Wizard hides the tab headers; the other styles have the look of the system.</summary>
        public UltraTabControlStyle Style
        {
            get { return style; }
            set
            {
                if (style == value)
                    return;
                bool wasWizard = style == UltraTabControlStyle.Wizard;
                style = value;
                if (value == UltraTabControlStyle.Wizard)
                {
                    Appearance = TabAppearance.FlatButtons;
                    ItemSize = new System.Drawing.Size(0, 1);
                    SizeMode = TabSizeMode.Fixed;
                }
                else if (wasWizard)
                {
                    // Size.Empty hides the headers on Mono: the headers get their size back.
                    Appearance = TabAppearance.Normal;
                    ItemSize = new System.Drawing.Size(0, Font.Height + 6);
                    SizeMode = TabSizeMode.Normal;
                }
                if (PropertyChanged != null)
                    PropertyChanged(this, new Infragistics.Win.PropertyChangedEventArgs("Style"));
            }
        }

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

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (!syncing)
                RaiseSelectedTabChanged();
        }

        private void RaiseSelectedTabChanged()
        {
            UltraTab previous = selectedTab;
            selectedTab = SelectedTab;
            if (previous != selectedTab && SelectedTabChanged != null)
                SelectedTabChanged(this, new SelectedTabChangedEventArgs(previous, selectedTab));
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
            syncing = true;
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
            syncing = false;
            RaiseSelectedTabChanged();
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
