using System.Collections.Generic;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common
{
    /// <summary>
    /// Коды доходов, которые показываются в сводном балансе отдельными строками, по группам, и их
    /// наименования
    /// </summary>
    public class BalanceIncomeParams
    {
        public BalanceIncomeParams()
        {
            TaxNotaxCodes = new List<string>();
            FreeSupplyCodes = new List<string>();
            IncomeWorkCodes = new List<string>();
            TaxNotaxNames = new Dictionary<string, string>();
            FreeSupplyNames = new Dictionary<string, string>();
            IncomeWorkNames = new Dictionary<string, string>();
        }

        /// <summary>
        /// Налоговые и неналоговые доходы
        /// </summary>
        public List<string> TaxNotaxCodes { get; private set; }

        public Dictionary<string, string> TaxNotaxNames { get; private set; }

        /// <summary>
        /// Безвозмездные поступления
        /// </summary>
        public List<string> FreeSupplyCodes { get; private set; }

        public Dictionary<string, string> FreeSupplyNames { get; private set; }

        /// <summary>
        /// Доходы от приносящей доход деятельности
        /// </summary>
        public List<string> IncomeWorkCodes { get; private set; }

        public Dictionary<string, string> IncomeWorkNames { get; private set; }
    }
}
