/*
 * Parameterless OLAP error with a fixed message that the cube has no measure groups.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CubeHasNoMeasureGroupsException : OLAPException
    {
        public CubeHasNoMeasureGroupsException()
            : base("У куба нет групп мер.")
        {
        }
    }
}
