/*
 * Runs the administration navigation pane. Clicking an explorer-bar item opens, or reuses, an
 * AdministrationUI view for that item's key, and `openedViewObjects` tracks these views. Workplace
 * events keep the two in step: activating one of these views re-selects its item, and closing it
 * unchecks the item and disposes the view. `Initialize` must run before any of this, because it
 * creates the controls, the dictionary and the event subscriptions. The toolbar buttons pass
 * export and import to ExportImportHelper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Common;
using Infragistics.Shared;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;

using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.Common.Gui;
using System.Drawing;
using Garvefen.FM.Client.ViewObjects.AdministrationUI.Properties;

namespace Garvefen.FM.Client.ViewObjects.AdministrationUI
{
    public partial class AdministrationNavigation : BaseNavigationCtrl, IAdministrationNavigation
    {
        /// <summary>
        /// Holds the most recently constructed instance, because the constructor overwrites it.
        /// `Instance` creates one only if none has been constructed yet.
        /// </summary>
        private static AdministrationNavigation instance = null;

        /// <summary>
        /// Maps an explorer-bar item key to the view opened for it. It is null until `Initialize`
        /// runs.
        /// </summary>
        private Dictionary<string, AdministrationUI> openedViewObjects;

        internal static AdministrationNavigation Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdministrationNavigation();
                }
                return instance;
            }
        }

        public AdministrationNavigation() : base()
        {
            instance = this;
            Caption = "Администрирование";
        }

        public override System.Drawing.Image TypeImage16
        {
            get { return Resources.Admin_16; }
        }

        public override System.Drawing.Image TypeImage24
        {
            get { return Resources.Admin_32; }
        }

        public override void Initialize()
        {
            InitializeComponent();

            // The dictionary is created before the handlers below are attached, because every one
            // of them reads it.
            openedViewObjects = new Dictionary<string, AdministrationUI>();            

            adminExplorerBar.ItemCheckStateChanged += new ItemCheckStateChangedEventHandler(adminExplorerBar_ItemCheckStateChanged);
            utbExportImport.ToolClick += new ToolClickEventHandler(utbExportImport_ToolClick);
           
            Workplace.ViewClosed += new ViewContentEventHandler(Workplace_ViewClosed);
            Workplace.ActiveWorkplaceWindowChanged += new EventHandler(Workplace_ActiveWorkplaceWindowChanged);
            
            // Only a user ID of exactly 1 gets the import tool enabled here. For anyone else it
            // keeps whatever state the designer gave it.
            if (ClientAuthentication.UserID == 1)
            {
                utbExportImport.Tools["btnImport"].SharedProps.Enabled = true;                
            }

            base.Initialize();

            // локализуем элементы Infragistics
            InfragisticsRusification.LocalizeAll();
        }

        private void Workplace_ActiveWorkplaceWindowChanged(object sender, EventArgs e)
        {
            if (Workplace.WorkplaceLayout.ActiveContent != null)
            {
                // The cast throws if the active content is not a BaseViewObj. The lookup below
                // assumes a view's Key equals the key of the explorer item that opened it.
                string key = ((BaseViewObj)Workplace.WorkplaceLayout.ActiveContent).Key;
                
                // если активировано администрирование, то переходим на Администрирование                
                if (openedViewObjects.ContainsKey(key))
                {                    
                    Workplace.SwitchTo("Администрирование");

                    // With nothing checked, the method returns here, so the reference-book group
                    // below is not expanded either.
                    if (adminExplorerBar.CheckedItem == null) return;

                    // если выбран другой элемент то обновляем
                    if (key != adminExplorerBar.CheckedItem.Key)
                    {
                        // Items in group 0 are checked directly. Any other key is assumed to exist
                        // in group 1, because the indexer there is used without an `Exists` check.
                        if (adminExplorerBar.Groups[0].Items.Exists(key))
                        {
                            adminExplorerBar.Groups[0].Items[key].Checked = true;
                            adminExplorerBar.Groups[0].Items[key].Active = true;
                        }
                        else
                        {
                            adminExplorerBar.Groups[1].Items[key].Checked = true;
                            adminExplorerBar.Groups[1].Items[key].Active = true;
                        }
                    }
                    
                    // если элемент из справочников, раскрываем их группу
                    if (adminExplorerBar.Groups[1].Items.Exists(key)) adminExplorerBar.Groups[1].Expanded = true;
                }
            }
        }

        private void adminExplorerBar_ItemCheckStateChanged(object sender, ItemEventArgs e)
        {
            // The event also fires when the previously checked item is unchecked, and that change
            // is ignored.
            if (!e.Item.Checked) return;

            string key = e.Item.Key;
            // если вьюшки еще нету то добавляем
            if (!openedViewObjects.ContainsKey(key))
            {
                // Workplace is set before Initialize and LoadData, since the view uses it while
                // initializing.
                AdministrationUI viewObject = new AdministrationUI(key);
                viewObject.Workplace = this.Workplace;
                viewObject.Initialize();
                viewObject.LoadData();

                OnActiveItemChanged(this, viewObject);
                openedViewObjects.Add(key, viewObject);
            }
            // открываем вкладку
            else
            {
                // A cached view whose control was disposed elsewhere is rebuilt and replaces the
                // stale entry under the same key.
                if (openedViewObjects[key].ViewCtrl.IsDisposed)
                {
                    AdministrationUI viewObject = new AdministrationUI(key);
                    viewObject.Workplace = Workplace;
                    viewObject.Initialize();
                    viewObject.LoadData();

                    openedViewObjects[key] = viewObject;
                }
                OnActiveItemChanged(this, openedViewObjects[key]);
            }
        }

        private void Workplace_ViewClosed(object sender, ViewContentEventArgs e)
        {
            // закрыли вкладку то сбрасываем значение
            if (adminExplorerBar.CheckedItem == null) return;
            // Active is cleared, then Checked, so the item is unchecked. Clicking it again then
            // raises a new checked change and reopens the view.
            if (e.Content.Key == adminExplorerBar.CheckedItem.Key)
            {
                adminExplorerBar.CheckedItem.Active = false;
                adminExplorerBar.CheckedItem.Checked = false;
            }
            
            // удаляем данные по закрытой вкладке
            if (openedViewObjects.ContainsKey(e.Content.Key))
            {
                // The finally block removes the entry even if Dispose throws. Null entries are
                // also just removed.
                try
                {
                    if (openedViewObjects[e.Content.Key] != null)
                        openedViewObjects[e.Content.Key].Dispose();
                }
                finally
                {
                    openedViewObjects.Remove(e.Content.Key);
                }
            }
        }

        #region Работа с кнопками тулбара        

        private void utbExportImport_ToolClick(object sender, ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                // These keys match the designer's tool keys. A click on any other tool does
                // nothing.
                case "btnExport":
                    ExportImportHelper.Export(Workplace);
                    break;
                case "btnImport":
                    ExportImportHelper.Import(Workplace);
                    break;
            }
        }
        #endregion

        public IInplaceTasksPermissionsView GetTasksPermissions()
        {
            // The key is the users item key. The view is initialized without LoadData and is never
            // added to `openedViewObjects`, so this class never disposes it and the caller owns
            // it.
            AdministrationUI tasksPermissionsView = new AdministrationUI("9DB8F522-0800-44db-A686-C93D9054F98C");
            tasksPermissionsView.Workplace = Workplace;
            tasksPermissionsView.Initialize();

            return tasksPermissionsView;
        }

        internal static NavigationNodeKind GetNodeKind(string nodeName)
        {
            // The switch compares strings exactly, so the mixed letter case of each key must match
            // the designer's item keys. Null or any unknown key gives NNK_NONE.
            switch (nodeName)
            {
                case "9DB8F522-0800-44db-A686-C93D9054F98C":
                    return NavigationNodeKind.AdminUsers;

                case "FFA006FE-2303-421a-AF50-125030E0B395":
                    return NavigationNodeKind.AdminGroups;

                case "92224422-C6C7-4010-90BE-E34D99B0DA8F":
                    return NavigationNodeKind.AdminObjects;

                case "D88EED65-54B1-4b07-A233-9025EF8B9697":
                    return NavigationNodeKind.AdminOrgs;

                case "7A7EFFBC-F96C-4a93-B2BD-3F95BC79A2AF":
                    return NavigationNodeKind.AdminDepatrments;

                case "4DB25563-2039-47e3-A132-92DF6BCD7D79":
                    return NavigationNodeKind.AdminTaskKinds;

                case "9522B26F-3543-49f8-BF0C-C20C44FF3698":
                    return NavigationNodeKind.AdminSessions;

                default:
                    return NavigationNodeKind.NNK_NONE;
            }
        }
    }
}
