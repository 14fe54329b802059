/*
 * OLAP error whose message says the named relation could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateRelationException : OLAPException
    {
        public CannotCreateRelationException(string name)
            : base(string.Format("Не удалось создать связь '{0}'.", name))
        {
        }
    }
}
