/*
 * Two-member selector, YTM or CurrPrice, with implicit values 0 and 1.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations
{
    public enum CalculatedValue
    {
        YTM,

        CurrPrice
    }
}
