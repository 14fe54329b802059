/*
 * OLAP error whose message is just the passed text, with nothing added.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateDatabaseException : OLAPException
    {
        public CannotCreateDatabaseException(string name)
            : base(string.Format("{0}", name))
        {
        }
    }
}
