namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Вид связи измерения с группой мер.
    /// </summary>
    public enum MeasureGroupDimensionType
    {
        Regular,
        RegularWithReferenceRelationship,
        Degenerate
    }
}
