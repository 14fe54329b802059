using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredit
{
    /// <summary>
    /// Класс для расчетов замены займа кредитом; расчеты ведет само представление
    /// (LoanToCreditUI), класс держит схему, на которой они ведутся
    /// </summary>
    public class LoanToCreditService
    {
        public LoanToCreditService(IScheme scheme)
        {
            Scheme = scheme;
        }

        /// <summary>
        /// Схема
        /// </summary>
        public IScheme Scheme { get; private set; }
    }
}
