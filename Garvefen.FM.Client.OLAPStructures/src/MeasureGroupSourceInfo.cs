namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Источник связанной группы мер: куб и группа мер другого куба.
    /// </summary>
    public class MeasureGroupSourceInfo
    {
        public string CubeID { get; set; }
        public string MeasureGroupID { get; set; }
        public string DataSourceID { get; set; }
    }
}
