namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание связи атрибутов измерения.
    /// </summary>
    public class AttributeRelationshipInfo
    {
        public string AttributeID { get; set; }
        public string Name { get; set; }
    }
}
