/*
 * OLAP error saying the named measure of the named measure group could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CantCreateMeasureException : OLAPException
    {
        public CantCreateMeasureException(string measure, string measureGroup)
            : base(string.Format("Не удалось создать меру '{0}' группы мер '{1}'.", measure, measureGroup))
        {
        }
    }
}
