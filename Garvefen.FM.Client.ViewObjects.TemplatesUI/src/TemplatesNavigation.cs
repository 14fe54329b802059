/*
 * Provides the Templates navigation panel with a single explorer-bar item. Checking that item
 * creates the WEB-document templates page once, initializes it and passes it on through
 * OnActiveItemChanged. Workplace answers that by opening or selecting the page's tab. When the
 * workplace closes that tab, the reference is dropped and the item unchecked, so the next check
 * builds a fresh page.
 */
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI
{
    /// <summary>
    /// Панель "Шаблоны": подкаталоги шаблонов; выбранный открывается вкладкой.
    /// </summary>
    public class TemplatesNavigation : BaseNavigationCtrl
    {
        private const string webDocumentsKey = "WebDocumentsTemplates";
        private UltraExplorerBar uebTemplates;
        private TemplatestUIBase openedViewObject;

        public TemplatesNavigation()
        {
            Caption = "Шаблоны";
        }

        public override Image TypeImage16
        {
            get { return Properties.Resources.templates_16; }
        }

        public override Image TypeImage24
        {
            get { return Properties.Resources.templates_24; }
        }

        public override void Initialize()
        {
            UltraExplorerBarGroup group = new UltraExplorerBarGroup();
            // The group header is hidden, so the panel shows just the item list.
            group.Settings.HeaderVisible = DefaultableBoolean.False;
            UltraExplorerBarItem item = new UltraExplorerBarItem();
            item.Key = webDocumentsKey;
            item.Text = "WEB-документы";
            item.Settings.AppearancesSmall.Appearance.Image = Properties.Resources.templates_16;
            group.Items.AddRange(new UltraExplorerBarItem[] { item });
            uebTemplates = new UltraExplorerBar();
            uebTemplates.Dock = DockStyle.Fill;
            uebTemplates.Groups.AddRange(new UltraExplorerBarGroup[] { group });
            Controls.Add(uebTemplates);
            base.Initialize();
            uebTemplates.ItemCheckStateChanged += uebTemplates_ItemCheckStateChanged;
            // Workplace must already be set here; AddNavigation assigns it before calling
            // Initialize.
            Workplace.ViewClosed += Workplace_ViewClosed;
        }

        private void uebTemplates_ItemCheckStateChanged(object sender, ItemEventArgs e)
        {
            // Unchecking, including the one done in Workplace_ViewClosed, raises this event too
            // and is ignored.
            if (!e.Item.Checked)
                return;
            // The page is kept while its tab is open, so checking again reselects the existing tab
            // instead of opening a second one.
            if (openedViewObject == null)
            {
                openedViewObject = new WebDocumentsTemplatesUI(e.Item.Key);
                openedViewObject.Workplace = Workplace;
                openedViewObject.Initialize();
            }
            OnActiveItemChanged(this, openedViewObject);
        }

        private void Workplace_ViewClosed(object sender, ViewContentEventArgs e)
        {
            // Only the closing of this panel's own page matters; tabs of other modules pass
            // through.
            if (openedViewObject == e.Content)
            {
                openedViewObject = null;
                uebTemplates.Groups[0].Items[webDocumentsKey].Checked = false;
            }
        }
    }
}
