namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание уровня иерархии.
    /// </summary>
    public class LevelInfo
    {
        public string Name { get; set; }
        public string SourceAttributeID { get; set; }

        /// <summary>Уровень "Все": у него нет исходного атрибута.</summary>
        public bool IsAll()
        {
            return string.IsNullOrEmpty(SourceAttributeID);
        }
    }
}
