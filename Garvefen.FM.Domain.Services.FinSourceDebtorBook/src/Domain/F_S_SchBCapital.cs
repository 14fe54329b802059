namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Ценные бумаги (f_S_SchBCapital).
    /// </summary>
    public class F_S_SchBCapital : DebtorBookFactBase
    {
    }
}
