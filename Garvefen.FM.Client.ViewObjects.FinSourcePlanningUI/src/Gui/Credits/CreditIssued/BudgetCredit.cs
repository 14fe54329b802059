/*
 * Issued-credit screen narrowed to budget credits. New rows get RefSTypeCredit =
 * CreditsTypes.Credit before the base task setup, and the data query gets the same condition, so
 * rows created here match the screen's own filter.
 */
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CreditIssued;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits.CreditIssued
{
    /// <summary>
    /// Бюджетные кредиты, предоставленные другим бюджетам
    /// </summary>
    public class BudgetCredit : CreditIssuedUI
    {
        public BudgetCredit(IFinSourceBaseService service, string key)
            : base(service, key)
        {
        }

        public override void SetTaskId(ref UltraGridRow row)
        {
            row.Cells["RefSTypeCredit"].Value = (int)CreditsTypes.Credit;
            base.SetTaskId(ref row);
        }

        protected override void AddFilter()
        {
            dataQuery += " and RefSTypeCredit = " + (int)CreditsTypes.Credit;
        }
    }
}
