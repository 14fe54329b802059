/*
 * Describes a data source view: its name, the data source it uses, its used tables and its table
 * relations, all starting non-null.
 */
using System.Collections.Generic;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание представления источника данных (DSV).
    /// </summary>
    public class DataSourceViewInfo
    {
        public string Name { get; set; }
        public string DataSourceName { get; set; }
        public UsedTablesInfo UsedTables { get; set; } = new UsedTablesInfo();
        public List<RelationInfo> TableRelations { get; set; } = new List<RelationInfo>();
    }
}
