/*
 * Reads a methodology package and turns it into in-memory dimension and cube descriptions.
 * ReadGlobalPackage first loads the semantics file into a code-to-caption map. It then builds
 * every dimension through ReadDimension, and only after that the cubes, because each cube resolves
 * its dimension references by plain name against the dimensions already read. A missing semantic
 * or dimension reference throws XmlException and stops the whole read.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Garvefen.FM.Client.OLAPStructures;
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Строит описания измерений и кубов по пакету методики. Пакет - XML-файл с элементами
    /// dimension (name, semantic, table, key, caption) и cube (name, table) с вложенными
    /// dimension (ref, column) и measure (name, column); файл семантик - элементы semantic
    /// (code, caption). Имя измерения - "семантика.имя".
    /// </summary>
    public class OLAPGenerator
    {
        public void ReadGlobalPackage(GeneratorSettings settings, out List<DimensionInfoBase> dimensions, out List<CubeInfoBase> cubes)
        {
            Dictionary<string, string> semantics = new Dictionary<string, string>();
            XmlDocument semanticsDoc = new XmlDocument();
            semanticsDoc.Load(Path.Combine(settings.PackageDir, settings.SemanticsFileName));
            // A repeated code overwrites the earlier caption.
            foreach (XmlElement semantic in semanticsDoc.SelectNodes("//semantic"))
                semantics[semantic.GetAttribute("code")] = semantic.GetAttribute("caption");

            XmlDocument package = new XmlDocument();
            package.Load(Path.Combine(settings.PackageDir, settings.PackageFileName));
            dimensions = new List<DimensionInfoBase>();
            Dictionary<string, DimensionInfoBase> byName = new Dictionary<string, DimensionInfoBase>();
            // Only dimension elements directly under the package root are read. byName keys on the
            // plain name attribute, not the qualified "semantic.name". If a name repeats, byName
            // keeps the later dimension, while both stay in the list.
            foreach (XmlElement element in package.SelectNodes("/package/dimension"))
            {
                DimensionInfoBase dimension = ReadDimension(element, semantics);
                dimensions.Add(dimension);
                byName[element.GetAttribute("name")] = dimension;
            }

            cubes = new List<CubeInfoBase>();
            foreach (XmlElement element in package.SelectNodes("/package/cube"))
            {
                CubeInfoBase cube = new CubeInfoBase { Name = element.GetAttribute("name"), ID = element.GetAttribute("name") };
                string table = element.GetAttribute("table");
                // Each cube gets exactly one measure group with the cube's own name and ID.
                MeasureGroupInfo measureGroup = new MeasureGroupInfo { Name = cube.Name, ID = cube.ID };
                foreach (XmlElement reference in element.SelectNodes("dimension"))
                {
                    DimensionInfoBase dimension;
                    // An unknown ref throws, so a cube is never built with a missing dimension.
                    if (!byName.TryGetValue(reference.GetAttribute("ref"), out dimension))
                        throw new XmlException(string.Format("Куб '{0}': в пакете нет измерения '{1}'.", cube.Name, reference.GetAttribute("ref")));
                    cube.Dimensions.Add(new CubeDimensionInfo2005(cube, dimension));
                    MeasureGroupDimensionInfo measureGroupDimension = new MeasureGroupDimensionInfo();
                    measureGroupDimension.CubeDimIdentification = new IdentificationInfo { ID = dimension.ID, Name = dimension.Name };
                    // The foreign-key column belongs to the cube's table attribute, the same table
                    // its measures use.
                    measureGroupDimension.ReferenceToThis.Add(new ColumnInfo { TableName = table, ColumnName = reference.GetAttribute("column") });
                    measureGroup.MGDimensions.Add(measureGroupDimension);
                }
                // Every measure sums its source column.
                foreach (XmlElement measure in element.SelectNodes("measure"))
                    measureGroup.Measures.Add(new MeasureInfo
                    {
                        Name = measure.GetAttribute("name"), ID = measure.GetAttribute("name"), AggregateFunction = AggregationFunction.Sum,
                        SourceColumn = new ColumnInfo { TableName = table, ColumnName = measure.GetAttribute("column") }
                    });
                cube.MeasureGroups.Add(measureGroup);
                cubes.Add(cube);
            }
        }

        private static DimensionInfoBase ReadDimension(XmlElement element, Dictionary<string, string> semantics)
        {
            string semantic;
            // A dimension whose semantic code is not in the semantics file aborts the read.
            if (!semantics.TryGetValue(element.GetAttribute("semantic"), out semantic))
                throw new XmlException(string.Format("Измерение '{0}': нет семантики '{1}'.", element.GetAttribute("name"), element.GetAttribute("semantic")));
            // The qualified name uses the semantic's caption, not its code. Caption "Territory"
            // with name "Region" gives "Territory.Region", which becomes both Name and ID.
            string name = semantic + "." + element.GetAttribute("name");
            string table = element.GetAttribute("table");
            // One attribute named Key supplies both the key column and the caption column. The
            // single hierarchy has one level, which points back to that attribute through
            // SafeName.
            AttributeInfo key = new AttributeInfo { SafeName = "Key", Usage = AttributeUsage.Key };
            key.KeyColumns.Add(new ColumnInfo { TableName = table, ColumnName = element.GetAttribute("key") });
            key.NameColumn = new ColumnInfo { TableName = table, ColumnName = element.GetAttribute("caption") };
            DimensionInfoBase dimension = new DimensionInfoBase { Name = name, ID = name, KeyAttribute = key };
            dimension.Attributes.Add(key);
            HierarchyInfo hierarchy = new HierarchyInfo { Name = element.GetAttribute("name"), ID = element.GetAttribute("name") };
            hierarchy.Levels.Add(new LevelInfo { Name = element.GetAttribute("name"), SourceAttributeID = key.SafeName });
            dimension.Hierarchies.Add(hierarchy);
            return dimension;
        }
    }
}
