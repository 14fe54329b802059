// Stand-in written for this project: the transfer of data from the budget system ("Бюджет"),
// which cannot be had here. The stand-in server keeps those data in its own tables
// (f_D_IncomesData, f_R_BudgetData, f_S_Plan ...), so there is nothing to fetch.
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Для какого расчета переносятся данные.
    /// </summary>
    public enum BudgetTransfertOption
    {
        /// <summary>Расчет объема заимствований</summary>
        VolumeHoldings
    }

    /// <summary>
    /// Перенос данных из системы "Бюджет" в таблицы схемы.
    /// </summary>
    public class BudgetTransfert
    {
        private readonly IScheme scheme;

        public BudgetTransfert(IScheme scheme)
        {
            this.scheme = scheme;
        }

        /// <summary>
        /// Данные системы "Бюджет" уже стоят в таблицах схемы: переносить нечего.
        /// </summary>
        public void TransfertData(int incomesVariant, int outcomesVariant, int borrowVariant, int sourceID, int budgetLevel,
            decimal euroRate, decimal dollarRate, BudgetTransfertOption option, IClassifiersProtocol protocol)
        {
        }
    }
}
