namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Вид поступающей информации поставщика.
    /// </summary>
    public interface IDataKind
    {
        string SupplierCode { get; }
        string Code { get; }
        string Name { get; }
        ParamKindTypes ParamKind { get; }
    }
}
