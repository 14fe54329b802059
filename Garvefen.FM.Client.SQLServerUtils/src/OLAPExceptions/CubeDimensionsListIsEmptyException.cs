/*
 * Parameterless OLAP error with a fixed message that the cube's dimension list is empty.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CubeDimensionsListIsEmptyException : OLAPException
    {
        public CubeDimensionsListIsEmptyException()
            : base("Список измерений куба пуст.")
        {
        }
    }
}
