/*
 * Parameterless OLAP error with a fixed message that the cube's measure group list is empty.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CubeMeasureGroupsListIsEmptyException : OLAPException
    {
        public CubeMeasureGroupsListIsEmptyException()
            : base("Список групп мер куба пуст.")
        {
        }
    }
}
