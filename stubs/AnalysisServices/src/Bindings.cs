// Stand-in for the AMO object model (Microsoft.AnalysisServices), written for this project:
// bindings of objects to the data source view, and data items.
using System.Data.OleDb;

namespace Microsoft.AnalysisServices
{
    public abstract class Binding
    {
    }

    public class TableBinding : Binding
    {
        /// <summary>
        /// Binding properties here can only be set through constructors, whereas in AMO
        /// DataSourceID and the other properties of these bindings can also be set after creation.
        /// </summary>
        public TableBinding(string dataSourceID, string dbSchemaName, string dbTableName)
        {
            DataSourceID = dataSourceID;
            DbSchemaName = dbSchemaName;
            DbTableName = dbTableName;
        }

        public string DataSourceID { get; private set; }
        public string DbSchemaName { get; private set; }
        public string DbTableName { get; private set; }
    }

    public class QueryBinding : Binding
    {
        public QueryBinding(string dataSourceID, string queryDefinition)
        {
            DataSourceID = dataSourceID;
            QueryDefinition = queryDefinition;
        }

        public string DataSourceID { get; private set; }
        public string QueryDefinition { get; private set; }
    }

    public class DataSourceViewBinding : Binding
    {
        public DataSourceViewBinding(string dataSourceViewID)
        {
            DataSourceViewID = dataSourceViewID;
        }

        public string DataSourceViewID { get; private set; }
    }

    public class MeasureGroupBinding : Binding
    {
        public MeasureGroupBinding(string dataSourceID, string cubeID, string measureGroupID)
        {
            DataSourceID = dataSourceID;
            CubeID = cubeID;
            MeasureGroupID = measureGroupID;
        }

        public string DataSourceID { get; private set; }
        public string CubeID { get; private set; }
        public string MeasureGroupID { get; private set; }
    }

    /// <summary>A column of a table of the data source view.</summary>
    public class DataItem
    {
        public DataItem(string tableID, string columnID, OleDbType dataType)
        {
            TableID = tableID;
            ColumnID = columnID;
            DataType = dataType;
        }

        public string TableID { get; private set; }
        public string ColumnID { get; private set; }
        public OleDbType DataType { get; set; }
        public int DataSize { get; set; }

        public DataItem Clone()
        {
            return new DataItem(TableID, ColumnID, DataType) { DataSize = DataSize };
        }
    }

    public class DataItemCollection : Collection<DataItem>
    {
    }
}
