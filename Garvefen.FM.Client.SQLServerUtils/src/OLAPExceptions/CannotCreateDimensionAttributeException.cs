/*
 * OLAP error whose message says the named attribute could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateDimensionAttributeException : OLAPException
    {
        public CannotCreateDimensionAttributeException(string name)
            : base(string.Format("Не удалось создать атрибут '{0}'.", name))
        {
        }
    }
}
