/*
 * Gives the balance's fixed rows consecutive numbers in declaration order.
 */
namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common
{
    /// <summary>
    /// Постоянные строки сводного баланса (колонка Index)
    /// </summary>
    public enum FixedRowIndex
    {
        /// <summary>
        /// Counting starts at 1 and each next member adds one, so TotalIncomes is 13 and
        /// FundingSourceData is 17. Inserting a member renumbers every member after it.
        /// </summary>
        Incomes = 1,
        TaxNoTax,
        IncomeCode,
        FreeSupply,
        IncomeWork,
        IntergovernmentalTransfers,
        BudgetDotation,
        RegionRegionalFund,
        SettlementsRegionalFund,
        BudgetSubsidy,
        BudgetSubvention,
        OtherBudgetTransferts,
        TotalIncomes,
        Charges,
        Deficit,
        Gap,
        FundingSourceData
    }
}
