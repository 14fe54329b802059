namespace Garvefen.FM.ServerLibrary.FinSourcePlanning
{
    /// <summary>
    /// Вид долгового обязательства; у кредитов - значение RefSTypeCredit.
    /// </summary>
    public enum CreditsTypes
    {
        /// <summary>
        /// Бюджетные кредиты полученные
        /// </summary>
        BudgetIncoming = 1,
        /// <summary>
        /// Кредиты от кредитных организаций
        /// </summary>
        OrganizationIncoming = 0,
        /// <summary>
        /// Гарантии
        /// </summary>
        Guarantees = 2,
        /// <summary>
        /// Гарантии с риском исполнения
        /// </summary>
        RiskGuarantees,
        /// <summary>
        /// Ценные бумаги
        /// </summary>
        Bonds,
        /// <summary>
        /// Бюджетные кредиты другим бюджетам
        /// </summary>
        Credit,
        /// <summary>
        /// Бюджетные ссуды
        /// </summary>
        Loan,
        /// <summary>
        /// Бюджетные кредиты юридическим лицам
        /// </summary>
        CreditOrgan,
        /// <summary>
        /// Бюджетные кредиты физическим лицам
        /// </summary>
        CreditPerson
    }
}
