/*
 * OLAP error whose message says the named cube could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateCubeException : OLAPException
    {
        public CannotCreateCubeException(string name)
            : base(string.Format("Не удалось создать куб '{0}'.", name))
        {
        }
    }
}
