/*
 * OLAP error whose message says the named measure group has no dimensions.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class MeasureGroupHasNoDimensionsException : OLAPException
    {
        public MeasureGroupHasNoDimensionsException(string name)
            : base(string.Format("У группы мер '{0}' нет измерений.", name))
        {
        }
    }
}
