/*
 * Finds the dimensions and cubes that read a given warehouse table, by exact, case-sensitive
 * comparison of table names.
 */
using System.Collections.Generic;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Поиск объектов многомерной базы, которые используют таблицу хранилища.
    /// </summary>
    public static class OLAPUtils
    {
        public static List<DimensionInfoBase> GetDimensionsByTableName(List<DimensionInfoBase> dimensions, string tableName)
        {
            // A dimension matches when any attribute has a key column or a name column from the
            // table. A null NameColumn is skipped, but KeyColumns must not be null.
            return dimensions.FindAll(dimension => dimension.Attributes.Exists(attribute =>
                attribute.KeyColumns.Exists(column => column.TableName == tableName)
                || (attribute.NameColumn != null && attribute.NameColumn.TableName == tableName)));
        }

        public static List<CubeInfoBase> GetCubesByTableName(List<CubeInfoBase> cubes, string tableName)
        {
            // A cube matches when a measure group has a measure sourced from the table, or a
            // partition whose Source.Name equals it. A null SourceColumn or Source is skipped, and
            // FindAll returns a new list, empty when nothing matches.
            return cubes.FindAll(cube => cube.MeasureGroups.Exists(measureGroup =>
                measureGroup.Measures.Exists(measure => measure.SourceColumn != null && measure.SourceColumn.TableName == tableName)
                || measureGroup.Partitions.Exists(partition => partition.Source != null && partition.Source.Name == tableName)));
        }
    }
}
