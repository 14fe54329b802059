/*
 * Provides the data sources navigation panel: an explorer bar with one item whose check opens a
 * shared DataSourcesUI view in the workplace. Initialize builds the designer controls, then
 * subscribes to item check changes, view closing and active window changes. Checking the item
 * creates the view once and reuses it later. Closing that view drops the cached reference and
 * unchecks the active item. Activating a window whose key matches an item switches back to this
 * panel and re-checks that item.
 */
using System;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using System.Drawing;
using Garvefen.FM.Client.Common.Gui;

namespace Garvefen.FM.Client.ViewObjects.DataSourcesUI
{
    public partial class DataSourcesNavigation : BaseNavigationCtrl
    {
        /// <summary>
        /// Key of the single explorer bar item; it is also passed to the DataSourcesUI constructor
        /// when the view is opened.
        /// </summary>
        private const string dataSourcesKey = "4CD14FBE-1C08-483b-A433-463B4542DEB3";
        private static DataSourcesNavigation instance;
        /// <summary>
        /// Null until the item is first checked, and null again after that view closes.
        /// </summary>
        private DataSourcesUI openedViewObject = null;

        /// <summary>
        /// Lazily constructs on first use; the constructor also assigns the static field, so the
        /// most recently built panel is the one returned.
        /// </summary>
        internal static DataSourcesNavigation Instance
        {
            get
            {
                if (instance == null)
                    instance = new DataSourcesNavigation();
                return instance;
            }
        }

        public DataSourcesNavigation()
        {
            instance = this;
            Caption = "Источники данных";
        }

        public override Image TypeImage16
        {
            get
            {
                return Properties.Resources.pump_DataSources_16;
            }
        }

        public override Image TypeImage24
        {
            get
            {
                return Properties.Resources.pump_DataSources_24;
            }
        }

        public override void Initialize()
        {
            InitializeComponent();
            base.Initialize();
            // Subscribed only after InitializeComponent, because uebDataSources is created there.
            uebDataSources.ItemCheckStateChanged += new Infragistics.Win.UltraWinExplorerBar.ItemCheckStateChangedEventHandler(uebDataSources_ItemCheckStateChanged);
            Workplace.ViewClosed += new ViewContentEventHandler(Workplace_ViewClosed);
            Workplace.ActiveWorkplaceWindowChanged += new EventHandler(Workplace_ActiveWorkplaceWindowChanged);
            InfragisticsRusification.LocalizeAll();
        }

        private void Workplace_ActiveWorkplaceWindowChanged(object sender, EventArgs e)
        {
            if (Workplace.WorkplaceLayout.ActiveContent != null)
            {
                // The active content is cast through BaseViewObj to read its Key.
                string key = ((AbstractViewContent)(BaseViewObj)Workplace.WorkplaceLayout.ActiveContent).Key;

                if (uebDataSources.Groups[0].Items.Exists(key))
                {
                    Workplace.SwitchTo("Источники данных");

                    // With nothing checked, the panel is switched to but the selection is left as
                    // is.
                    if (uebDataSources.CheckedItem == null)
                        return;

                    if (key != uebDataSources.CheckedItem.Key)
                    {
                        uebDataSources.Groups[0].Items[key].Checked = true;
                        uebDataSources.Groups[0].Items[key].Active = true;
                    }
                }
            }
        }

        internal IDataSourceManager DataSourceManager
        {
            get
            {
                return Workplace.ActiveScheme.DataSourceManager;
            }
        }

        /// <summary>
        /// изменилось состояние элементов в UltraExplorerBar
        /// </summary>
        void uebDataSources_ItemCheckStateChanged(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
        {
            // Unchecking raises this event too and is ignored.
            if (e.Item.Checked)
            {
                if (openedViewObject == null)
                {
                    openedViewObject = new DataSourcesUI(e.Item.Key);
                    openedViewObject.Workplace = Workplace;
                    openedViewObject.Initialize();
                    openedViewObject.ViewCtrl.Text = "Все источники данных";

                    OnActiveItemChanged(this, openedViewObject);
                }
                else
                {
                    OnActiveItemChanged(this, openedViewObject);

                }
            }
        }

        void Workplace_ViewClosed(object sender, ViewContentEventArgs e)
        {
            // Compared by reference, so closing any other view leaves this panel untouched.
            if (openedViewObject == e.Content)
            {
                openedViewObject = null;

                if (uebDataSources.ActiveItem != null)
                {
                    // Unchecking lets a later check raise the event again and open a new view.
                    uebDataSources.ActiveItem.Checked = false;
                }
            }
        }

    }
}
