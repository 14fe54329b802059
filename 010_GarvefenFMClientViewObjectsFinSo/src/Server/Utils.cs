using System;
using System.Data;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Общие запросы расчетов модуля.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// ID неудаленного источника данных поставщика supplierCode с кодом данных dataCode за год
        /// year; -1, если его нет. kindCode - код вида данных, для которого ищется источник.
        /// </summary>
        public static int GetDataSourceID(IDatabase db, string supplierCode, int kindCode, int dataCode, int year)
        {
            object id = db.ExecQuery("select ID from DataSources where SupplierCode = ? and DataCode = ? and Year = ? and Deleted = 0 order by ID",
                QueryResultTypes.Scalar,
                new DbParameterDescriptor("SupplierCode", supplierCode),
                new DbParameterDescriptor("DataCode", dataCode),
                new DbParameterDescriptor("Year", year));
            return id == null || id == DBNull.Value ? -1 : Convert.ToInt32(id);
        }
    }
}
