/*
 * OLAP error whose message says the name column of the named attribute could not be set.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotSetAttributeNameColumnException : OLAPException
    {
        public CannotSetAttributeNameColumnException(string name)
            : base(string.Format("Не удалось задать столбец имени атрибута '{0}'.", name))
        {
        }
    }
}
