namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Кредиты полученные (f_S_SchBCreditincome).
    /// </summary>
    public class F_S_SchBCreditincome : DebtorBookCreditFactBase
    {
    }
}
