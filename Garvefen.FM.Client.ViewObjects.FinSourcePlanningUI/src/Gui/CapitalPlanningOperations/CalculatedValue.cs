/*
 * Four-member selector; explicit values 0 to 3 keep each member's number fixed even if reordered.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalPlanningOperations
{
    public enum CalculatedValue
    {
        CouponR = 0,

        YTM = 1,

        CurrPriceRur = 2,

        CurrPricePercent = 3

    }
}
