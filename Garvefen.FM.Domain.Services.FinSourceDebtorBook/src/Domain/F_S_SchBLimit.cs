namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Предельные объемы долга (f_S_SchBLimit).
    /// </summary>
    public class F_S_SchBLimit : DebtorBookFactBase
    {
    }
}
