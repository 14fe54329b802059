namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание столбца таблицы DSV.
    /// </summary>
    public class ColumnInfo
    {
        public string TableName { get; set; }
        public string ColumnName { get; set; }
        public TableInfo Table { get; set; }
    }
}
