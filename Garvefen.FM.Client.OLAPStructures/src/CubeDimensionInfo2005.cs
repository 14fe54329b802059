/*
 * Reads one cube dimension's structure from an XPath navigator over its XML: attributes and
 * hierarchies are appended to base-class lists, while description and identification info are
 * assigned to base-class fields.
 */
using System.Xml.XPath;

namespace Garvefen.FM.Client.OLAPStructures
{
	public class CubeDimensionInfo2005 : CubeDimensionInfoBase
	{
		public CubeDimensionInfo2005(CubeInfoBase _cubeInfo, DimensionInfoBase _dimInfo) : base(_cubeInfo, _dimInfo)
		{
		}

		public CubeDimensionInfo2005(XPathNavigator _dimensionNavigator, CubeInfoBase _cubeInfo) : base(_dimensionNavigator, _cubeInfo)
		{
		}

		#region Чтение структуры
		protected override void ReadAttributes()
		{
			// The descendant axes match attribute elements at any depth under any attributes
			// element, so nested matches are added too, one entry each, in document order.
			XPathNodeIterator attributesIterator = dimensionNavigator.Select(@".//attributes//attribute");
			while (attributesIterator.MoveNext())
			{
				attributes.Add(CubeAttributeInfo.ReadFromXML(attributesIterator.Current));
			}
		}

		protected override void ReadDescription()
		{
			// GetAttribute yields an empty string when the attribute is absent, so description is
			// never null here.
			description = dimensionNavigator.GetAttribute("description", "");
		}

		protected override void ReadDimension()
		{
			base.ReadDimension();
		}        

		protected override void ReadHierarchies()
		{
			XPathNodeIterator hierarchyIterator = dimensionNavigator.Select(@".//hierarchies//hierarchy");
			while (hierarchyIterator.MoveNext())
			{
				hierarchies.Add(CubeHierarchyInfo.ReadFromXML(hierarchyIterator.Current));
			}
		}

		protected override void ReadIdentificationInfo()
		{
			// Reads from the dimension node itself rather than a child element.
			identificationInfo = Garvefen.FM.Client.OLAPStructures.IdentificationInfo.ReadFromXML(dimensionNavigator);
		}
		#endregion
	}
}
