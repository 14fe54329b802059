namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Контроль долга (f_S_ContrDebt).
    /// </summary>
    public class F_S_ContrDebt : DebtorBookFactBase
    {
    }
}
