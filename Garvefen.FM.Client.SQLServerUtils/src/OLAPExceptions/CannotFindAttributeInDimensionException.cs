/*
 * OLAP error naming a dimension and the attribute ID that was not found in it.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotFindAttributeInDimensionException : OLAPException
    {
        public CannotFindAttributeInDimensionException(string dimension, string attributeID)
            : base(string.Format("В измерении '{0}' не найден атрибут '{1}'.", dimension, attributeID))
        {
        }
    }
}
