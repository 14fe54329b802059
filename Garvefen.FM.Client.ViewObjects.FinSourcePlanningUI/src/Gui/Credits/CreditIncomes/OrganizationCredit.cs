/*
 * Narrows the income-credit screen to organization credits: new rows get RefSTypeCredit 0, while
 * the data query keeps every row whose type is not 1.
 */
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits.CreditIncomes;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Credits.CreditIncomes
{
    /// <summary>
    /// Предоставленные ОРГАНИЗАЦИЯМ бюджетные кредиты
    /// </summary>
    public class OrganizationCredit : CreditIncomeUI
    {
        public OrganizationCredit(IFinSourceBaseService service, string key)
            : base(service, key)
        {
        }

        public override void SetTaskId(ref UltraGridRow row)
        {
            // New rows always get 0, although the filter below also shows rows of any type other
            // than 0 and 1.
            row.Cells["RefSTypeCredit"].Value = 0; //определяет вид кредита организации = 0
            base.SetTaskId(ref row);
        }

        #region Фильтрация

        protected override void AddFilter()
        {
            // This is the complement of the BudgetCredit filter, so the two screens split rows
            // into type 1 and every other value.
            this.dataQuery += " and RefSTypeCredit <> 1";             
        }

        #endregion Фильтрация
    }
}
