/*
 * Parameterless OLAP error with a fixed message that no multidimensional database description was
 * given.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class DatabaseInfoIsNullException : OLAPException
    {
        public DatabaseInfoIsNullException()
            : base("Не задано описание многомерной базы.")
        {
        }
    }
}
