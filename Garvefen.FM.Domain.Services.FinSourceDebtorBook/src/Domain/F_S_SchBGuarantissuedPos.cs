namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Гарантии поселений (f_S_SchBGuarantissuedPos).
    /// </summary>
    public class F_S_SchBGuarantissuedPos : DebtorBookGuaranteeFactBase
    {
    }
}
