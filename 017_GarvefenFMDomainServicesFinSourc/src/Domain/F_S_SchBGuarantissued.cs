namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Долговая книга: Гарантии предоставленные (f_S_SchBGuarantissued).
    /// </summary>
    public class F_S_SchBGuarantissued : DebtorBookGuaranteeFactBase
    {
    }
}
