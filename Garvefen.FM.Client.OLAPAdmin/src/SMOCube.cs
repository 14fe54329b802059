namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Куб из патча в PropertyGrid.
    /// </summary>
    public class SMOCube : SMOBaseObject
    {
        public SMOCube(AMOCube amoObject)
            : base(amoObject)
        {
        }
    }
}
