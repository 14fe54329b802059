/*
 * Fills a cube description from an Analysis Services Cube object. It copies the ID, name and
 * description, then builds one MeasureGroupInfo per measure group, with a MeasureInfo per measure.
 * Dimensions and the other lists stay empty.
 */
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание куба, прочитанное с сервера: имя, описание и группы мер с мерами.
    /// </summary>
    public class CubeInfo2005 : CubeInfoBase
    {
        public CubeInfo2005(Cube cube)
        {
            ID = cube.ID;
            Name = cube.Name;
            Description = cube.Description;
            foreach (MeasureGroup measureGroup in cube.MeasureGroups)
            {
                MeasureGroupInfo measureGroupInfo = new MeasureGroupInfo { ID = measureGroup.ID, Name = measureGroup.Name, Description = measureGroup.Description };
                // A measure with no Source gets a null SourceColumn; otherwise the table and
                // column IDs of its source are copied.
                foreach (Measure measure in measureGroup.Measures)
                    measureGroupInfo.Measures.Add(new MeasureInfo
                    {
                        ID = measure.ID, Name = measure.Name, AggregateFunction = measure.AggregateFunction, FormatString = measure.FormatString, Visible = measure.Visible,
                        SourceColumn = measure.Source == null ? null : new ColumnInfo { TableName = measure.Source.TableID, ColumnName = measure.Source.ColumnID }
                    });
                MeasureGroups.Add(measureGroupInfo);
            }
        }
    }
}
