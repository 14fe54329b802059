namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Источник данных (системная таблица DataSources); год и признак удаления читаются строкой.
    /// </summary>
    public class DataSources
    {
        public virtual int ID { get; set; }
        public virtual string SupplierCode { get; set; }
        public virtual int DataCode { get; set; }
        public virtual string Year { get; set; }
        public virtual string Deleted { get; set; }
    }
}
