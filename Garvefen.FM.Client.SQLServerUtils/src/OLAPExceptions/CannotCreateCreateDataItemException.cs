/*
 * OLAP error whose message says the named data item could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateCreateDataItemException : OLAPException
    {
        public CannotCreateCreateDataItemException(string name)
            : base(string.Format("Не удалось создать элемент данных '{0}'.", name))
        {
        }
    }
}
