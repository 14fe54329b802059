namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Структура долга (f_S_StructureDebt).
    /// </summary>
    public class F_S_StructureDebt : DebtorBookFactBase
    {
    }
}
