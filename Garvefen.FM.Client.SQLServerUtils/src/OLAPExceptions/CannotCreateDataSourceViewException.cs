/*
 * OLAP error whose message says the named data source view could not be created.
 */
namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    public class CannotCreateDataSourceViewException : OLAPException
    {
        public CannotCreateDataSourceViewException(string name)
            : base(string.Format("Не удалось создать представление источника данных '{0}'.", name))
        {
        }
    }
}
