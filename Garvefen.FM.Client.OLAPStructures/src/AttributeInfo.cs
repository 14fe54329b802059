/*
 * Holds the settings of one dimension attribute as plain settable properties with no checks. Both
 * lists start empty rather than null. The three hierarchy flags and IsAggregatable start true,
 * while MemberNamesUnique starts false.
 */
using System.Collections.Generic;
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание атрибута измерения.
    /// </summary>
    public class AttributeInfo
    {
        /// <summary>
        /// DimensionInfoBase.ToXML writes this as the attribute name, and CubeDimensionInfoBase
        /// copies it into the cube attribute's AttributeID, so it links the two descriptions.
        /// </summary>
        public string SafeName { get; set; }
        public List<ColumnInfo> KeyColumns { get; set; } = new List<ColumnInfo>();
        public ColumnInfo NameColumn { get; set; }
        public string AttributeHierarchyDisplayFolder { get; set; }
        public bool AttributeHierarchyEnabled { get; set; } = true;
        public bool AttributeHierarchyOrdered { get; set; } = true;
        public bool AttributeHierarchyVisible { get; set; } = true;
        public string DefaultMember { get; set; }
        public string Description { get; set; }
        public bool IsAggregatable { get; set; } = true;
        public bool MemberNamesUnique { get; set; }
        public string MembersWithData { get; set; }
        public string MembersWithDataCaption { get; set; }
        public string NamingTemplate { get; set; }
        public string OrderBy { get; set; }
        public string OrderByAttributeID { get; set; }
        public string RootMemberIf { get; set; }
        public string Type { get; set; }
        public AttributeUsage Usage { get; set; }
        public RollUpInfo CustomRollUpInfo { get; set; }
        public List<AttributeRelationshipInfo> AttrRelationShips { get; set; } = new List<AttributeRelationshipInfo>();
    }
}
