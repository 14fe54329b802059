/*
 * Navigation panel with one explorer-bar item for each kind of global constants. Checking an item
 * opens a view object for that page key, or reuses the one already open, and hands it to the
 * workplace through OnActiveItemChanged. The panel listens to the workplace so its check marks
 * follow the tabs: closing a page's view unchecks its item, and activating a page's tab brings the
 * panel forward and checks and activates the item. openedViewObjects is the shared state that ties
 * the three handlers together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.GlobalConstsUI.Properties;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;

namespace Garvefen.FM.Client.ViewObjects.GlobalConstsUI
{
    /// <summary>
    /// Панель навигации глобальных констант: по странице на каждый вид констант.
    /// </summary>
    public class GlobalConstsNavigation : BaseNavigationCtrl
    {
        /// <summary>
        /// Ключи страниц в порядке GlobalConstsTypes (Configuration, Configurable, Custom).
        /// </summary>
        private static readonly string[] pageKeys =
        {
            "976E81D7-AEA2-4e66-A583-9121B77D1324",
            "1F0EB52E-5A59-4a3c-BD58-0D5F02D9A235",
            "7B0506E4-5A8C-4c05-BC36-5A4FF0A3B471"
        };

        /// <summary>
        /// Besides being the caption, this string is the name passed to Workplace.SwitchTo, so
        /// renaming it changes which panel that call brings forward.
        /// </summary>
        private const string navigationCaption = "Глобальные константы";

        private UltraExplorerBar uebNavi;

        /// <summary>
        /// Открытые страницы по ключу.
        /// </summary>
        private readonly Dictionary<string, GlobalConstsViewObj> openedViewObjects = new Dictionary<string, GlobalConstsViewObj>();

        public GlobalConstsNavigation()
        {
            Caption = navigationCaption;
        }

        public override Image TypeImage16
        {
            get { return Resources.consts_161; }
        }

        public override Image TypeImage24
        {
            get { return Resources.consts_241; }
        }

        /// <summary>
        /// Наименование страницы констант вида constsType.
        /// </summary>
        public static string GetCaptionFromGlobalConstsTypes(GlobalConstsTypes constsType)
        {
            // InitializeComponent calls this with (GlobalConstsTypes)i for i = 0, 1, 2, matched to
            // pageKeys[i]. Any value other than the first two falls to default.
            switch (constsType)
            {
                case GlobalConstsTypes.Configuration:
                    return "Конфигурационные константы";
                case GlobalConstsTypes.Configurable:
                    return "Настраиваемые константы";
                default:
                    return "Пользовательские константы";
            }
        }

        public override void Initialize()
        {
            // The bar and its items are built first, and the item and workplace events are hooked
            // only after base.Initialize.
            InitializeComponent();
            base.Initialize();
            uebNavi.ItemCheckStateChanged += uebNavi_ItemCheckStateChanged;
            Workplace.ViewClosed += Workplace_ViewClosed;
            Workplace.ActiveWorkplaceWindowChanged += Workplace_ActiveWorkplaceWindowChanged;
        }

        /// <summary>
        /// Item i gets key pageKeys[i] and its caption from (GlobalConstsTypes)i, so the key array
        /// must keep the enum's order.
        /// </summary>
        private void InitializeComponent()
        {
            uebNavi = new UltraExplorerBar();
            UltraExplorerBarGroup group = new UltraExplorerBarGroup();
            group.Settings.HeaderVisible = DefaultableBoolean.False;
            for (int i = 0; i < pageKeys.Length; i++)
            {
                UltraExplorerBarItem item = new UltraExplorerBarItem();
                item.Key = pageKeys[i];
                item.Text = GetCaptionFromGlobalConstsTypes((GlobalConstsTypes)i);
                item.Settings.AppearancesSmall.Appearance.Image = Resources.consts_161;
                group.Items.Add(item);
            }
            uebNavi.Groups.Add(group);
            uebNavi.BorderStyle = UIElementBorderStyle.None;
            uebNavi.Dock = DockStyle.Fill;
            uebNavi.Name = "uebNavi";
            Controls.Add(uebNavi);
            Name = "GlobalConstsNavigation";
        }

        /// <summary>
        /// Отмеченная страница открывается (или становится активной уже открытая).
        /// </summary>
        private void uebNavi_ItemCheckStateChanged(object sender, ItemEventArgs e)
        {
            // Unchecking only changes the mark; it never closes the page.
            if (!e.Item.Checked)
                return;
            GlobalConstsViewObj viewObject;
            // A view object is built, initialized and loaded once per key, then cached. Checking
            // the item again reuses it without calling LoadData again.
            if (!openedViewObjects.TryGetValue(e.Item.Key, out viewObject))
            {
                viewObject = new GlobalConstsViewObj(e.Item.Key);
                viewObject.Workplace = Workplace;
                viewObject.Initialize();
                viewObject.LoadData();
                openedViewObjects.Add(e.Item.Key, viewObject);
            }
            OnActiveItemChanged(this, viewObject);
        }

        private void Workplace_ViewClosed(object sender, ViewContentEventArgs e)
        {
            // Remove returns false for views this panel did not open, so closing other views
            // leaves the bar alone. Unchecking the item lets the next check raise the event again
            // and create a fresh view object.
            if (openedViewObjects.Remove(e.Content.Key) && uebNavi.Groups[0].Items[e.Content.Key].Checked)
                uebNavi.Groups[0].Items[e.Content.Key].Checked = false;
        }

        /// <summary>
        /// Активна вкладка страницы констант: панель выходит вперед, страница отмечается.
        /// </summary>
        private void Workplace_ActiveWorkplaceWindowChanged(object sender, EventArgs e)
        {
            IViewContent content = Workplace.WorkplaceLayout.ActiveContent;
            // Tabs whose key is not one of the page keys are ignored.
            if (content == null || !uebNavi.Groups[0].Items.Exists(content.Key))
                return;
            // Only after the panel is switched to are the matching item's check mark and active
            // state set.
            Workplace.SwitchTo(navigationCaption);
            uebNavi.Groups[0].Items[content.Key].Checked = true;
            uebNavi.Groups[0].Items[content.Key].Active = true;
        }
    }
}
