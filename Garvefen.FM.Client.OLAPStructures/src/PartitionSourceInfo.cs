namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Источник данных раздела: таблица или запрос.
    /// </summary>
    public class PartitionSourceInfo
    {
        public string Name { get; set; }
        public TableType TableType { get; set; }
        public string QueryDefinition { get; set; }
    }
}
