namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Районы.Анализ (d_Regions_Analysis): территории источника анализа ФО/6 одного года.
    /// </summary>
    public class D_Regions_Analysis
    {
        public virtual int ID { get; set; }
        public virtual int? ParentID { get; set; }
        public virtual string Name { get; set; }
        public virtual int SourceID { get; set; }
        public virtual int RowType { get; set; }
        /// <summary>Тип территории (4 - район, 7 - городской округ ...).</summary>
        public virtual int RefTerr { get; set; }
    }
}
