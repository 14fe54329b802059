/*
 * OLAP error whose message says the named hierarchy could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateHierarchyException : OLAPException
    {
        public CannotCreateHierarchyException(string name)
            : base(string.Format("Не удалось создать иерархию '{0}'.", name))
        {
        }
    }
}
