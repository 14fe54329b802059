/*
 * OLAP error whose message says the named roll-up column could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateRollUpColumnException : OLAPException
    {
        public CannotCreateRollUpColumnException(string name)
            : base(string.Format("Не удалось создать столбец свертывания '{0}'.", name))
        {
        }
    }
}
