namespace Garvefen.FM.Client.SQLServerUtils.Properties
{
    /// <summary>
    /// Строго типизированный доступ к ресурсам (строки сообщений журнала, имена по умолчанию, запросы).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Garvefen.FM.Client.SQLServerUtils.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string SQLServerUtils_InitTablesAndViews_SQLOLEDB
        {
            get { return ResourceManager.GetString("SQLServerUtils_InitTablesAndViews_SQLOLEDB", resourceCulture); }
        }

        internal static string defaultDataSourceName
        {
            get { return ResourceManager.GetString("defaultDataSourceName", resourceCulture); }
        }

        internal static string defaultSchemaName
        {
            get { return ResourceManager.GetString("defaultSchemaName", resourceCulture); }
        }

        internal static string defaultUpdateCalculationsDirectoryName
        {
            get { return ResourceManager.GetString("defaultUpdateCalculationsDirectoryName", resourceCulture); }
        }

        internal static string msgAppendCube
        {
            get { return ResourceManager.GetString("msgAppendCube", resourceCulture); }
        }

        internal static string msgAppendDimension
        {
            get { return ResourceManager.GetString("msgAppendDimension", resourceCulture); }
        }

        internal static string msgAppendRelation
        {
            get { return ResourceManager.GetString("msgAppendRelation", resourceCulture); }
        }

        internal static string msgAppendTable
        {
            get { return ResourceManager.GetString("msgAppendTable", resourceCulture); }
        }

        internal static string msgCannotUpdateCalculations
        {
            get { return ResourceManager.GetString("msgCannotUpdateCalculations", resourceCulture); }
        }

        internal static string msgConnectToDataWarehouse
        {
            get { return ResourceManager.GetString("msgConnectToDataWarehouse", resourceCulture); }
        }

        internal static string msgCreateRelations
        {
            get { return ResourceManager.GetString("msgCreateRelations", resourceCulture); }
        }

        internal static string msgDropDatabase
        {
            get { return ResourceManager.GetString("msgDropDatabase", resourceCulture); }
        }

        internal static string msgPumpingTables
        {
            get { return ResourceManager.GetString("msgPumpingTables", resourceCulture); }
        }

        internal static string msgRestoreCubes
        {
            get { return ResourceManager.GetString("msgRestoreCubes", resourceCulture); }
        }

        internal static string msgRestoreDimensions
        {
            get { return ResourceManager.GetString("msgRestoreDimensions", resourceCulture); }
        }

        internal static string msgUpdateCalculation
        {
            get { return ResourceManager.GetString("msgUpdateCalculation", resourceCulture); }
        }

        internal static string msgUpdateCalculations
        {
            get { return ResourceManager.GetString("msgUpdateCalculations", resourceCulture); }
        }

        internal static string sqlGetTablesCount
        {
            get { return ResourceManager.GetString("sqlGetTablesCount", resourceCulture); }
        }

        internal static string sqlGetViewsCount
        {
            get { return ResourceManager.GetString("sqlGetViewsCount", resourceCulture); }
        }
    }
}
