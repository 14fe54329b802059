/*
 * Shows a reference grid limited to the budget remainder rows of the current variant and funding
 * source, and adds a toolbar button that runs the plan result calculation; the navigation
 * singleton supplies both filter values whenever the rows are loaded.
 */
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.Workplace.Services;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Balance
{
    /// <summary>
    /// Остатки средств бюджета по годам текущего варианта ИФ; кнопка расчета
    /// (CalculatePlanResultCommand) рассчитывает их заново.
    /// </summary>
    public class BalanceUI : ReferenceUI
    {
        public BalanceUI(IEntity entity)
            : base(entity)
        {
        }

        /// <summary>
        /// Runs the base initialization first, then attaches the calculation command to the first
        /// toolbar of utmMain with a calculator icon.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            CommandService.AttachToolbarTool(new CalculatePlanResultCommand(), vo.ugeCls.utmMain.Toolbars[0])
                .SharedProps.AppearancesSmall.Appearance.Image = Resources.ru.calculator;
        }

        /// <summary>Строки текущего варианта и источника.</summary>
        protected override IDataUpdater GetActiveUpdater(int? parentID, out string filterStr)
        {
            // The same filter text is handed back through filterStr, so the caller sees the
            // condition that the two parameters below are bound to, in that order.
            filterStr = "RefSVariant = ? and SourceID = ?";
            return ActiveDataObj.GetDataUpdater(filterStr, null,
                new DbParameterDescriptor("RefSVariant", FinSourcePlanningNavigation.Instance.CurrentVariantID),
                new DbParameterDescriptor("SourceID", FinSourcePlanningNavigation.Instance.CurrentSourceID));
        }
    }
}
