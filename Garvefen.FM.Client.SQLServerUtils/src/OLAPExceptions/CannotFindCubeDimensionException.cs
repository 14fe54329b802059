/*
 * OLAP error naming a cube and the dimension that was not found in it.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotFindCubeDimensionException : OLAPException
    {
        public CannotFindCubeDimensionException(string cube, string dimension)
            : base(string.Format("В кубе '{0}' не найдено измерение '{1}'.", cube, dimension))
        {
        }
    }
}
