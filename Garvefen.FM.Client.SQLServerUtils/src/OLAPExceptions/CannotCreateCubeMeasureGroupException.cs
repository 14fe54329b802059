/*
 * OLAP error whose message says the named measure group could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateCubeMeasureGroupException : OLAPException
    {
        public CannotCreateCubeMeasureGroupException(string name)
            : base(string.Format("Не удалось создать группу мер '{0}'.", name))
        {
        }
    }
}
