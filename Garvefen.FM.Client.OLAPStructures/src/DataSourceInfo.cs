namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание источника данных многомерной базы.
    /// </summary>
    public class DataSourceInfo
    {
        public string Name { get; set; }
        public string ConnectionString { get; set; }
    }
}
