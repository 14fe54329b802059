/*
 * Finds the ID of a non-deleted row in the DWH DataSources table that matches a supplier code,
 * data code and year, and can create the data source when no row matches. One overload uses a
 * fixed supplier code, data code 30 and a fixed name. Another takes these values from the caller.
 * A year-only overload always asks for creation. When creation is not requested, a missing source
 * gives -1. Otherwise a new free data source is made through the scheme's DataSourceManager, and
 * its Save result is returned.
 */
using System;
using Garvefen.FM.ServerLibrary;
using CommonServiceLocator;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook
{
    public class DataSourceService
    {
        /// <summary>
        /// Supplies both the DWH connection used for lookups and the DataSourceManager used to
        /// create missing sources.
        /// </summary>
        private readonly IScheme scheme;

        /// <summary>
        /// Resolves IScheme from the current service locator, so the locator must be set up before
        /// this constructor runs.
        /// </summary>
        public DataSourceService()
            : this(ServiceLocator.Current.GetInstance<IScheme>())
        {
        }

        public DataSourceService(IScheme scheme)
        {
            this.scheme = scheme;
        }


        /// <summary>
        /// With createDataSource false, a year with no matching row returns -1. Otherwise the found
        /// scalar ID is returned, or the return value of saving a newly created source.
        /// </summary>
        public int GetDataSource(int year, bool createDataSource)
        {
            // The connection is disposed when the block ends, including on each early return.
            using (var db = scheme.SchemeDWH.DB)
            {
                var result = db.ExecQuery("select ID from DataSources where SupplierCode = ? and DataCode = ? and Year = ? and deleted = 0",
                    QueryResultTypes.Scalar,
                    db.CreateParameter("SupplierCode", @"ФО"),
                    db.CreateParameter("DataCode", 30),
                    db.CreateParameter("Year", year));

                if (result == null)
                {
                    result = db.ExecQuery("select ID from DataSources where SupplierCode = ? and DataCode = ? and Year = ? and deleted = 0",
                    QueryResultTypes.Scalar,
                    db.CreateParameter("SupplierCode", @"ФО"),
                    db.CreateParameter("DataCode", 30),
                    db.CreateParameter("Year", year));
                }

                // For example, if no row exists for a year and createDataSource is false, the
                // result is -1. A found ID is converted with Convert.ToInt32.
                if (!createDataSource)
                    return result == null ? -1 : Convert.ToInt32(result);

                if (result == null)
                {
                    var dataSource = scheme.DataSourceManager.DataSources.CreateElement();
                    dataSource.SupplierCode = @"ФО";
                    dataSource.DataCode = 30.ToString();
                    dataSource.DataName = "Долговые обязательства";
                    dataSource.Year = year;
                    dataSource.ParametersType = ParamKindTypes.FreeDataSource;
                    // The value returned by Save is handed back as the ID directly, with no second
                    // lookup.
                    return dataSource.Save();
                }

                return Convert.ToInt32(result);
            }
        }

        /// <summary>
        /// Works the same way as the fixed-key overload, but matches on the caller's supplier and
        /// data code and names a new source with dataName.
        /// </summary>
        public int GetDataSource(int year, string supplier, int dataCode, string dataName, bool createDataSource)
        {
            using (var db = scheme.SchemeDWH.DB)
            {
                var result = db.ExecQuery("select ID from DataSources where SupplierCode = ? and DataCode = ? and Year = ? and deleted = 0",
                    QueryResultTypes.Scalar,
                    db.CreateParameter("SupplierCode", supplier),
                    db.CreateParameter("DataCode", dataCode),
                    db.CreateParameter("Year", year));

                if (!createDataSource)
                    return result == null ? -1 : Convert.ToInt32(result);

                if (result == null)
                {
                    var dataSource = scheme.DataSourceManager.DataSources.CreateElement();
                    dataSource.SupplierCode = supplier;
                    // The element keeps the data code as a string, while the lookup passes it as
                    // an integer parameter.
                    dataSource.DataCode = dataCode.ToString();
                    dataSource.DataName = dataName;
                    dataSource.Year = year;
                    dataSource.ParametersType = ParamKindTypes.FreeDataSource;
                    return dataSource.Save();
                }

                return Convert.ToInt32(result);
            }
        }

        /// <summary>
        /// Always allows creation, so a missing source for the year is created rather than reported
        /// as -1.
        /// </summary>
        public int GetDataSource(int year)
        {
            return GetDataSource(year, true);
        }
    }
}
