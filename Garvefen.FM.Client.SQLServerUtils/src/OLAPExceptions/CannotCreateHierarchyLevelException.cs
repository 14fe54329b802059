/*
 * OLAP error whose message says the named hierarchy level could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateHierarchyLevelException : OLAPException
    {
        public CannotCreateHierarchyLevelException(string name)
            : base(string.Format("Не удалось создать уровень иерархии '{0}'.", name))
        {
        }
    }
}
