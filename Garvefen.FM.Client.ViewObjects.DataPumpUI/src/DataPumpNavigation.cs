/*
 * Provides the navigation panel for the data pump section: an explorer bar with one item keyed by
 * a fixed GUID string. Checking that item either selects an already opened view with the same key
 * or builds a DataPumpsListUI for that key and hands it to the base through OnActiveItemChanged.
 * Two workplace handlers keep the panel in step with the windows: closing the list view unchecks
 * the active item, and activating a window whose key matches an item switches to this section and
 * checks that item. Initialize must run before use, since it builds the bar and attaches these
 * handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.Common.Forms;
using Garvefen.FM.Common;
using Garvefen.FM.Client.Common.Gui;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
	/// <summary>
    /// Navigation ctrl DataPump
	/// </summary>
	public class DataPumpNavigation : BaseNavigationCtrl
    {
        /// <summary>
        /// Экземпляр навигации
        /// </summary>
        private static DataPumpNavigation instance;

        /// <summary>
        /// Экземпляр навигации
        /// </summary>
        internal static DataPumpNavigation Instance
        {
            get
            {
                // An instance is created only on first access. Because the constructor also
                // assigns the field, this returns the most recently constructed navigation, not
                // only the one made here.
                if (instance == null)
                {
                    instance = new DataPumpNavigation();
                }
                return DataPumpNavigation.instance;
            }
        }

		/// <summary>
		/// Конструктор навигации
		/// </summary>
        public DataPumpNavigation()
		{
            // Each new object replaces the static instance, so Instance always returns the latest
            // one constructed.
            instance = this;
			this.Caption = "Закачка данных";
		}

        /// <summary>
        /// Иконка опералблока
        /// </summary>
        public override Image TypeImage16
        {
            get { return Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.pump_DataPump_16; }
        }

        /// <summary>
        /// Иконка опералблока
        /// </summary>
        public override Image TypeImage24
        {
            get { return Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.pump_DataPump_24; }
        }

		/// <summary>
		/// Функция инициализации объекта представления
		/// </summary>
		public override void Initialize()
		{
            // InitializeComponent creates uebNavi, so it must run before the handler subscription
            // below, which would otherwise fail on a null field.
            InitializeComponent();
            this.uebNavi.ItemCheckStateChanged += new ItemCheckStateChangedEventHandler(uebNavi_ItemCheckStateChanged);
            Workplace.ViewClosed += new ViewContentEventHandler(Workplace_ViewClosed);
            Workplace.ActiveWorkplaceWindowChanged +=new EventHandler(Workplace_ActiveWorkplaceWindowChanged);
			base.Initialize();
            InfragisticsRusification.LocalizeAll();
		}

        void Workplace_ActiveWorkplaceWindowChanged(object sender, EventArgs e)
        {
            // With no active content there is no key to match, so the panel is left as it is.
            if (Workplace.WorkplaceLayout.ActiveContent == null)
            {
                return;
            }
            // The active content is cast to BaseViewObj, so it must be one. Its Key is looked up
            // among the items of the only group.
            string pumpKey = ((BaseViewObj)Workplace.WorkplaceLayout.ActiveContent).Key;
            if (uebNavi.Groups[0].Items.Exists(pumpKey))
            {
                Workplace.SwitchTo("Закачка данных", new object[] { });
                // When nothing is checked, the section is still switched to, but no item gets
                // checked.
                if (uebNavi.CheckedItem == null)
                {
                    return;
                }
                // Setting Checked raises ItemCheckStateChanged. When an opened content with this
                // key is found, that handler selects its window instead of creating a second view.
                if (pumpKey != uebNavi.CheckedItem.Key)
                {
                    uebNavi.Groups[0].Items[pumpKey].Checked = true;
                    uebNavi.Groups[0].Items[pumpKey].Active = true;
                }
            }
        }

        /// <summary>
        /// Обработка события закрытия области
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        void Workplace_ViewClosed(object sender, ViewContentEventArgs e)
        {
            //если закрыли список закачек, то снимаем выделение в навигационной панели
            if ("DC76123D-734A-4541-B956-865413451545" == e.Content.Key &&
                uebNavi.ActiveItem != null)
            {
                // Unchecking raises the check-state handler, but that handler acts only on checked
                // items, so no view is opened.
                uebNavi.ActiveItem.Checked = false;
            }
        }

        /// <summary>
        /// Обработка выбора итема в навигационной панели
        /// </summary>
        /// <param name="sender">Инициатор события</param>
        /// <param name="e">Параметры события</param>
        void uebNavi_ItemCheckStateChanged(object sender, ItemEventArgs e)
        {
            // Transitions to unchecked are ignored here.
            if (e.Item.Checked)
            {
                // An opened view with the item's key is reused: its window is brought forward and
                // the method returns.
                IViewContent content = Garvefen.FM.Client.Workplace.Gui.WorkplaceSingleton.Workplace.GetOpenedContent(e.Item.Key);
                if (content != null)
                {
                    content.WorkplaceWindow.SelectWindow();
                    return;
                }
                // The new list view receives the item key and the workplace before it is
                // initialized, and only then is it passed on as the active item.
                DataPumpsListUI viewCtrl = new DataPumpsListUI(e.Item.Key);
                viewCtrl.Workplace = Workplace;
                viewCtrl.Initialize();
                base.OnActiveItemChanged(this, viewCtrl);
            }
        }

		/// <summary>
		/// Производит очистку ресурсов используемых объектом представления.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ueNaviGroup = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ueLastEditsNaviItem = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this.uebNavi = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            ((System.ComponentModel.ISupportInitialize)(this.uebNavi)).BeginInit();
            this.SuspendLayout();
            // 
            // uebNavi
            // 
            this.uebNavi.AcceptsFocus = Infragistics.Win.DefaultableBoolean.True;
            this.uebNavi.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.uebNavi.Dock = System.Windows.Forms.DockStyle.Fill;
            ueLastEditsNaviItem.Key = "DC76123D-734A-4541-B956-865413451545";
            appearance4.Image = global::Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources.pump_DataPump_16; 
            ueLastEditsNaviItem.Settings.AppearancesSmall.Appearance = appearance4;
            ueLastEditsNaviItem.Text = "Закачки данных";
            ueNaviGroup.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] { ueLastEditsNaviItem });
            ueNaviGroup.Text = "New Group";
            this.uebNavi.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] { ueNaviGroup });
            this.uebNavi.GroupSettings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
            this.uebNavi.GroupSettings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
            this.uebNavi.GroupSettings.BorderStyleItemArea = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.uebNavi.GroupSettings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            this.uebNavi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.uebNavi.ItemSettings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Disabled;
            this.uebNavi.ItemSettings.AllowDragMove = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.Disabled;
            this.uebNavi.Location = new System.Drawing.Point(0, 0);
            this.uebNavi.Name = "uebNavi";
            this.uebNavi.ShowDefaultContextMenu = false;
            this.uebNavi.Size = new System.Drawing.Size(221, 472);
            this.uebNavi.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.OutlookNavigationBar;
            this.uebNavi.TabIndex = 0;
            this.uebNavi.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Outlook;
            // 
            // DataPumpNavigation
            // 
            this.Controls.Add(this.uebNavi);
            this.Name = "DataPumpNavigation";
            this.Size = new System.Drawing.Size(221, 472);
            ((System.ComponentModel.ISupportInitialize)(this.uebNavi)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
        public override void Customize()
        {
            // The designer container is customized before the base customization runs.
            ComponentCustomizer.CustomizeInfragisticsComponents(components);
            base.Customize();
        }

        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar uebNavi;
        private System.ComponentModel.IContainer components;
	}
}
