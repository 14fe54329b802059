/*
 * OLAP error whose message says the named cube dimension could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateCubeDimensionException : OLAPException
    {
        public CannotCreateCubeDimensionException(string name)
            : base(string.Format("Не удалось создать измерение куба '{0}'.", name))
        {
        }
    }
}
