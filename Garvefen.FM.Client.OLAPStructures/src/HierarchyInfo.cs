/*
 * Holds the settings of one dimension hierarchy. Levels starts as an empty list, and
 * DimensionInfoBase.ToXML writes only ID, Name and Levels.
 */
using System.Collections.Generic;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание иерархии измерения.
    /// </summary>
    public class HierarchyInfo
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public string AllMemberName { get; set; }
        public bool AllowDuplicateNames { get; set; }
        public bool MemberNamesUnique { get; set; }
        public List<LevelInfo> Levels { get; set; } = new List<LevelInfo>();
    }
}
