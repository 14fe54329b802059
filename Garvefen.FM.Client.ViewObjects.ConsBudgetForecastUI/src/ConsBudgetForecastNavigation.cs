/*
 * Builds an explorer bar with a single headerless group of three items and turns checking an item
 * into showing its view. Views are created on first check, initialized against the panel's
 * Workplace, and cached in openedViews by item key, so checking an item again reuses the open
 * view. When the workplace closes a view, its cache entry is removed, which ties the cache's life
 * to the open tabs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI
{
    /// <summary>
    /// Панель модуля "Прогноз консолидированного бюджета": сводный баланс, прогноз доходов на год и
    /// предварительный прогноз; каждый пункт открывает одну вкладку
    /// </summary>
    public class ConsBudgetForecastNavigation : BaseNavigationCtrl
    {
        internal const string BalanceKey = "ConsBudgetForecast.Balance";
        internal const string IncomesYearPlanKey = "ConsBudgetForecast.IncomesYearPlan";
        internal const string PriorForecastKey = "ConsBudgetForecast.PriorForecast";

        private readonly Dictionary<string, BaseViewObj> openedViews = new Dictionary<string, BaseViewObj>();
        private UltraExplorerBar uebForecast;

        public ConsBudgetForecastNavigation()
        {
            Caption = "Прогноз консолидированного бюджета";
        }

        public override void Initialize()
        {
            uebForecast = new UltraExplorerBar();
            uebForecast.Name = "uebForecast";
            uebForecast.Dock = DockStyle.Fill;
            UltraExplorerBarGroup group = new UltraExplorerBarGroup();
            group.Key = "ConsBudgetForecast";
            group.Text = Caption;
            group.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            group.Items.AddRange(new UltraExplorerBarItem[] {
                NewItem(BalanceKey, "Сводный баланс бюджета"),
                NewItem(IncomesYearPlanKey, "Прогноз доходов КБС и МО на год"),
                NewItem(PriorForecastKey, "Предварительный прогноз") });
            uebForecast.Groups.Add(group);
            Controls.Add(uebForecast);
            base.Initialize();
            uebForecast.ItemCheckStateChanged += uebForecast_ItemCheckStateChanged;
            Workplace.ViewClosed += Workplace_ViewClosed;
        }

        private static UltraExplorerBarItem NewItem(string key, string text)
        {
            UltraExplorerBarItem item = new UltraExplorerBarItem();
            item.Key = key;
            item.Text = text;
            return item;
        }

        private void uebForecast_ItemCheckStateChanged(object sender, ItemEventArgs e)
        {
            // Unchecking an item does nothing; only a check opens or activates a view.
            if (!e.Item.Checked)
                return;
            BaseViewObj view;
            if (!openedViews.TryGetValue(e.Item.Key, out view))
            {
                // Any key other than the balance and year-plan keys gets the preliminary forecast
                // view.
                switch (e.Item.Key)
                {
                    case BalanceKey:
                        view = new BalanceUI(e.Item.Key);
                        break;
                    case IncomesYearPlanKey:
                        view = new IncomesYearPlanUI(e.Item.Key);
                        break;
                    default:
                        view = new PriorForecastUI(e.Item.Key);
                        break;
                }
                // Workplace must be set before Initialize, because the views read the active
                // scheme from it while initializing.
                view.Workplace = Workplace;
                view.Initialize();
                openedViews.Add(e.Item.Key, view);
            }
            // The active-item notification is sent for cached views too, not only for newly
            // created ones.
            OnActiveItemChanged(this, view);
        }

        private void Workplace_ViewClosed(object sender, ViewContentEventArgs e)
        {
            // Remove returns false for views this panel did not open, so those closings are
            // ignored. For its own views, the cached entry is dropped so the next check builds a
            // new one. The item is unchecked only when it is the one currently checked.
            if (openedViews.Remove(e.Content.Key) && uebForecast.CheckedItem != null && uebForecast.CheckedItem.Key == e.Content.Key)
                uebForecast.CheckedItem.Checked = false;
        }
    }
}
