using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls
{
    /// <summary>
    /// Представление классификатора: тулбары фильтров ("utbFilters") и выбора задачи ("SelectTask"),
    /// грид записей (ugeCls) и закладки детализаций (utcDetails, скрыты, пока их нет).
    /// </summary>
    public class BaseClsView : BaseView
    {
        public UltraGridEx ugeCls;
        public UltraToolbarsManager utbToolbarManager;
        public UltraTabControl utcDetails;
        /// <summary>Закладки данных классификатора; у этого представления одна таблица записей, закладок нет.</summary>
        public UltraTabControl utcDataCls = new UltraTabControl();

        public BaseClsView()
        {
            ugeCls = new UltraGridEx();
            ugeCls.Name = "ugeCls";
            ugeCls.Dock = DockStyle.Fill;
            utcDetails = new UltraTabControl();
            utcDetails.Name = "utcDetails";
            utcDetails.Dock = DockStyle.Bottom;
            utcDetails.Visible = false;
            Controls.Add(ugeCls);
            Controls.Add(utcDetails);
            utbToolbarManager = new UltraToolbarsManager();
            utbToolbarManager.DockWithinContainer = this;
            // Места для кнопок фильтров и выбора задачи; пустые скрыты.
            utbToolbarManager.Toolbars.AddToolbar("utbFilters").Visible = false;
            utbToolbarManager.Toolbars.AddToolbar("SelectTask").Visible = false;
        }
    }
}
