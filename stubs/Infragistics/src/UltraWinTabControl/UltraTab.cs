// Stand-in for the Infragistics UltraTab, written for this project.
namespace Infragistics.Win.UltraWinTabControl
{
    public class UltraTab
    {
        private string text;
        private bool visible = true;

        internal UltraTabControl Control { get; set; }

        /// <summary>Position in the tab control's tabs; -1 outside one.</summary>
        public int Index
        {
            get { return Control == null ? -1 : Control.Tabs.IndexOf(this); }
        }

        public string Key { get; set; }

        private UltraTabPageControl tabPage;

        /// <summary>The page shown when the tab is selected; its Tab is this tab.</summary>
        public UltraTabPageControl TabPage
        {
            get { return tabPage; }
            set { tabPage = value; if (value != null) value.Tab = this; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; Sync(); }
        }

        /// <summary>Whether the tab is the selected one; setting true selects it.</summary>
        public bool Selected
        {
            get { return Control != null && Control.SelectedTab == this; }
            set
            {
                if (value && Control != null)
                    Control.SelectedTab = this;
            }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Sync(); }
        }

        private void Sync()
        {
            if (Control != null)
                Control.SyncPages();
        }
    }
}
