/*
 * Describes a dimension as used inside a cube and writes it as a dimension element with attributes
 * and hierarchies children. It can be built from a database dimension, copying its ID, name and
 * description plus one enabled, visible entry per attribute and hierarchy. It can also be built
 * from an XPath navigator, where the constructor calls the Read methods, which derived classes
 * supply, in a fixed order. The lists are exposed directly, so callers edit them in place.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Измерение куба: ссылка на измерение базы с атрибутами и иерархиями в кубе. Читается из
    /// элемента dimension описания куба (id, name, dimensionid, description и вложенные
    /// attributes и hierarchies) шаблонным методом: конструктор вызывает методы Read*.
    /// </summary>
    public abstract class CubeDimensionInfoBase
    {
        /// <summary>
        /// Set only by the navigator constructor; after the other constructor it stays null.
        /// </summary>
        protected XPathNavigator dimensionNavigator;
        protected List<CubeAttributeInfo> attributes = new List<CubeAttributeInfo>();
        protected List<CubeHierarchyInfo> hierarchies = new List<CubeHierarchyInfo>();
        protected string description;
        protected IdentificationInfo identificationInfo;
        protected string dimensionID;

        protected CubeDimensionInfoBase(CubeInfoBase cubeInfo, DimensionInfoBase dimensionInfo)
        {
            // The cube dimension takes the database dimension's ID and name, so ID and DimensionID
            // are equal after this constructor.
            identificationInfo = new IdentificationInfo { ID = dimensionInfo.ID, Name = dimensionInfo.Name };
            dimensionID = dimensionInfo.ID;
            description = dimensionInfo.Description;
            // Cube attributes are keyed by SafeName; their aggregation usage and optimized state
            // stay null.
            foreach (AttributeInfo attribute in dimensionInfo.Attributes)
                attributes.Add(new CubeAttributeInfo { AttributeID = attribute.SafeName, AttributeHierarchyEnabled = attribute.AttributeHierarchyEnabled, AttributeHierarchyVisible = attribute.AttributeHierarchyVisible });
            foreach (HierarchyInfo hierarchy in dimensionInfo.Hierarchies)
                hierarchies.Add(new CubeHierarchyInfo { HierarchyID = hierarchy.ID, Enabled = true, Visible = true });
        }

        protected CubeDimensionInfoBase(XPathNavigator dimensionNavigator, CubeInfoBase cubeInfo)
        {
            this.dimensionNavigator = dimensionNavigator;
            // The Read methods run inside the base constructor, before the derived constructor
            // body. Overrides may use fields set by initializers, but not values the derived
            // constructor assigns. Identification and description are read before ReadDimension.
            // Attributes and hierarchies are read last, into the lists already created by the
            // field initializers.
            ReadIdentificationInfo();
            ReadDescription();
            ReadDimension();
            ReadAttributes();
            ReadHierarchies();
        }

        protected abstract void ReadAttributes();

        protected abstract void ReadDescription();

        protected abstract void ReadHierarchies();

        protected abstract void ReadIdentificationInfo();

        /// <summary>Читает ссылку на измерение базы и свойства измерения в кубе.</summary>
        protected virtual void ReadDimension()
        {
            // Missing attributes read as empty strings; only visible equal to the exact text false
            // hides the dimension.
            dimensionID = dimensionNavigator.GetAttribute("dimensionid", "");
            AllMemberAggregationUsage = dimensionNavigator.GetAttribute("allmemberaggregationusage", "");
            HierarchyUniqueNameStyle = dimensionNavigator.GetAttribute("hierarchyuniquenamestyle", "");
            MemberUniqueNameStyle = dimensionNavigator.GetAttribute("memberuniquenamestyle", "");
            Visible = dimensionNavigator.GetAttribute("visible", "") != "false";
        }

        public string ID
        {
            get { return identificationInfo.ID; }
        }

        public string Name
        {
            get { return identificationInfo.Name; }
        }

        public IdentificationInfo IdentificationInfo
        {
            get { return identificationInfo; }
        }

        public string DimensionID
        {
            get { return dimensionID; }
        }

        public string Description
        {
            get { return description; }
        }

        public List<CubeAttributeInfo> Attributes
        {
            get { return attributes; }
        }

        public List<CubeHierarchyInfo> Hierarchies
        {
            get { return hierarchies; }
        }

        public string AllMemberAggregationUsage { get; set; }
        public string HierarchyUniqueNameStyle { get; set; }
        public string MemberUniqueNameStyle { get; set; }
        public bool Visible { get; set; } = true;

        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement("dimension");
            // Identification is written right after the start tag, because XmlWriter accepts
            // attributes only before any child element.
            identificationInfo.WriteToXML(writer);
            writer.WriteAttributeString("dimensionid", dimensionID);
            // Only dimensionid, description and visible are written here. The aggregation and
            // unique-name style properties read by ReadDimension are not written.
            writer.WriteAttributeString("description", description);
            writer.WriteAttributeString("visible", Visible ? "true" : "false");
            writer.WriteStartElement("attributes");
            foreach (CubeAttributeInfo attribute in attributes)
                attribute.WriteToXML(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("hierarchies");
            foreach (CubeHierarchyInfo hierarchy in hierarchies)
                hierarchy.WriteToXML(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
