namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Обслуживание долга (f_S_ServiceDebt).
    /// </summary>
    public class F_S_ServiceDebt : DebtorBookFactBase
    {
    }
}
