/*
 * Narrows the income-credit screen to budget credits: new rows get RefSTypeCredit 1, and the data
 * query keeps only rows of that type.
 */
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits.CreditIncomes
{
    /// <summary>
    /// Предоставленные БЮДЖЕТОМ РФ бюджетные кредиты
    /// </summary>
    public class BudgetCredit : CreditIncomeUI
    {
        public BudgetCredit(IFinSourceBaseService service, string key)
            : base(service, key)
        {
        }

        public override void SetTaskId(ref UltraGridRow row)
        {
            // The type is written before the base call runs, so the row already carries it then.
            row.Cells["RefSTypeCredit"].Value = 1; //определяет вид кредита бюджет = 1            
            base.SetTaskId(ref row);            
        }

        protected override void AddFilter()
        {            
            // Appended with a leading "and", so dataQuery must already hold a condition;
            // OrganizationCredit adds the complement.
            this.dataQuery += " and RefSTypeCredit = 1";
        }
    }
}
