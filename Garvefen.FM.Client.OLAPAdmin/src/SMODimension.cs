namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Измерение из патча в PropertyGrid.
    /// </summary>
    public class SMODimension : SMOBaseObject
    {
        public SMODimension(AMODimension amoObject)
            : base(amoObject)
        {
        }
    }
}
