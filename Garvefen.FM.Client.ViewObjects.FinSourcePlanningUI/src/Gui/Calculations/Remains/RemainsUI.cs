using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Balance;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.Remains
{
    /// <summary>
    /// Расчет остатков средств бюджета: распределение прогнозируемого профицита (дефицита) бюджета
    /// и остатков средств по годам (f_S_RemainsDesign).
    /// </summary>
    public class RemainsUI : BalanceUI
    {
        public RemainsUI(IEntity entity)
            : base(entity)
        {
        }
    }
}
