/*
 * OLAP error whose message says the named measure group dimension could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateMeasureGroupDimensionException : OLAPException
    {
        public CannotCreateMeasureGroupDimensionException(string name)
            : base(string.Format("Не удалось создать измерение группы мер '{0}'.", name))
        {
        }
    }
}
