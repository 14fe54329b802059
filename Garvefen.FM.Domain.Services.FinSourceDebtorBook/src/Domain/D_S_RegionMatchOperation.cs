namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Соответствие района прошлого года району нового года (d_S_RegionMatchOperation).
    /// </summary>
    public class D_S_RegionMatchOperation
    {
        public virtual int ID { get; set; }
        public virtual D_Regions_Analysis RefRegionOld { get; set; }
        public virtual D_Regions_Analysis RefRegionNew { get; set; }
        public virtual int SourceID { get; set; }
    }
}
