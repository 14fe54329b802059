namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Представление источника данных из патча в PropertyGrid.
    /// </summary>
    public class SMODSV : SMOBaseObject
    {
        public SMODSV(AMODSV amoObject)
            : base(amoObject)
        {
        }
    }
}
