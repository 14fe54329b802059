namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// База данных из патча в PropertyGrid.
    /// </summary>
    public class SMODatabase : SMOBaseObject
    {
        public SMODatabase(AMODatabase amoObject)
            : base(amoObject)
        {
        }
    }
}
