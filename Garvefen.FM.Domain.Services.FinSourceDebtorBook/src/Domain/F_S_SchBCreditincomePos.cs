namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Кредиты поселений (f_S_SchBCreditincomePos).
    /// </summary>
    public class F_S_SchBCreditincomePos : DebtorBookCreditFactBase
    {
    }
}
