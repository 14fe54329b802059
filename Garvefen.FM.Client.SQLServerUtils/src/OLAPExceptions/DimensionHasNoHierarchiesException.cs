/*
 * Parameterless OLAP error with a fixed message that the dimension has no hierarchies.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class DimensionHasNoHierarchiesException : OLAPException
    {
        public DimensionHasNoHierarchiesException()
            : base("У измерения нет иерархий.")
        {
        }
    }
}
