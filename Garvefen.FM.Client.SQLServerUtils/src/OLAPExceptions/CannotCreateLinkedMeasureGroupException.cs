/*
 * OLAP error whose message says the named linked measure group could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateLinkedMeasureGroupException : OLAPException
    {
        public CannotCreateLinkedMeasureGroupException(string name)
            : base(string.Format("Не удалось создать связанную группу мер '{0}'.", name))
        {
        }
    }
}
