/*
 * Navigation panel listing reports, the report constructor and two registry items in an explorer
 * bar. Checking an item either brings an already opened window with that key to the front, or
 * builds a view object for the key, initializes it, announces it through OnActiveItemChanged and
 * then loads its data. Two workplace events keep the bar in step: when another window becomes
 * active, its item's group is expanded and the item is checked, and when a view closes, its
 * checked item is cleared. The constructor item is shown only to members of the group whose ID is
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.Workplace.Gui;
using Infragistics.Win.UltraWinExplorerBar;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Gui
{
    public class ReportsNavigation : BaseNavigationCtrl
    {
        #region Fields

        private ReportsNavigation instance;

        internal UltraExplorerBar ebNavigation;

        #endregion Fields

        public ReportsNavigation()
        {
            Caption = "Отчеты системы";
            InitializeComponent();
            this.instance = this;
        }

        public override System.Drawing.Image TypeImage16
        {
            get
            {
                return Properties.Resources.reports_icon_16;
            }
        }

        public override System.Drawing.Image TypeImage24
        {
            get
            {
                return Properties.Resources.reports_icon_24;
            }
        }

        #region Interface implementation

        public ReportsNavigation Instance
        {
            get
            {
                if (null == instance)
                    instance = new ReportsNavigation();
                return instance;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            Workplace.ViewClosed += new ViewContentEventHandler(Workplace_ViewClosed);

            Workplace.ActiveWorkplaceWindowChanged += new EventHandler(Workplace_ActiveWorkplaceWindowChanged);
           
            this.ebNavigation.ItemCheckStateChanged += new ItemCheckStateChangedEventHandler(ebNavigation_ItemCheckStateChanged);
            
            // Convert.ToBoolean turns the IsMember cell of the ID 1 group into the Visible flag,
            // so a false value hides only the constructor item.
            DataTable groups = this.Workplace.ActiveScheme.UsersManager.GetGroupsForUser(this.Workplace.ActiveScheme.UsersManager.GetCurrentUserID());
            DataRow[] rows = groups.Select("ID = 1");
            ebNavigation.Groups[0].Items["ReportsConstructor"].Visible = Convert.ToBoolean(rows[0]["IsMember"]);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Only checking acts; unchecking, including the one done in Workplace_ViewClosed, falls
        /// through with nothing done.
        /// </summary>
        private void ebNavigation_ItemCheckStateChanged(object sender, ItemEventArgs e)
        {
            if (e.Item.Checked)
            {
                IViewContent view = WorkplaceSingleton.Workplace.GetOpenedContent(e.Item.Key);
                // An already open view with the same key is brought to the front instead of being
                // opened a second time.
                if (null != view)
                {
                    view.WorkplaceWindow.SelectWindow();
                    return;
                }

                BaseViewObject.BaseViewObj viewObject = GetViewObject(e.Item.Key);
                viewObject.Workplace = Workplace;
                viewObject.Initialize();                
                // The window text is set after Initialize, and OnActiveItemChanged runs before
                // InitializeData, so the view is announced before its data is loaded.
                viewObject.ViewCtrl.Text = e.Item.Text;


                OnActiveItemChanged(this, viewObject);
                viewObject.InitializeData();
            }
        }

        /// <summary>
        /// The keys match the item keys built in InitializeComponent. The two registry entities are
        /// found in the active scheme's root package by fixed identifier strings, and null is
        /// returned for an unlisted key or when that lookup finds nothing.
        /// </summary>
        private BaseViewObj GetViewObject(string key)
        {
            BaseViewObj view = null;
            IEntity entity;
            switch (key)
            {
                case "ReportsUI":
                    view = new ReportsUI(key);
                    break;
                
                case "b_Org_EGRUL":
                    entity = Workplace.ActiveScheme.RootPackage.FindEntityByName(
                        "7473679b-3ebb-43ca-999d-7f8fdd3efb34");
                    if (null != entity)
                        view = new EgrulClsUI(entity, key);
                    break;
                case "b_IP_EGRIP":
                    entity = Workplace.ActiveScheme.RootPackage.FindEntityByName(
                        "e7ac5579-1974-4a9f-8d83-80a8beace782");
                    if (null != entity)
                        view = new EgripClsUI(entity, key);
                    break;
                case "ReportsConstructor":
                    view = new ReportsConstructorUI(key);
                    break;
            }
            return view;
        }

        /// <summary>
        /// Example: activating an open constructor window while "ReportsUI" is checked finds
        /// MainGroup, expands it, switches to this navigation, and checks ReportsConstructor if it
        /// is visible. That raises ItemCheckStateChanged, which finds the open content and only
        /// selects its window.
        /// </summary>
        private void Workplace_ActiveWorkplaceWindowChanged(object sender, EventArgs e)
        {
            if (null != Workplace.WorkplaceLayout.ActiveContent)
            {
                string activeKey = ((BaseViewObject.BaseViewObj)Workplace.WorkplaceLayout.ActiveContent).Key;
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup currentGroup = null;
                foreach (UltraExplorerBarGroup group in ebNavigation.Groups)
                {
                    if (group.Items.Exists(activeKey))
                    {
                        currentGroup = group;
                        currentGroup.Expanded = true;
                        break;
                    }
                }

                // Active content whose key is in no group belongs elsewhere, so the bar is left
                // alone.
                if (null == currentGroup)
                    return;

                // The name passed here is the same text as the Caption set in the constructor.
                Workplace.SwitchTo("Отчеты системы");

                if (null == ebNavigation.CheckedItem)
                    return;

                if (activeKey != ebNavigation.CheckedItem.Key)
                {
                    // A hidden item, such as the constructor item for non-members, is never
                    // checked.
                    if (currentGroup.Items[activeKey].Visible)
                    {
                        currentGroup.Items[activeKey].Checked = true; 
                        currentGroup.Items[activeKey].Active = true;
                    }
                }
            }
        }

        private void Workplace_ViewClosed(object sender, ViewContentEventArgs e)
        {
            if (null == ebNavigation.CheckedItem)
                return;

            // Only closing the view that matches the checked item clears the selection; closing
            // any other view leaves the selection as it is.
            if (e.Content.Key == ebNavigation.CheckedItem.Key)
            {
                ebNavigation.CheckedItem.Active = false;
                ebNavigation.CheckedItem.Checked = false;
            }
        }

        private void ebNavigation_ItemClick(object sender, ItemEventArgs e)
        {
        }

        #endregion Implementation

        #region Component Designer generated code

        /// <summary>
        /// Builds three groups: the main group with a hidden header holding the reports and
        /// constructor items, an empty collapsed group, and the registry group with two items. The
        /// item keys here must match the cases in GetViewObject.
        /// </summary>
        private void InitializeComponent()
        {
            UltraExplorerBarGroup ultraExplorerBarGroup1 = new UltraExplorerBarGroup();
            UltraExplorerBarItem ultraExplorerBarItem1 = new UltraExplorerBarItem();
            UltraExplorerBarItem ultraExplorerBarItem2 = new UltraExplorerBarItem();
            UltraExplorerBarGroup ultraExplorerBarGroup2 = new UltraExplorerBarGroup();
            UltraExplorerBarGroup ultraExplorerBarGroup3 = new UltraExplorerBarGroup();
            UltraExplorerBarItem ultraExplorerBarItem3 = new UltraExplorerBarItem();
            UltraExplorerBarItem ultraExplorerBarItem4 = new UltraExplorerBarItem();
            this.ebNavigation = new UltraExplorerBar();
            ((System.ComponentModel.ISupportInitialize)(this.ebNavigation)).BeginInit();
            this.SuspendLayout();
            // 
            // ebNavigation
            // 
            this.ebNavigation.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ebNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
            ultraExplorerBarItem1.Key = "ReportsUI";
            ultraExplorerBarItem1.Text = "Отчеты";
            ultraExplorerBarItem2.Key = "ReportsConstructor";
            ultraExplorerBarItem2.Text = "Конструктор отчетов";
            ultraExplorerBarGroup1.Items.AddRange(new UltraExplorerBarItem[] {
            ultraExplorerBarItem1,
            ultraExplorerBarItem2});
            ultraExplorerBarGroup1.Key = "MainGroup";
            ultraExplorerBarGroup1.Settings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Settings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup1.Text = "Отчеты системы";
            ultraExplorerBarGroup2.Expanded = false;
            ultraExplorerBarGroup2.Settings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup2.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup2.Settings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup2.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup2.Text = "Справочники";
            ultraExplorerBarItem3.Key = "b_Org_EGRUL";
            ultraExplorerBarItem3.Text = "ЕГРЮЛ";
            ultraExplorerBarItem4.Key = "b_IP_EGRIP";
            ultraExplorerBarItem4.Text = "ЕГРИП";
            ultraExplorerBarGroup3.Items.AddRange(new UltraExplorerBarItem[] {
            ultraExplorerBarItem3,
            ultraExplorerBarItem4});
            ultraExplorerBarGroup3.Text = "Единые государственные реестры";
            this.ebNavigation.Groups.AddRange(new UltraExplorerBarGroup[] {
            ultraExplorerBarGroup1,
            ultraExplorerBarGroup2,
            ultraExplorerBarGroup3});
            this.ebNavigation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ebNavigation.Location = new System.Drawing.Point(0, 0);
            this.ebNavigation.Name = "ebNavigation";
            this.ebNavigation.ShowDefaultContextMenu = false;
            this.ebNavigation.Size = new System.Drawing.Size(216, 472);
            this.ebNavigation.Style = UltraExplorerBarStyle.VisualStudio2005Toolbox;
            this.ebNavigation.TabIndex = 2;
            this.ebNavigation.ViewStyle = UltraExplorerBarViewStyle.Office2003;
            this.ebNavigation.ItemClick += new ItemClickEventHandler(this.ebNavigation_ItemClick);
            // 
            // ReportsNavigation
            // 
            this.Controls.Add(this.ebNavigation);
            this.Name = "ReportsNavigation";
            ((System.ComponentModel.ISupportInitialize)(this.ebNavigation)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
