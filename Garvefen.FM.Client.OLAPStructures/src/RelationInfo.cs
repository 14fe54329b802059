namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Связь таблиц DSV: внешний ключ ссылается на первичный ключ.
    /// </summary>
    public class RelationInfo
    {
        public string Name { get; set; }
        public ColumnInfo PrimaryKey { get; set; }
        public ColumnInfo ForeignKey { get; set; }

        public bool ContainsTable(TableInfo tableInfo)
        {
            return PrimaryKey.TableName == tableInfo.Name || ForeignKey.TableName == tableInfo.Name;
        }
    }
}
