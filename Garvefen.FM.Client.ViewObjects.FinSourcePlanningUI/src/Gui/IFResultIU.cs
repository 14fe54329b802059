using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui
{
    /// <summary>
    /// Результаты по источникам финансирования текущего варианта ИФ (f_S_Plan: прогноз, оценка и
    /// факт по кодам ИФ и годам), в том числе средства от продажи акций; их читают расчеты объема
    /// заимствований и остатков средств бюджета.
    /// </summary>
    public class IFResultIU : ReferenceUI
    {
        public IFResultIU(IEntity entity)
            : base(entity)
        {
        }

        /// <summary>Новая запись - текущего варианта и источника.</summary>
        public override void SetTaskId(ref UltraGridRow row)
        {
            row.Cells["RefSVariant"].Value = FinSourcePlanningNavigation.Instance.CurrentVariantID;
            row.Cells["SourceID"].Value = FinSourcePlanningNavigation.Instance.CurrentSourceID;
        }

        /// <summary>Строки текущего варианта и источника.</summary>
        protected override IDataUpdater GetActiveUpdater(int? parentID, out string filterStr)
        {
            filterStr = "RefSVariant = ? and SourceID = ?";
            return ActiveDataObj.GetDataUpdater(filterStr, null,
                new DbParameterDescriptor("RefSVariant", FinSourcePlanningNavigation.Instance.CurrentVariantID),
                new DbParameterDescriptor("SourceID", FinSourcePlanningNavigation.Instance.CurrentSourceID));
        }
    }
}
