/*
 * OLAP error naming a measure group and the dimension that was not found in it.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotFindMeasureGroupDimensionException : OLAPException
    {
        public CannotFindMeasureGroupDimensionException(string measureGroup, string dimension)
            : base(string.Format("В группе мер '{0}' не найдено измерение '{1}'.", measureGroup, dimension))
        {
        }
    }
}
