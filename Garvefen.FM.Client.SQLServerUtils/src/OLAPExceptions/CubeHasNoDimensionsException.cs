/*
 * Parameterless OLAP error with a fixed message that the cube has no dimensions.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CubeHasNoDimensionsException : OLAPException
    {
        public CubeHasNoDimensionsException()
            : base("У куба нет измерений.")
        {
        }
    }
}
