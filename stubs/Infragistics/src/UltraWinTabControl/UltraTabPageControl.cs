// Stand-in for the Infragistics tab pages, written for this project.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>The page of one tab.</summary>
    public class UltraTabPageControl : TabPage
    {
        /// <summary>The tab whose page this is.</summary>
        public UltraTab Tab { get; internal set; }
    }

    /// <summary>The page of controls shared by all tabs; the stand-in does not show it.</summary>
    public class UltraTabSharedControlsPage : TabPage
    {
    }

    /// <summary>Wizard shows no tab headers: the tabs are selected by code.</summary>
    public enum UltraTabControlStyle { Default, Excel, Office2007Ribbon, Wizard, PropertyPageFlat }

    /// <summary>The selected tab changed from PreviousSelectedTab to Tab.</summary>
    public class SelectedTabChangedEventArgs : System.EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab previousSelectedTab, UltraTab tab)
        {
            PreviousSelectedTab = previousSelectedTab;
            Tab = tab;
        }

        public UltraTab PreviousSelectedTab { get; private set; }

        public UltraTab Tab { get; private set; }
    }

    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);

    /// <summary>Tab is about to be selected; Cancel keeps the selected one.</summary>
    public class SelectedTabChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        public SelectedTabChangingEventArgs(UltraTab tab)
        {
            Tab = tab;
        }

        public UltraTab Tab { get; private set; }
    }

    public delegate void SelectedTabChangingEventHandler(object sender, SelectedTabChangingEventArgs e);
}
