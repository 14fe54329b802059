/*
 * OLAP error whose message says the named dimension could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateDimensionException : OLAPException
    {
        public CannotCreateDimensionException(string name)
            : base(string.Format("Не удалось создать измерение '{0}'.", name))
        {
        }
    }
}
