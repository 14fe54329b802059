namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание столбца пользовательского свертывания атрибута.
    /// </summary>
    public class RollUpInfo
    {
        public string Name { get; set; }
        public string SafeComputedColumnName { get; set; }
        public string SafeExpression { get; set; }
    }
}
