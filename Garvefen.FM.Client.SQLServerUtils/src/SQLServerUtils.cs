/*
 * Builds an Analysis Services database from a DatabaseInfoBase description using AMO.
 * CreateFullDatabase opens an OLE DB connection to the warehouse and finds or creates the server
 * database and its data source. It then loads table schemas into a data source view, creates
 * dimensions, then cubes with their measure groups and linked measure groups, and finally replaces
 * cube scripts from text files. Every step reads static state set by the steps before it
 * (databaseInfo, DB, DSView, connection and the log operations), so the steps must run in this
 * order and one build runs at a time. Failures are collected into trees of OLAPException children
 * or, when no parent exception is given, thrown; the collected trees are written to the log as
 * nested entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.AnalysisServices;
using System.Data.OleDb;
using System.IO;
using System.Data;
using System.Xml;
using System.Data.SqlClient;
using Garvefen.FM.Client.TreeLogger;
using Garvefen.FM.Client.SQLServerUtils.Properties;
using Garvefen.FM.Client.OLAPStructures;
using Garvefen.FM.Client.SQLServerUtils.OLAPExceptions;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Garvefen.FM.Client.SQLServerUtils
{
    /// <summary>
    /// All members are static. The fields below are set while CreateFullDatabase runs and are read
    /// by every helper, so the other public entry points rely on them already being set.
    /// </summary>
    public class SQLServerUtils
    {
        #region static fields
        /// <summary>
        /// The description being built. CreateFullDatabase assigns it, and CreateOlapDatabase,
        /// CreateDataSourceView, CreateDimensions, CreateCubes and the table-failure handling in
        /// AddTableToDataSourceView read it.
        /// </summary>
        static DatabaseInfoBase databaseInfo = null;
        /// <summary>
        /// The target database, found or added by CreateOlapDatabase. Its server edition decides
        /// aggregate functions and partition layout, and its collections are searched for existing
        /// dimensions and cubes before they are rebuilt.
        /// </summary>
        static Database DB = null;
        /// <summary>
        /// The data source view whose Schema DataSet holds the loaded tables. CreateDataItem,
        /// AddRollUpColumn, AddRelation and the partition bindings all resolve tables and columns
        /// through it, so CreateDataSourceView must set it first.
        /// </summary>
        static DataSourceView DSView = null;

        /// <summary>
        /// Maps a cube name to MDX script text read from files. InitUpdateCalculationsFiles fills
        /// it and nothing clears it, so entries stay across builds in the same process, and the
        /// first file that names a cube wins.
        /// </summary>
        static Dictionary<string, string> calculationsToUpdate = new Dictionary<string, string>();

        /// <summary>
        /// The open warehouse connection from ConnectToDataWarehouse. Its Provider string is also
        /// checked when rewriting MOD expressions and when deciding whether views are read.
        /// </summary>
        static OleDbConnection connection = null;
        #endregion

        #region static LogOperations
        /// <summary>
        /// Taken from databaseInfo.log in InitLog. When there is no log, the phase nodes stay null
        /// and each log helper below does nothing, because each one checks its operation for null.
        /// </summary>
        static Log log = null;
        /// <summary>
        /// These fields are phase nodes under globalOp, one per build phase. Each is created
        /// through AddLogOperation just before its phase runs and is null when logging is off.
        /// </summary>
        static LogLongOperation opPumpTables = null;
        static LogLongOperation opCreateRelations = null;
        static LogLongOperation opRestoreDimensions = null;
        static LogLongOperation opRestoreCubes = null;
        static LogLongOperation opConnectToDataWarehouse = null;
        static LogLongOperation opUpdateCalculations = null;
        /// <summary>
        /// The root operation of the whole build. InitLog starts it, and CreateFullDatabase ends it
        /// with either success or an error.
        /// </summary>
        static LogLongOperation globalOp = null;
        #endregion

        #region exceptions handling

        /// <summary>
        /// Обработка исключений
        /// </summary>
        /// <param name="parentException"></param>
        /// <param name="childException"></param>
        private static void ProcessException(OLAPException parentException, Exception childException)
        {
            // This is the central error rule of the class. With a parent, the child is only
            // recorded and execution goes on, so the caller gathers errors and continues. With a
            // null parent, the child is thrown, so a helper called with null passes its failure to
            // the enclosing try block. For example, CreateDataItem(column, null) turns a missing
            // column into a thrown CannotCreateCreateDataItemException, which
            // CreateMeasureGroupMeasures then catches.
            if (parentException != null)
            {
                parentException.AddChild(childException);
            }
            else
            {
                throw childException;
            }
        }

        private static void CreateMgDimensionProcessException(OLAPException parentException, Exception e,
            string dimensionName)
        {
            // Wraps the cause in a dimension-level exception named after the cube dimension, then
            // passes the wrapper on. CreateMeasureGroupDimensions calls the three builders with a
            // null parent, so there the wrapper is thrown and their return null is not reached.
            CannotCreateMeasureGroupDimensionException mgDimensionException =
                new CannotCreateMeasureGroupDimensionException(String.Format("Не могу добавить измерение \"{0}\"",
                    dimensionName));
            ProcessException(mgDimensionException, e);
            ProcessException(parentException, mgDimensionException);
        }

        #endregion

        #region OLAP Utilities Functions
        /// <summary>
        /// Создаёт вырожденное измерение группы мер по ключевым колонкам ключевого атрибута измерения
        /// </summary>
        /// <param name="mgDimensionInfo"></param>
        /// <param name="cubeDimension"></param>
        /// <returns></returns>
        private static DegenerateMeasureGroupDimension CreateDegenerateMeasureGroupDimension(
            MeasureGroupDimensionInfo mgDimensionInfo, CubeDimension cubeDimension, OLAPException parentException)
        {
            DegenerateMeasureGroupDimension mgDimension = null;
            try
            {
                // A degenerate dimension keeps the cube dimension ID. Its granularity key columns
                // are the dimension's own key attribute columns, each copied with Clone, so the
                // measure group gets its own DataItem copies.
                mgDimension = new DegenerateMeasureGroupDimension(cubeDimension.ID);
                MeasureGroupAttribute mgAttribute =
                    mgDimension.Attributes.Add(cubeDimension.Dimension.KeyAttribute.ID);
                mgAttribute.Type = MeasureGroupAttributeType.Granularity;

                for(int i = 0; i < cubeDimension.Dimension.KeyAttribute.KeyColumns.Count; i++)
                {
                    mgAttribute.KeyColumns.Add(cubeDimension.Dimension.KeyAttribute.KeyColumns[i].Clone());
                }    
                return mgDimension;
            }
            catch (Exception e)
            {
                CreateMgDimensionProcessException(parentException, e, mgDimensionInfo.CubeDimIdentification.Name);
                return null;
            }
        }

        private static RegularMeasureGroupDimension CreateRegularMeasureGroupDimension(
            MeasureGroupDimensionInfo mgDimensionInfo, CubeDimension cubeDimension, OLAPException parentException)
        {
            RegularMeasureGroupDimension mgDimension = null;
            try
            {
                // Granularity is the dimension's key attribute. Its key columns come from the
                // ColumnInfo entries in mgDimensionInfo.ReferenceToThis, each resolved through
                // CreateDataItem against DSView. A missing table or column throws, and only this
                // dimension is dropped.
                mgDimension = new RegularMeasureGroupDimension(cubeDimension.ID);
                MeasureGroupAttribute mgAttribute = mgDimension.Attributes.Add(cubeDimension.Dimension.KeyAttribute.ID);
                mgAttribute.Type = MeasureGroupAttributeType.Granularity;
                for(int i = 0; i < mgDimensionInfo.ReferenceToThis.Count; i++)
                {
                    mgAttribute.KeyColumns.Add(CreateDataItem(mgDimensionInfo.ReferenceToThis[i], null));
                }
                return mgDimension;
            }
            catch (Exception e)
            {
                CreateMgDimensionProcessException(parentException, e, mgDimensionInfo.CubeDimIdentification.Name);
                return null;
            }
        }

        /// <summary>
        /// В отличии от серверной реализации MaterializeIntermediateDimension для промежуточных измерений не больше
        /// одной ссылки на другие измерения
        /// </summary>
        /// <param name="dim"></param>
        private static void MaterializeIntermediateDimension(ReferenceMeasureGroupDimension dim)
        {
        }

        private static ReferenceMeasureGroupDimension CreateReferenceMeasureGroupDimension(
            MeasureGroupDimensionInfo mgDimensionInfo, CubeDimension cubeDimension, MeasureGroup measureGroup,
            OLAPException parentException)
        {
            ReferenceMeasureGroupDimension mgDimension = null;
            try
            {
                // Получим ссылку на группу мер с необходимым измерением - для неё будем создавать ссылку в cubeDimension
                MeasureGroupDimension intermediateCubeDimension =
                    measureGroup.Dimensions.Find(mgDimensionInfo.IntermediateDimIdentification.ID);
                // The intermediate must already be in measureGroup.Dimensions, looked up by its
                // cube dimension ID. This is why CreateMeasureGroupDimensions sorts intermediates
                // ahead of the dimensions that use them.
                if (intermediateCubeDimension == null)
                {
                    throw new CannotFindMeasureGroupDimensionException(measureGroup.Name,
                        mgDimensionInfo.IntermediateDimIdentification.Name);
                }

                // Необходимо получить идентификатор атрибута гранулярности из группы, в которой была информация о связи
                DimensionAttribute granAttr =
                    intermediateCubeDimension.Dimension.Attributes.Find(
                        mgDimensionInfo.IntermediateGranularityAttrID);
                // The granularity attribute is looked up in the intermediate's database dimension,
                // and the ID of the attribute that was found is what gets stored below.
                if(granAttr == null)
                {
                    throw new CannotFindAttributeInDimensionException(
                        intermediateCubeDimension.Dimension.Name,
                        mgDimensionInfo.IntermediateGranularityAttrID);
                }

                // Создаём само измерение группы мер
                mgDimension = new ReferenceMeasureGroupDimension();
                // The reference is expressed entirely through IDs: this cube dimension, the
                // intermediate cube dimension, and the attribute of the intermediate at which they
                // join.
                mgDimension.CubeDimensionID = cubeDimension.ID;
                mgDimension.IntermediateCubeDimensionID = intermediateCubeDimension.CubeDimensionID;
                mgDimension.IntermediateGranularityAttributeID = granAttr.ID;

                // Создаём атрибут
                MeasureGroupAttribute mgAttribute = mgDimension.Attributes.Add(cubeDimension.Dimension.KeyAttribute.ID);
                mgAttribute.Type = MeasureGroupAttributeType.Granularity;
                // Key columns are built the same way as in CreateRegularMeasureGroupDimension, one
                // CreateDataItem per ReferenceToThis entry.
                for(int i = 0; i < mgDimensionInfo.ReferenceToThis.Count; i++)
                {
                    mgAttribute.KeyColumns.Add(CreateDataItem(mgDimensionInfo.ReferenceToThis[i], null));
                }

                // В отличии от серверной версии полная материализация для промежуточных измерений не имеет смысла                                                            
                mgDimension.Materialization = ReferenceDimensionMaterialization.Indirect;
                return mgDimension;
            }
            catch (Exception e)
            {
                CreateMgDimensionProcessException(parentException, e, mgDimensionInfo.CubeDimIdentification.Name);
                return null;
            }
        }

        private static void CreateMeasureGroupMeasures(MeasureGroup measureGroup, List<MeasureInfo> measures, OLAPException parentException)
        {
            // Each measure is created in its own try block, so one bad source column drops only
            // that measure. The failure is wrapped in CantCreateMeasureException and recorded
            // under parentException, which CreateCubeMeasureGroup always passes non-null.
            for (int i = 0; i < measures.Count; i++)
            {
                try
                {
                    DataItem measureDataItem = null;

                    // Passing null makes CreateDataItem throw instead of record, so a missing
                    // column reaches the catch below before the measure is added to the group.
                    measureDataItem = CreateDataItem(measures[i].SourceColumn, null);

                    Measure measure = measureGroup.Measures.Add(measures[i].Name, measures[i].ID);
                    // The described aggregate function is used only on the listed server editions.
                    // On any other edition every measure falls back to Sum; for example, a measure
                    // described with Count becomes Sum.
                    measure.AggregateFunction = (DB.Parent.Edition == ServerEdition.Developer ||
                                                 DB.Parent.Edition == ServerEdition.Evaluation ||
                                                 DB.Parent.Edition == ServerEdition.LocalCubeEngine ||
                                                 DB.Parent.Edition == ServerEdition.BusinessIntelligence ||
                                                 DB.Parent.Edition == ServerEdition.EnterpriseCore)
                                                    ? measures[i].AggregateFunction
                                                    : AggregationFunction.Sum;

                    measure.FormatString = measures[i].FormatString;
                    measure.Visible = measures[i].Visible;
                    measure.Source = measureDataItem;

                    // A source column mapped to WChar holds text and cannot be summed. The measure
                    // is therefore turned into a Double with Count and no format string,
                    // overriding the values set just above.
                    if (measure.Source.DataType == OleDbType.WChar)
                    {
                        measure.DataType = MeasureDataType.Double;
                        measure.AggregateFunction = AggregationFunction.Count;
                        measure.FormatString = "";
                    }
                }
                catch (Exception e)
                {
                    CantCreateMeasureException measureCreationException =
                        new CantCreateMeasureException(measures[i].Name, measureGroup.Name);
                    ProcessException(measureCreationException, e);
                    ProcessException(parentException, measureCreationException);
                }
            }
        }

        /// <summary>
        /// Orders measure group dimensions. A reference dimension sorts after a regular or
        /// degenerate one (1). Two reference dimensions give -1 when the right one goes through the
        /// left one, and 1 otherwise. A non-reference left side gives 0 against a regular or
        /// degenerate right side, and -1 otherwise.
        /// </summary>
        private static int CompareDimensionsByType(MeasureGroupDimensionInfo leftDim, MeasureGroupDimensionInfo rightDim)
        {
            if(leftDim == rightDim)
                return 0;

            if(leftDim.DimensionType == MeasureGroupDimensionType.RegularWithReferenceRelationship
                && (rightDim.DimensionType == MeasureGroupDimensionType.Degenerate
                    || rightDim.DimensionType == MeasureGroupDimensionType.Regular))
            {
                return 1;
            }
                // Порядок измерения в списке должен быть - промежуточное или регулярное, зависимое
            else if(leftDim.DimensionType == MeasureGroupDimensionType.RegularWithReferenceRelationship)
            {
                // Both sides are reference dimensions here. The left one goes first only when the
                // right one names it as its intermediate, compared by ID ignoring case.
                if(rightDim.IntermediateDimIdentification.ID.Equals(leftDim.CubeDimIdentification.ID, StringComparison.OrdinalIgnoreCase))
                    return -1;
                else
                    return 1;
            }

            if(rightDim.DimensionType == MeasureGroupDimensionType.Degenerate
                || rightDim.DimensionType == MeasureGroupDimensionType.Regular)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Searches case-insensitively by cube dimension ID; used to check whether an intermediate
        /// has already been placed in the result.
        /// </summary>
        private static bool IntermediateDimensionFound(List<MeasureGroupDimensionInfo> listToSearch, string Id)
        {
            for(int i = 0; i < listToSearch.Count; i++)
            {
                if(listToSearch[i].CubeDimIdentification.ID.Equals(Id, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        private static List<MeasureGroupDimensionInfo> SortDimensions(List<MeasureGroupDimensionInfo> listToSort)
        {
            // Works on a copy, because matched reference entries are removed from listToSort below
            // and the caller's list must keep all its entries.
            listToSort = new List<MeasureGroupDimensionInfo>(listToSort);
            List<MeasureGroupDimensionInfo> resultList = new List<MeasureGroupDimensionInfo>(listToSort.Count);
            int sortedItemsCount = 0;
            
            // Ищем все независимые измерения
            for(int i = 0; i < listToSort.Count; i++)
            {
                // Non-reference entries go first, in their original order. They stay in
                // listToSort, so sortedItemsCount is the number of entries that remain there once
                // every reference entry has been moved.
                if(listToSort[i].DimensionType != MeasureGroupDimensionType.RegularWithReferenceRelationship)
                {
                    resultList.Add(listToSort[i]);
                    sortedItemsCount++;
                }
            }
            // Добавляем зависимые измерения после их промежуточных
            while(listToSort.Count > sortedItemsCount)
            {
                // Each pass moves every reference entry whose intermediate is already in
                // resultList, and i advances only when nothing was removed. Passes repeat until
                // only the non-reference entries remain. Every reference entry's intermediate must
                // therefore be in the list, either directly or as another reference entry;
                // otherwise a pass moves nothing and the loop does not end. Example: [A via B, B
                // regular, C via A] gives resultList [B]; one pass then moves A and C, giving [B,
                // A, C].
                for(int i = 0; i < listToSort.Count; )
                {
                    if(listToSort[i].DimensionType == MeasureGroupDimensionType.RegularWithReferenceRelationship)
                    {
                        if(IntermediateDimensionFound(resultList, listToSort[i].IntermediateDimIdentification.ID))
                        {
                            resultList.Add(listToSort[i]);
                            listToSort.Remove(listToSort[i]);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Создание измерений группы мер
        /// </summary>
        /// <param name="measureGroup"></param>
        /// <param name="mgInfo"></param>
        private static void CreateMeasureGroupDimensions(MeasureGroup measureGroup, Cube cube,
                                                        CubeInfoBase cubeInfo,
                                                        List<MeasureGroupDimensionInfo> mgDimensionsInfo, OLAPException parentException)
        {
            // CreateReferenceMeasureGroupDimension looks up the intermediate dimension among those
            // already added to measureGroup, so intermediates must be added first. SortDimensions
            // places every non-reference dimension ahead of the rest and each reference dimension
            // after its intermediate. The sort works on a copy of the list it is given, so
            // measureGroupInfo.MGDimensions keeps all its entries after this call. An
            // intermediate listed in ExcludedDimensions is never added, and a reference
            // dimension through it fails with CannotFindMeasureGroupDimensionException.
            mgDimensionsInfo = SortDimensions(mgDimensionsInfo);
            // Entries whose cube dimension is in ExcludedDimensions are skipped without any error.
            for (int i = 0; i < mgDimensionsInfo.Count; i++)
            {
                if (!cubeInfo.ExcludedDimensions.Contains(mgDimensionsInfo[i].CubeDimIdentification.ID))
                {
                    try
                    {
                        // Находим соответствующее измерение куба
                        CubeDimension cubeDimension =
                            cube.Dimensions.Find(mgDimensionsInfo[i].CubeDimIdentification.ID);
                        // The cube dimension must already exist, so CreateCube adds cube
                        // dimensions before measure groups.
                        if (cubeDimension == null)
                        {
                            throw new CannotFindCubeDimensionException(cube.Name, mgDimensionsInfo[i].CubeDimIdentification.Name);
                        }
                        MeasureGroupDimension mgDimension = null;

                        // The builders get a null parent, so their wrapped errors are thrown and
                        // reach the catch below, which records them under parentException. Any
                        // other DimensionType leaves mgDimension null, and nothing is added.
                        switch (mgDimensionsInfo[i].DimensionType)
                        {
                            case MeasureGroupDimensionType.Regular:
                                mgDimension = CreateRegularMeasureGroupDimension(mgDimensionsInfo[i], cubeDimension, null);
                                break;
                            case MeasureGroupDimensionType.RegularWithReferenceRelationship:
                                mgDimension = CreateReferenceMeasureGroupDimension(mgDimensionsInfo[i], cubeDimension,
                                                                                   measureGroup, null);
                                break;
                            case MeasureGroupDimensionType.Degenerate:
                                mgDimension = CreateDegenerateMeasureGroupDimension(mgDimensionsInfo[i], cubeDimension, null);
                                break;
                        }
                        if (mgDimension != null)
                        {
                            measureGroup.Dimensions.Add(mgDimension);
                        }
                    }
                    catch(Exception e)
                    {
                        ProcessException(parentException, e);
                    }
                }
            }
        }

        /// <summary>
        /// Создаёт разделы группы мер по их описанию
        /// </summary>
        /// <param name="measureGroup"></param>
        /// <param name="partitions"></param>
        private static void CreateMultiplePartitions(MeasureGroup measureGroup, List<PartitionInfo> partitions)
        {
            // Used on the editions that allow several partitions. Each described partition is
            // copied with its own name, ID, slice, storage and processing settings.
            for (int i = 0; i < partitions.Count; i++)
            {
                Partition partition = measureGroup.Partitions.Add(partitions[i].identificationInfo.Name,
                    partitions[i].identificationInfo.ID);
                partition.AggregationPrefix = partitions[i].AggregationPrefix;
                partition.Description = partitions[i].Description;
                partition.ProcessingMode = partitions[i].ProcessingMode;
                partition.ProcessingPriority = partitions[i].ProcessingPriority;
                partition.Slice = partitions[i].Slice;
                partition.StorageLocation = partitions[i].StorageLocation;
                partition.StorageMode = partitions[i].StorageMode;

                // Table sources are bound by table name within the schema named by
                // Resources.defaultSchemaName. Any other source type is bound by its query text.
                // Both bindings use DSView.
                if(partitions[i].Source.TableType == TableType.Table)
                {
                    partition.Source = new TableBinding(DSView.ID, Resources.defaultSchemaName, partitions[i].Source.Name);
                }
                else
                {
                    partition.Source = new QueryBinding(DSView.ID, partitions[i].Source.QueryDefinition);
                }
               
                CreateAnnotations(partition.Annotations, partitions[i].Annotations);
            }
        }

        /// <summary>
        /// Создаёт единственный раздел группы мер
        /// </summary>
        /// <param name="measureGroup"></param>
        /// <param name="partitions"></param>
        private static void CreateSinglePartition(MeasureGroup measureGroup, List<PartitionInfo> partitions)
        {
            // On other editions only the first PartitionInfo is used, so the list must not be
            // empty. The partition takes the measure group's name: a group named Sales gets
            // partition Sales with aggregation prefix Sales_Sales. It is forced to MOLAP with
            // regular processing and is always bound to the first source's table name.
            Partition partition = measureGroup.Partitions.Add(measureGroup.Name, partitions[0].identificationInfo.ID);
            partition.AggregationPrefix = measureGroup.Name + "_" + measureGroup.Name;

            partition.Description = measureGroup.Description;
            partition.StorageMode = StorageMode.Molap;
            partition.ProcessingMode = ProcessingMode.Regular;
            
            partition.Source = new TableBinding(DSView.ID, Resources.defaultSchemaName, partitions[0].Source.Name);

            CreateAnnotations(partition.Annotations, partitions[0].Annotations);
        }

        /// <summary>
        /// Создание разделов группы мер
        /// </summary>
        /// <param name="measureGroup"></param>
        private static void CreateMeasureGroupPartitions(MeasureGroup measureGroup, List<PartitionInfo> partitions)
        {
            // This edition list matches the one in CreateMeasureGroupMeasures, so full aggregate
            // functions and multiple partitions are chosen on the same editions.
            if (DB.Parent.Edition == ServerEdition.Developer ||
                DB.Parent.Edition == ServerEdition.Evaluation ||
                DB.Parent.Edition == ServerEdition.LocalCubeEngine ||
                DB.Parent.Edition == ServerEdition.BusinessIntelligence ||
                DB.Parent.Edition == ServerEdition.EnterpriseCore)
            {
                CreateMultiplePartitions(measureGroup, partitions);
            }
            else
            {
                CreateSinglePartition(measureGroup, partitions);
            }
        }

        /// <summary>
        /// Создаёт аннотацию с заданными параметрами
        /// </summary>
        /// <param name="annInfo"></param>
        /// <returns></returns>
        private static Microsoft.AnalysisServices.Annotation CreateAnnotation(AnnotationInfo annInfo)
        {
            // Copies the name, value and visibility of the description into a new AMO annotation.
            Microsoft.AnalysisServices.Annotation annotation = new Microsoft.AnalysisServices.Annotation(annInfo.Name, annInfo.Value);
            annotation.Visibility = annInfo.Visibility;
            return annotation;
        }

        /// <summary>
        /// Создаёт все аннотации 
        /// </summary>
        /// <param name="annotations"></param>
        /// <param name="annotationsInfo"></param>
        private static void CreateAnnotations(AnnotationCollection annotations, Dictionary<string, AnnotationInfo> annotationsInfo)
        {
            // Only the dictionary's values are used. The keys are ignored, so each annotation's
            // name comes from its AnnotationInfo.
            foreach (AnnotationInfo annInfo in annotationsInfo.Values)
            {
                annotations.Add(CreateAnnotation(annInfo));
            }
        }

        /// <summary>
        /// Создание группы мер куба
        /// </summary>
        /// <param name="cube"></param>
        /// <param name="cubeInfo"></param>
        /// <param name="mgInfo"></param>
        private static void CreateCubeMeasureGroup(Cube cube, CubeInfoBase cubeInfo, MeasureGroupInfo measureGroupInfo,
            OLAPException parentException)
        {
            // cubeMeasureGroupException collects every non-fatal error of this group. It is passed
            // on only if it has children, or, when the group fails as a whole, after being wrapped
            // around the cause.
            MeasureGroup measureGroup = null;
            CannotCreateCubeMeasureGroupException cubeMeasureGroupException =
                new CannotCreateCubeMeasureGroupException(String.Format(
                    "Ошибки при добавлении группы мер \"{0}\" в куб \"{1}\"", measureGroupInfo.Name, cubeInfo.Name));
            try
            {
                // Создаём группу мер
                measureGroup = cube.MeasureGroups.Add(measureGroupInfo.Name, measureGroupInfo.ID);
                measureGroup.AggregationPrefix = measureGroupInfo.AggregationPrefix;
                measureGroup.DataAggregation = measureGroupInfo.DataAggregation;
                measureGroup.Description = measureGroupInfo.Description;
                measureGroup.IgnoreUnrelatedDimensions = measureGroupInfo.IgnoreUnrelatedDimensions;
                measureGroup.ProcessingMode = measureGroupInfo.ProcessingMode;
                measureGroup.ProcessingPriority = measureGroupInfo.ProcessingPriority;
                measureGroup.StorageLocation = measureGroupInfo.StorageLocation;
                measureGroup.StorageMode = measureGroupInfo.StorageMode;
                measureGroup.Type = measureGroupInfo.Type;

                // Создаем меры
                CreateMeasureGroupMeasures(measureGroup, measureGroupInfo.Measures, cubeMeasureGroupException);

                // Создаем измерения
                CreateMeasureGroupDimensions(measureGroup, cube, cubeInfo, measureGroupInfo.MGDimensions,
                    cubeMeasureGroupException);

                // A group in which every dimension failed or was excluded cannot be kept, so this
                // throws. The catch then removes the half-built group from the cube and reports
                // it. Errors in measures alone do not stop the group.
                if(measureGroup.Dimensions.Count <= 0)
                {
                    throw new MeasureGroupHasNoDimensionsException(String.Format("Группа мер \"{0}\"не содержит ни одного измерения", measureGroup.Name));
                }

                // Создаем разделы
                CreateMeasureGroupPartitions(measureGroup, measureGroupInfo.Partitions);

                CreateAnnotations(measureGroup.Annotations, measureGroupInfo.Annotations);

                // Если случились ошибки при загрузке элементов группы мер - группу тоже пробрасываем как
                // обработанный Exception с ошибками загрузки
                if(cubeMeasureGroupException.Children.Count > 0)
                {
                    // The group stays in the cube, but its collected errors go to the caller,
                    // which logs them as warnings.
                    ProcessException(parentException, cubeMeasureGroupException);
                }
            }
            catch (Exception e)
            {
                // measureGroup is null only when MeasureGroups.Add itself failed, in which case
                // there is nothing to remove.
                if (measureGroup != null)
                {
                    // Удаляем только что созданную группу мер
                    cube.MeasureGroups.Remove(measureGroup);
                }
                ProcessException(cubeMeasureGroupException, e);
                ProcessException(parentException, cubeMeasureGroupException);
            }
        }

        /// <summary>
        /// Создание расчета для куба
        /// </summary>
        /// <param name="cube"></param>
        /// <param name="calculationInfo"></param>
        private static void CreateCubeCalculation(Cube cube, CalculationInfo calculationInfo)
        {
            // Only the expression text is used. It becomes one more command of the default MDX
            // script, so CreateCubeScript must have run first.
            CreateCubeCalculation(cube, calculationInfo.Expression);
        }

        private static void CreateCubeCalculation(Cube cube, string expression)
        {
             cube.DefaultMdxScript.Commands.Add(new Command(expression));
        }
        #endregion

        #region single item operations
        /// <summary>
        /// Создаёт связи таблиц в представлении источника данных
        /// </summary>
        /// <param name="relations"></param>
        public static void CreateRelations(List<RelationInfo> relations, OLAPException parentException)
        {
            // An empty list creates no log node and sends no update to DSView.
            if (relations.Count > 0)
            {
                opCreateRelations =
                    AddLogOperation(Resources.msgCreateRelations, OperationStatus.Information, 10,
                    relations.Count);

                StartOperation(opCreateRelations);
                try
                {
                    // Выстраиваем очередь добавления отношений, так первыми добавятся отношения верхнего уровня
                    RelationComparer rComp = new RelationComparer();
                    // The sort reorders the caller's list in place, using the order defined by
                    // RelationComparer.
                    relations.Sort(rComp);
                    for(int i = 0; i < relations.Count; i++)
                    {
                        // AddRelation records its own failure under parentException, so one bad
                        // relation does not stop the rest. DSView.Update is sent once, after all
                        // relations are in the schema.
                        AddRelation(relations[i], parentException);
                    }

                    DSView.Update();

                    EndOperation(opCreateRelations);
                }
                catch (Exception e)
                {
                    // Reached when something escapes AddRelation (for example, when a null
                    // parentException makes it throw) or when DSView.Update fails. The log node is
                    // closed with the error, and nothing is rethrown.
                    EndOperationWithErrors(opCreateRelations, e);
                }
            }
        }
        
        /// <summary>
        /// Создание измерения куба. Измерения куба - ссылки на независимые измерения сервера, содержат
        /// объекты, отобранные для данного куба. Основное свойство - AllMemberAggregationUsage, влияющее
        /// на производительность куба при построении.
        /// </summary>
        /// <param name="cube"></param>
        /// <param name="cubeDimension"></param>
        private static void CreateCubeDimension(Cube cube, CubeDimensionInfoBase cubeDimensionInfo,
            OLAPException parentException)
        {
            
            try
            {
                // A cube dimension can only reference an existing database dimension. When none
                // has this DimensionID, nothing is added and no error is recorded; CreateCube's
                // check on the dimension count catches the case where none was added at all.
                if(DB.Dimensions.Find(cubeDimensionInfo.DimensionID) != null)
                {
                    CubeDimension cubeDimension = cube.Dimensions.Add(cubeDimensionInfo.DimensionID,
                        cubeDimensionInfo.Name, cubeDimensionInfo.ID);
                    cubeDimension.AllMemberAggregationUsage = cubeDimensionInfo.AllMemberAggregationUsage;
                    for (int i = 0; i < cubeDimensionInfo.Attributes.Count; i++)
                    {
                        // Per-attribute and per-hierarchy settings are applied only to entries
                        // that already exist in the new cube dimension. Described IDs with no
                        // match are ignored.
                        CubeAttribute cubeAttribute = cubeDimension.Attributes.Find(
                            cubeDimensionInfo.Attributes[i].AttributeID);
                        if (cubeAttribute != null)
                        {
                            cubeAttribute.AggregationUsage = cubeDimensionInfo.Attributes[i].AggregationUsage;
                            cubeAttribute.AttributeHierarchyEnabled = cubeDimensionInfo.Attributes[i].AttributeHierarchyEnabled;
                            cubeAttribute.AttributeHierarchyOptimizedState = cubeDimensionInfo.Attributes[i].AttributeHierarchyOptimizedState;
                            cubeAttribute.AttributeHierarchyVisible = cubeDimensionInfo.Attributes[i].AttributeHierarchyVisible;
                        }
                    }
                    for(int i = 0; i < cubeDimensionInfo.Hierarchies.Count; i++)
                    {
                        // HierarchyID is converted with ToString because the lookup takes a string
                        // ID.
                        CubeHierarchy hierarchy = cubeDimension.Hierarchies.Find(cubeDimensionInfo.Hierarchies[i].HierarchyID.ToString());
                        if(hierarchy != null)
                        {
                            hierarchy.Enabled = cubeDimensionInfo.Hierarchies[i].Enabled;
                            hierarchy.OptimizedState = cubeDimensionInfo.Hierarchies[i].OptimizedState;
                            hierarchy.Visible = cubeDimensionInfo.Hierarchies[i].Visible;
                        }
                    }
                    cubeDimension.HierarchyUniqueNameStyle = cubeDimensionInfo.HierarchyUniqueNameStyle;
                    cubeDimension.MemberUniqueNameStyle = cubeDimensionInfo.MemberUniqueNameStyle;
                    cubeDimension.Visible = cubeDimensionInfo.Visible;
                }
            }
            catch (Exception e)
            {
                CannotCreateCubeDimensionException ccdException =
                    new CannotCreateCubeDimensionException(
                        String.Format("Ошибка при добавлении измерения \"{0}\" в куб \"{1}\"", cubeDimensionInfo.Name,
                        cube.Name));
                // Wraps the cause with the dimension and cube names and records it.
                // CreateCubeDimensions passes on CreateCube's exception, so the cube build
                // continues with the other dimensions.
                ProcessException(ccdException, e);
                ProcessException(parentException, ccdException);
            }
        }

        /// <summary>
        /// Создает измерения куба
        /// </summary>
        /// <param name="cube"></param>
        /// <param name="cubeInfo"></param>
        private static void CreateCubeDimensions(Cube cube, CubeInfoBase cubeInfo, OLAPException parentException)
        {
            for (int i = 0; i < cubeInfo.Dimensions.Count; i++)
            {
                // Excluded dimensions are not added to the cube, and CreateMeasureGroupDimensions
                // skips the same IDs in each measure group, so both read the same
                // ExcludedDimensions list.
                if (!cubeInfo.ExcludedDimensions.Contains(cubeInfo.Dimensions[i].IdentificationInfo.ID))
                {
                    CreateCubeDimension(cube, cubeInfo.Dimensions[i], parentException);
                }
            }
        }

        /// <summary>
        /// Создаёт MDX-скрипт куба по умолчанию
        /// </summary>
        /// <param name="cube"></param>
        /// <param name="cubeInfo"></param>
        private static void CreateCubeScript(ref Cube cube, CubeInfoBase cubeInfo)
        {
            // Adds a script whose name and ID are both Default. Calculations are added afterwards
            // through cube.DefaultMdxScript.
            cube.MdxScripts.Add(new MdxScript("Default", "Default"));
        }

        /// <summary>
        /// Создание групп мер куба
        /// </summary>
        /// <param name="cube"></param>
        /// <param name="cubeInfo"></param>
        private static void CreateCubeMeasureGroups(ref Cube cube, CubeInfoBase cubeInfo, bool nonLinkedOnly, OLAPException parentException)
        {
            // In this mode every described group is added without checking for an existing one,
            // and linked groups are not created. CreateCube uses this mode whenever the cube has
            // regular groups.
            if (nonLinkedOnly)
            {
                // Создание групп мер куба без связанных
                for (int i = 0; i < cubeInfo.MeasureGroups.Count; i++)
                {
                    CreateCubeMeasureGroup(cube, cubeInfo, cubeInfo.MeasureGroups[i], parentException);
                }
            }
            else
            {
                // In the other mode, groups already in the cube are skipped by ID, so an existing
                // cube keeps them. Then every linked group is created from its source cube.
                for(int i = 0; i < cubeInfo.MeasureGroups.Count; i++)
                {
                    if (cube.MeasureGroups.Find(cubeInfo.MeasureGroups[i].ID) == null)
                    {
                        CreateCubeMeasureGroup(cube, cubeInfo, cubeInfo.MeasureGroups[i], parentException);
                    }
                }

                // Создание участвующих в отчёте, но пересчитываемых на других кубах групп мер
                for (int i = 0; i < cubeInfo.LinkedMeasureGroups.Count; i++)
                {
                    CreateLinkedMeasureGroup(ref cube, cubeInfo.LinkedMeasureGroups[i], parentException);
                }
            }
        }

        /// <summary>
        /// Создаёт вычисляемые счета на кубах
        /// </summary>
        /// <param name="cube"></param>
        /// <param name="cubeInfo"></param>
        private static void CreateCubeCalculations(ref Cube cube, CubeInfoBase cubeInfo)
        {
            // Создание основного скрипта куба
            CreateCubeScript(ref cube, cubeInfo);

            // Создаём расчеты на кубах
            if (cubeInfo.Calculations != null)
            {
                // A null Calculations list leaves the default script empty. Otherwise each
                // expression becomes one command, in list order.
                for (int i = 0; i < cubeInfo.Calculations.Count; i++)
                {
                    CreateCubeCalculation(cube, cubeInfo.Calculations[i]);
                }
            }
        }

        private static void CreateControlBlockAnnotation(AnnotationCollection annotations, 
            ControlBlock controlBlock)
        {
            // The control block is stored as an XML-valued annotation named controlblock, visible
            // through schema rowsets, next to the plain annotations.
            AddAnnotation(annotations, "controlblock", controlBlock.ToXMLNode(), AnnotationVisibility.SchemaRowset);
        }

        private static void AddAnnotation(AnnotationCollection annotations, string name, XmlNode node, 
            AnnotationVisibility visibility)
        {
            // This overload builds the annotation from an XmlNode, not from an AnnotationInfo.
            Microsoft.AnalysisServices.Annotation annotation = new Microsoft.AnalysisServices.Annotation(name, node);
            annotation.Visibility = visibility;
            annotations.Add(annotation);
        }
        #endregion

        #region TryCreateCube & Common functions
        private static void ProcessCubeException(OLAPException currentException, Exception e,
            LogLongOperation logLongOp)
        {
            // Records the cause under the cube's exception and ends the cube's log node as an
            // error. The node lists every collected child, both the earlier non-fatal errors and
            // this final cause.
            ProcessException(currentException, e);
            EndOperationWithErrors(logLongOp, currentException);
        }

        public static void TryCreateCube(CubeInfoBase cubeInfo, bool immediatelyUpdate,
            bool firstPass)
        {
            // A cube blocked earlier is only logged as an error with its BlockRestoreReason
            // message and then skipped. For example, AddTableToDataSourceView blocks a cube when
            // one of its tables could not be loaded.
            if (cubeInfo.BlockRestoreReason != null)
            {
                AddOperation(opRestoreCubes,
                    String.Format("Не могу добавить куб \"{0}\" - {1}", cubeInfo.Name,
                    cubeInfo.BlockRestoreReason.Message), OperationStatus.Error);
                return;
            }

            CreateCube(cubeInfo, immediatelyUpdate, firstPass);
        }
        public static void CreateCube(CubeInfoBase cubeInfo, bool immediatelyUpdate,
            bool firstPass)
        {
            // cubeOp is a child of opRestoreCubes and is null when logging is off. olapException
            // gathers every error for this cube so they can be logged together.
            LogLongOperation cubeOp = AddLongOperation(opRestoreCubes, Resources.msgAppendCube, cubeInfo.Name);
            CannotCreateCubeException olapException = new CannotCreateCubeException("Ошибки при добавлении куба");
            try
            {
                Cube cube = DB.Cubes.Find(cubeInfo.ID);

                // The full build runs on the first pass and for any cube with linked groups.
                // Otherwise the cube is taken as found, and only groups missing by ID are added.
                if (firstPass ||
                    cubeInfo.LinkedMeasureGroups.Count > 0)
                {
                    // Both checks run before anything is dropped, so an empty description leaves
                    // an existing cube in place.
                    if (cubeInfo.Dimensions.Count == 0)
                    {
                        throw new CubeDimensionsListIsEmptyException();
                    }
                    if (cubeInfo.MeasureGroups.Count == 0 && cubeInfo.LinkedMeasureGroups.Count == 0)
                    {
                        throw new CubeMeasureGroupsListIsEmptyException();
                    }
                    // An existing cube is dropped together with the cubes that depend on it before
                    // it is rebuilt. ProcessImpactObjects also passes their current definitions to
                    // databaseInfo.AddCubeInfo.
                    if (cube != null)
                    {
                        // Существующий куб и зависимые от него кубы удаляются перед повторным созданием
                        ProcessImpactObjects(cube);
                        cube = null;
                    }
                    if(cube == null)
                        cube = DB.Cubes.Add(cubeInfo.Name, cubeInfo.ID); ;
                    cube.Description = cubeInfo.Description;
                    // The cube reads data through DSView by its name, so the data source view must
                    // exist before any cube is built.
                    cube.Source = new DataSourceViewBinding(DSView.Name);
                    
                    cube.StorageMode = StorageMode.Molap;

                    // Обязательно должны производиться в указанном порядке - сначала измерение, потом связи
                    CreateCubeDimensions(cube, cubeInfo, olapException);
                    // Failed cube dimensions are only recorded, so the cube is abandoned only when
                    // none could be added.
                    if (cube.Dimensions.Count == 0)
                    {
                        throw new CubeHasNoDimensionsException();
                    }

                    // Группы мер
                    if (cubeInfo.MeasureGroups.Count > 0)
                    {
                        // A cube with regular groups does not get its linked groups here. Only a
                        // cube without regular groups goes through the mode that creates linked
                        // ones.
                        CreateCubeMeasureGroups(ref cube, cubeInfo, true, olapException);
                    }
                    else
                    {
                        CreateCubeMeasureGroups(ref cube, cubeInfo, false, olapException);
                    }

                    // Failed groups remove themselves, so this catches a cube in which every group
                    // failed. A cube that has linked groups is exempt from this check.
                    if (cube.MeasureGroups.Count == 0 && cubeInfo.LinkedMeasureGroups.Count == 0)
                    {
                        throw new CubeHasNoMeasureGroupsException();
                    }

                    // Создание вычислений на кубе
                    CreateCubeCalculations(ref cube, cubeInfo);

                    // Создание аннотаций
                    CreateAnnotations(cube.Annotations, cubeInfo.Annotations);
                    // Annotations are added after the groups and scripts, just before validation.
                    CreateControlBlockAnnotation(cube.Annotations, cubeInfo.ControlBlock);
                }
                else
                {
                    // Without the full build, the cube is reused as found. Any groups missing by
                    // ID are added, and so are linked groups.
                    CreateCubeMeasureGroups(ref cube, cubeInfo, false, olapException);
                    if (cube.MeasureGroups.Count == 0)
                    {
                        throw new CubeHasNoMeasureGroupsException();
                    }
                }

                // Валидация куба
                ValidationErrorCollection errors = new ValidationErrorCollection();
                // Validation problems are logged as warnings only and do not stop the update
                // below.
                if (!cube.Validate(errors, true))
                {
                    foreach (ValidationError e in errors)
                    {
                        AddOperation(cubeOp, String.Format("При валидации куба обнаружена ошибка: {0}, код ошибки: {1}",
                            e.FullErrorText, e.ErrorCode), OperationStatus.Warning);
                    }
                }

                if (immediatelyUpdate)
                {
                    // With immediatelyUpdate, the cube and everything under it is sent to the
                    // server now, using the cube's UpdateMode.
                    cube.Update(UpdateOptions.ExpandFull, cubeInfo.UpdateMode);
                }
                // If non-fatal errors were collected, the log node ends as a warning with each
                // error listed; otherwise it ends as plain success.
                if (olapException.Children.Count > 0)
                {
                    EndOperationWithWarnings(cubeOp, olapException);
                }
                else
                {
                    EndOperation(cubeOp);
                }
            }
            catch(Exception e)
            {
                // Any thrown error, including the empty-list and no-dimension checks above, ends
                // this cube's log node as an error. Nothing is rethrown, so CreateCubes goes on to
                // the next cube.
                ProcessCubeException(olapException, e, cubeOp);
            }
        }
        #endregion

        #region resloving linked measure group dependencies
        /// <summary>
        /// Matches the measure ID ignoring case; returns null when the description has no such
        /// measure.
        /// </summary>
        private static MeasureInfo GetMeasure(MeasureGroupInfo MGInfo, string measureID)
        {
            for(int i = 0; i < MGInfo.Measures.Count; i++)
            {
                if(MGInfo.Measures[i].ID.Equals(measureID, StringComparison.OrdinalIgnoreCase))
                {
                    return MGInfo.Measures[i];
                }
            }
            return null;
        }

        private static void FilterLinkedMeasureGroupMeasures(ref MeasureGroup MG, MeasureGroupInfo MGInfo)
        {
            // Linking copies every measure of the source group. This loop keeps only the measures
            // listed in MGInfo, renames each to its described name, and removes the rest. i
            // advances only when a measure is kept, because RemoveAt shifts the next measure into
            // slot i. Example: measures m1, m2, m3 with m1 and m3 described leaves m1 and m3.
            for(int i = 0; i < MG.Measures.Count; )
            {
                MeasureInfo mInfo = GetMeasure(MGInfo, MG.Measures[i].ID);
                if(mInfo != null)
                {
                    MG.Measures[i].Name = mInfo.Name;
                    i++;
                }
                else
                {
                    MG.Measures.RemoveAt(i, true);
                }
            }
        }

        private static void AddLinkedMeasureGroupDimensions(MeasureGroupDimensionCollection sourceDimensions,
                                                            ref MeasureGroup measureGroup, Cube cube, OLAPException parentException)
        {
            MeasureGroupDimension dim = null;
            for(int i = 0; i < sourceDimensions.Count; i++)
            {
                try
                {
                    // Only source dimensions whose cube dimension ID also exists in this cube are
                    // cloned in; the others are left out without error.
                    CubeDimension cubeDimension = cube.Dimensions.Find(
                        sourceDimensions[i].CubeDimension.ID);
                    if (cubeDimension != null)
                    {
                        dim = (MeasureGroupDimension)sourceDimensions[i].Clone();
                        measureGroup.Dimensions.Add(dim);
                    }
                    
                }
                catch (Exception e)
                {
                    ProcessException(parentException, e);
                }
            }
        }

        private static void CreateLinkedMeasureGroup(ref Cube cube, MeasureGroupInfo MGInfo,
            OLAPException parentException)
        {
            Cube sourceCube = null;
            MeasureGroup sourceMG = null;
            MeasureGroup measureGroup = null;

            CannotCreateLinkedMeasureGroupException linkedMGException = new CannotCreateLinkedMeasureGroupException(
                    String.Format("Ошибки при добавлении связанной группы мер \"{0}\"", MGInfo.Name));

            try
            {
                // The source cube and group are looked up by ID in DB, so the source cube must
                // already have been built.
                sourceCube = DB.Cubes[MGInfo.Source.CubeID];
                sourceMG = sourceCube.MeasureGroups[MGInfo.Source.MeasureGroupID];
                // LinkMeasureGroup copies the source group into this cube. Its name and source are
                // then overwritten with the described name and with a binding to the source cube
                // and group through the described data source.
                measureGroup = cube.LinkMeasureGroup(sourceMG, MGInfo.Source.DataSourceID,
                    MGInfo.ID);

                measureGroup.Name = MGInfo.Name;
                measureGroup.Source = new MeasureGroupBinding(MGInfo.Source.DataSourceID,
                    sourceCube.ID, sourceMG.ID);

                FilterLinkedMeasureGroupMeasures(ref measureGroup, MGInfo);
                AddLinkedMeasureGroupDimensions(sourceMG.Dimensions, ref measureGroup, cube,
                    linkedMGException);

                // Если случились ошибки при загрузке элементов группы мер - группу тоже пробрасываем как
                // обработанный Exception с ошибками загрузки
                if (linkedMGException.Children.Count > 0)
                {
                    ProcessException(parentException, linkedMGException);
                }
            }
            catch (Exception e)
            {
                // A failure in the source lookup or the link is wrapped with the group name and
                // recorded, and the cube build continues.
                ProcessException(linkedMGException, e);
                ProcessException(parentException, linkedMGException);
            }
        }
        #endregion

        #region cubes creation
        private static void CreateCubes()
        {
            // Regular cubes without measure groups are not built at all, and virtual cubes are
            // processed only when they have linked groups.
            opRestoreCubes =
                AddLogOperation(Resources.msgRestoreCubes,
                OperationStatus.Information, 0, databaseInfo.Cubes.Count);

            StartOperation(opRestoreCubes);
            try
            {
                for (int i = 0; i < databaseInfo.Cubes.Count; i++)
                {
                    if (databaseInfo.Cubes[i].MeasureGroups.Count > 0)
                    {
                        TryCreateCube(databaseInfo.Cubes[i], true, true);
                    }
                }

                // Сначала загружаем обычные кубы, т.к. на них будут необходимы ссылки виртуальных
                for (int i = 0; i < databaseInfo.VirtualCubes.Count; i++)
                {
                    if (databaseInfo.VirtualCubes[i].LinkedMeasureGroups.Count > 0)
                    {
                        // Virtual cubes go through CreateCube with firstPass false, but because
                        // they have linked groups they still take the full build path.
                        TryCreateCube(databaseInfo.VirtualCubes[i], true, false);
                    }
                }
            }
            finally
            {
                // The phase node is closed in finally. TryCreateCube does not throw for ordinary
                // cube errors, since CreateCube logs them.
                EndOperation(opRestoreCubes);
            }
        }
        #endregion

        #region DataItem creation
        /// <summary>
        /// Проверяет наличие таблицы в представлении источника данных
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private static bool CheckTableExist(string tableName, OLAPException parentException)
        {
            try
            {
                // Looks the table up by name in the schema. A missing table throws
                // TableNotExistException, which escapes to the caller when the parent is null, so
                // with a null parent the method either returns true or throws.
                int tableIndex = DSView.Schema.Tables.IndexOf(tableName);
                if (tableIndex < 0)
                {
                    throw new TableNotExistException(tableName);
                }
                return tableIndex >= 0;
            }
            catch(Exception e)
            {
                ProcessException(parentException, e);
                return false;
            }
        }

        /// <summary>
        /// Создаёт объект сервера DataItem по описанию поля таблицы
        /// </summary>
        /// <param name="columnInfo"></param>
        /// <returns></returns>
        private static DataItem CreateDataItem(ColumnInfo columnInfo, OLAPException parentException)
        {
            DataItem dataItem = null;
            try
            {
                // A missing table throws here and is wrapped by the catch below, so it is reported
                // as a DataItem failure for this column.
                CheckTableExist(columnInfo.TableName, null);
                DataTable dataSourceTable = DSView.Schema.Tables[columnInfo.TableName];
                // The column is looked up by its described name in the loaded DataTable, while the
                // DataItem receives the upper-cased name from GetColumnName.
                DataColumn dataSourceColumn = dataSourceTable.Columns[columnInfo.ColumnName];
                if (dataSourceColumn != null)
                {
                    // The OLE DB type comes from the .NET column type through
                    // OleDbTypeConverter.GetRestrictedOleDbType. The size comes from MaxLength,
                    // which stays -1 when the loaded schema set no length.
                    dataItem = new DataItem(columnInfo.TableName, GetColumnName(columnInfo),
                                                                OleDbTypeConverter.GetRestrictedOleDbType(dataSourceColumn.DataType));
                    dataItem.DataSize = dataSourceColumn.MaxLength;
                }
                else
                {
                    throw new CannotCreateCreateDataItemException(
                        String.Format("В таблице \"{0}\" не найдено поле \"{1}\"", columnInfo.TableName,
                        columnInfo.ColumnName));
                }

                return dataItem;
            }
            catch (Exception e)
            {
                // Every caller in this class passes a null parent, so the wrapper is thrown. Only
                // with a non-null parent does the method return here, and then dataItem may be
                // null.
                CannotCreateCreateDataItemException createDataItemException =
                    new CannotCreateCreateDataItemException(
                    String.Format("Не могу создать DataItem для [{0}].[{1}]",
                    columnInfo.TableName, columnInfo.ColumnName));
                ProcessException(createDataItemException, e);
                ProcessException(parentException, createDataItemException);
                return dataItem;
            }
        }

        /// <summary>
        /// Example: with ExpressionName CalcKey, a column named calckey yields CALCKEY; a column
        /// named Id yields ID.
        /// </summary>
        static string GetColumnName(ColumnInfo column)
        {
            // When the column is the computed column named by the table's ExpressionName, that
            // name is returned; either name is upper-cased to match the names set in
            // AddTableToDataSourceView.
            if (string.IsNullOrEmpty(column.Table.ExpressionName) ||
                !column.ColumnName.Equals(column.Table.ExpressionName, StringComparison.OrdinalIgnoreCase))
                return column.ColumnName.ToUpperInvariant();
            else
                return column.Table.ExpressionName.ToUpperInvariant();
        }

        /// <summary>
        /// Создаёт объект сервера DataItem, при этом создаётся в таблице новое поле таблицы. Выделял в отдельной
        /// функции, так как при создании DataItem указывается только таблица и поле, а DataItem понадобился для
        /// создания RollUp, который сам в Custom RollUp описывает поле новой таблицы
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="rollUpInfo"></param>
        /// <returns></returns>
        private static DataItem AddRollUpColumn(string tableName, RollUpInfo rollUpInfo, OLAPException parentException)
        {
            // Adds the roll-up column to the loaded table as a logical String column computed from
            // SafeExpression, tags it with the extended properties of a computed column, and sends
            // DSView.Update immediately. When a column of that name already exists, nothing is
            // added and the method returns null.
            DataColumn newDataColumn = null;
            try
            {
                CheckTableExist(tableName, null);
                DataTable dataSourceTable = DSView.Schema.Tables[tableName];
                string columnName = rollUpInfo.SafeComputedColumnName;
                string expression = rollUpInfo.SafeExpression;
                if (dataSourceTable.Columns.IndexOf(columnName) < 0)
                {
                    newDataColumn = dataSourceTable.Columns.Add(columnName, Type.GetType("System.String"),
                                                                expression);
                    newDataColumn.ExtendedProperties.Add("DbColumnName", columnName);
                    newDataColumn.ExtendedProperties.Add("ComputedColumnExpression", expression);
                    newDataColumn.ExtendedProperties.Add("IsLogical", "True");
                    DSView.Update();
                }

                return newDataColumn != null
                    ? new DataItem(tableName, newDataColumn.ColumnName,
                                 OleDbTypeConverter.GetRestrictedOleDbType(newDataColumn.DataType))
                    : null;
            }
            catch(Exception e)
            {
                // With the null parent used by CreateDimensionAttributes, the wrapper is thrown. A
                // failed roll-up column is therefore reported through that loop's catch, after the
                // attribute itself was already added.
                CannotCreateRollUpColumnException rollUpException = new CannotCreateRollUpColumnException(
                    String.Format("Не могу создать CustomRollUp \"{0}\"", rollUpInfo.Name));
                ProcessException(rollUpException, e);
                ProcessException(parentException, rollUpException);
                return null;
            }
        }

        #endregion

        #region add core objects

        /// <summary>
        /// Добавление связей таблиц в представлении источника данных. Работает только при обновлении DSView
        /// </summary>
        /// <param name="relInfo"></param>
        private static void AddRelation(RelationInfo relInfo, OLAPException parentException)
        {
            // Creates a child node of opCreateRelations for each relation. The node ends as
            // Success even when the relation already existed or one of its columns was not found.
            LogOperation opAddRelation = AddOperation(opCreateRelations, Resources.msgAppendRelation, relInfo.Name);
            try
            {
                string pkName = relInfo.PrimaryKey.TableName;
                string fkName = relInfo.ForeignKey.TableName;
                // Both tables must be in DSView. With a null parent, a missing table throws into
                // the catch below.
                CheckTableExist(pkName, null);
                CheckTableExist(fkName, null);
                
                string relationName = relInfo.Name;
                // Relations are keyed by name, so a later relation with the same name is ignored.
                if (!DSView.Schema.Relations.Contains(relationName))
                {
                    DataColumn enforcedFk = DSView.Schema.Tables[fkName].Columns[relInfo.ForeignKey.ColumnName];
                    DataColumn primaryKeyColumn =
                        DSView.Schema.Tables[pkName].Columns[relInfo.PrimaryKey.ColumnName];

                    if (primaryKeyColumn != null && enforcedFk != null)
                    {
                        // The last argument, false, adds the relation without creating
                        // constraints, consistent with the schema's EnforceConstraints being off.
                        DSView.Schema.Relations.Add(relationName, primaryKeyColumn, enforcedFk, false);
                    }
                }
                EndOperation(opAddRelation, OperationStatus.Success);
            }
            catch (Exception e)
            {
                // The failure is both logged under this relation's node and recorded, wrapped,
                // under parentException.
                EndOperationWithErrors(opAddRelation, e);

                CannotCreateRelationException cannotCreateRelationException =
                    new CannotCreateRelationException(
                        String.Format("Не могу создать отношение [{0}].[{1}] к [{2}].[{3}]",
                        relInfo.ForeignKey.TableName, relInfo.ForeignKey.ColumnName,
                        relInfo.PrimaryKey.TableName, relInfo.PrimaryKey.ColumnName));
                ProcessException(cannotCreateRelationException, e);
                ProcessException(parentException, cannotCreateRelationException);
            }
        }

        /// <summary>
        /// Устанавливает поле имени атрибута
        /// </summary>
        /// <param name="attr"></param>
        /// <param name="columnInfo"></param>
        private static void SetAttributeNameColumn(Dimension dimension, DimensionAttribute attr, 
            ColumnInfo columnInfo, OLAPException parentException)
        {
            try
            {
                // Passing null makes CreateDataItem throw. The catch wraps the error and, since
                // AddAttribute also passes null, throws it on to AddAttribute.
                attr.NameColumn = CreateDataItem(columnInfo, null);
                if (attr.NameColumn != null)
                {
                    // The name column is always treated as WChar, whatever the source column type.
                    attr.NameColumn.DataType = OleDbType.WChar;
                }
            }
            catch (Exception e)
            {
                CannotSetAttributeNameColumnException notSetAttributeNameColumnException =
                    new CannotSetAttributeNameColumnException(
                        String.Format("Не могу установить поле имени [{0}][{1}] для аттрибута \"{2}\"",
                        columnInfo.TableName, columnInfo.ColumnName, attr.Name));
                ProcessException(notSetAttributeNameColumnException, e);
                ProcessException(parentException, notSetAttributeNameColumnException);
            }
        }

        /// <summary>
        /// Добавляет атрибут в измерение
        /// </summary>
        /// <param name="dim"></param>
        /// <param name="attrInfo"></param>
        /// <param name="ParentException"></param>
        /// <returns></returns>
        private static DimensionAttribute AddAttribute(Dimension dim, AttributeInfo attrInfo, OLAPException parentException)
        {
            // An attribute whose ID equals SafeName is returned untouched. So if the key
            // attribute, which CreateDimension adds first, appears again in the attribute list, it
            // is not added twice.
            DimensionAttribute attr = dim.Attributes.Find(attrInfo.SafeName);
            if (attr == null)
            {
                try
                {
                    attr = new DimensionAttribute(attrInfo.SafeName);
                    for (int colNum = 0; colNum < attrInfo.KeyColumns.Count; colNum++)
                    {
                        // Each key column must resolve, or the attribute is not added.
                        DataItem dataItem = CreateDataItem(attrInfo.KeyColumns[colNum], null);
                        attr.KeyColumns.Add(dataItem);
                    }
                    SetAttributeNameColumn(dim, attr, attrInfo.NameColumn, null);

                    attr.AttributeHierarchyDisplayFolder = attrInfo.AttributeHierarchyDisplayFolder;
                    attr.AttributeHierarchyEnabled = attrInfo.AttributeHierarchyEnabled;
                    attr.AttributeHierarchyOrdered = attrInfo.AttributeHierarchyOrdered;
                    attr.AttributeHierarchyVisible = attrInfo.AttributeHierarchyVisible;
                    attr.Description = attrInfo.Description;
                    attr.DefaultMember = attrInfo.DefaultMember;
                    attr.IsAggregatable = attrInfo.IsAggregatable;
                    attr.MemberNamesUnique = attrInfo.MemberNamesUnique;
                    attr.MembersWithData = attrInfo.MembersWithData;
                    attr.MembersWithDataCaption = attrInfo.MembersWithDataCaption;
                    attr.NamingTemplate = attrInfo.NamingTemplate;
                    attr.OrderBy = attrInfo.OrderBy;
                    attr.OrderByAttributeID = attrInfo.OrderByAttributeID;
                    attr.RootMemberIf = attrInfo.RootMemberIf;
                    attr.Type = attrInfo.Type;
                    attr.Usage = attrInfo.Usage;
                    // The attribute joins the dimension only after every column and property is
                    // set, so a failure above leaves the dimension unchanged.
                    dim.Attributes.Add(attr);
                }
                catch(Exception e)
                {
                    // With a null parent the wrapper is thrown. Every caller here passes null, so
                    // CreateDimension and CreateDimensionAttributes receive the failure as an
                    // exception.
                    CannotCreateDimensionAttributeException cannotCreateDimensionAttributeException =
                        new CannotCreateDimensionAttributeException(
                            String.Format("Не могу добавить в измерение \"{0}\" аттрибут \"{1}\"", dim.Name,
                            attrInfo.SafeName));
                    ProcessException(cannotCreateDimensionAttributeException, e);
                    ProcessException(parentException, cannotCreateDimensionAttributeException);
                }
            }
            return attr;
        }

        /// <summary>
        /// Дополнение структуры измерения для создания иерархии родитель - потомок
        /// </summary>
        /// <param name="dim"></param>
        /// <param name="idAttr"></param>
        /// <param name="attr"></param>
        /// <param name="attrInfo"></param>
        /// <param name="ParentException"></param>
        private static void CreateParentChildHierarchy(Dimension dim, DimensionAttribute idAttr, DimensionAttribute attr,
                                AttributeInfo attrInfo, OLAPException parentException)
        {
            try
            {
                // Parent-child setup here only changes visibility: the parent attribute's own
                // hierarchy is shown, and the key attribute's hierarchy is hidden.
                attr.AttributeHierarchyVisible = true;
                idAttr.AttributeHierarchyVisible = false;
            }
            catch(Exception e)
            {
                ProcessException(parentException, e);
            }
        }

        /// <summary>
        /// Создаёт атрибуты измерения; для атрибутов с Usage = Parent настраивает иерархию родитель - потомок
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="idAttr"></param>
        /// <param name="attributes"></param>
        private static void CreateDimensionAttributes(ref Dimension dimension, DimensionAttribute idAttr,
            List<AttributeInfo> attributes, OLAPException parentException)
        {
            for (int i = 0; i < attributes.Count; i++)
            {
                try
                {
                    // AddAttribute gets a null parent, so a failed attribute throws, is recorded
                    // here under parentException, and the loop moves on to the next attribute.
                    DimensionAttribute attr = AddAttribute(dimension, attributes[i], null);
                    if (attr.Usage == AttributeUsage.Parent)
                    {
                        CreateParentChildHierarchy(dimension, idAttr, attr, attributes[i], null);
                    }

                    // найти таблицу, в которой лежит ключ и создать в ней колонку по определённому правилу
                    if (attributes[i].CustomRollUpInfo != null)
                    {
                        // The roll-up column is created in the table of the first key column, so
                        // the attribute must have at least one key column.
                        attr.CustomRollupColumn = AddRollUpColumn(attributes[i].KeyColumns[0].TableName,
                                                                  attributes[i].CustomRollUpInfo, null);
                    }
                }
                catch (Exception e)
                {
                    ProcessException(parentException, e);
                }
            }
        }

        /// <summary>
        /// Создать отношения аттрибутов в измерении на сервере
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="attributes"></param>
        private static void CreateAttributeRelations(ref Dimension dimension, List<AttributeInfo> attributes,
            OLAPException parentException)
        {
            // Runs after all attributes exist, so a relationship can point at an attribute that
            // comes later in the list.
            for (int i = 0; i < attributes.Count; i++)
            {
                if (attributes[i].AttrRelationShips.Count > 0)
                {
                    try
                    {
                        // The source attribute is found by name and the related one by ID. A
                        // related attribute that is not found is skipped without error.
                        DimensionAttribute attr = dimension.Attributes.FindByName(attributes[i].SafeName);
                        if (attr != null)
                        {
                            for (int relNum = 0; relNum < attributes[i].AttrRelationShips.Count; relNum++)
                            {
                                DimensionAttribute relAttr = dimension.Attributes.Find(attributes[i].AttrRelationShips[relNum].AttributeID);
                                if (relAttr != null)
                                {
                                    AttributeRelationship addedRelnship =
                                        new AttributeRelationship(relAttr.ID);
                                    // An empty relationship name falls back to the related
                                    // attribute's ID.
                                    addedRelnship.Name = !string.IsNullOrEmpty(attributes[i].AttrRelationShips[relNum].Name)
                                        ? attributes[i].AttrRelationShips[relNum].Name
                                        : relAttr.ID;
                                    attr.AttributeRelationships.Add(addedRelnship);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ProcessException(parentException, e);
                    }
                }
            }
        }

        /// <summary>
        /// Создаёт иерархию измерения по описанию её уровней
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="hierarchyInfo"></param>
        /// <returns></returns>
        private static void CreateDimensionHierarchy(ref Dimension dimension, HierarchyInfo hierarchyInfo, OLAPException parentException)
        {
            try
            {
                // The hierarchy is added to the dimension only after all its levels are built, so
                // one bad level drops the whole hierarchy.
                Hierarchy hierarchy = new Hierarchy(hierarchyInfo.Name, hierarchyInfo.ID);
                hierarchy.AllMemberName = hierarchyInfo.AllMemberName;
                hierarchy.AllowDuplicateNames = hierarchyInfo.AllowDuplicateNames;
                hierarchy.MemberNamesUnique = hierarchyInfo.MemberNamesUnique;
                Level level = null;
                for (int i = 0; i < hierarchyInfo.Levels.Count; i++)
                {
                    // The All level comes from the hierarchy itself and is not added as a level.
                    if (!hierarchyInfo.Levels[i].IsAll())
                    {
                        DimensionAttribute sourceAttribute = dimension.Attributes.Find(hierarchyInfo.Levels[i].SourceAttributeID);
                        if (sourceAttribute == null)
                        {
                            throw new CannotCreateHierarchyLevelException(String.Format(
                                "Не могу создать уровень \"{0}\" в иеррахии \"{1}\" - аттрибут \"{2}\" не найден",
                                hierarchyInfo.Levels[i].SourceAttributeID, hierarchy.Name,
                                hierarchyInfo.Levels[i].SourceAttributeID));
                        }
                        level = hierarchy.Levels.Add(hierarchyInfo.Levels[i].Name);
                        level.SourceAttribute = sourceAttribute;
                    }
                }
                dimension.Hierarchies.Add(hierarchy);
            }
            catch (Exception e)
            {
                CannotCreateHierarchyException cannotCreateHierarchyException =
                    new CannotCreateHierarchyException(
                        String.Format("Не могу добавить иерархию \"{0}\"", hierarchyInfo.Name));
                ProcessException(cannotCreateHierarchyException, e);
                ProcessException(parentException, cannotCreateHierarchyException);
            }
        }

        /// <summary>
        /// Создаёт все иерархии измерения
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="hierarchies"></param>
        private static void CreateDimensionHierarchies(ref Dimension dimension, List<HierarchyInfo> hierarchies,
            OLAPException parentException)
        {
            // Each hierarchy is built with a null parent, so its wrapped failure is thrown and
            // recorded here, and the next hierarchy is still tried.
            for (int i = 0; i < hierarchies.Count; i++)
            {
                try
                {
                    CreateDimensionHierarchy(ref dimension, hierarchies[i], null);
                }
                catch (Exception e)
                {
                    ProcessException(parentException, e);
                }
            }
        }
        #endregion

        #region Log tools
        /// <summary>
        /// Both overloads do nothing when logging is off. This one writes the exception message as
        /// an error child. The OLAPException overload below is chosen instead when the argument's
        /// static type is OLAPException, and it writes the child tree.
        /// </summary>
        private static void EndOperationWithErrors(LogOperation logOp, Exception e)
        {
            if (logOp != null)
            {
                AppendLogMessageError(logOp, e.Message);
                logOp.EndOperation(OperationStatus.Error);
            }
        }

        private static void EndOperationWithErrors(LogOperation logOp, OLAPException e)
        {
            if (logOp != null)
            {
                // Only the children are written, each as a nested tree; the top exception's own
                // message is not logged.
                for (int i = 0; i < e.Children.Count; i++)
                {
                    AppendExceptionMessages(logOp, e.Children[i], OperationStatus.Error);
                }
                logOp.EndOperation(OperationStatus.Error);
            }
        }
        private static void EndOperationWithWarnings(LogOperation logOp, OLAPException e)
        {
            if (logOp != null)
            {
                // Writes the same tree as the error overload but marks it as warnings; it is used
                // when the object was still created.
                for (int i = 0; i < e.Children.Count; i++)
                {
                    AppendExceptionMessages(logOp, e.Children[i], OperationStatus.Warning);
                }
                logOp.EndOperation(OperationStatus.Warning);
            }
        }
        #endregion

        #region Dimensions Tools
        /// <summary>
        /// В измерении нет атрибутов с Usage = Parent и иерархий - значит измерение просто пустое
        /// </summary>
        /// <param name="dim"></param>
        /// <returns></returns>
        private static bool DimensionHasNoHierarchies(Dimension dim)
        {
            // Returns true only when the dimension has no user hierarchy and no attribute with
            // Usage Parent. CreateDimension treats that as a failure.
            if (dim.Hierarchies.Count > 0)
            {
                return false;
            }
            for (int i = 0; i < dim.Attributes.Count; i++)
            {
                if (dim.Attributes[i].Usage == AttributeUsage.Parent)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Object removing
        /// <summary>
        /// Выполняет обработку опций зависимых объектов для куба
        /// </summary>
        /// <param name="cube"></param>
        private static void ProcessImpactObjects(Cube cube)
        {
            // The first Drop call only analyses the impact and fills impactedObjects without
            // dropping anything. Each impacted cube then has its definition stored through
            // databaseInfo.AddCubeInfo before it is dropped and removed, and the cube itself is
            // handled the same way last. Only the analysis sits outside the try: a failure there
            // reaches CreateCube's catch, while errors in the drops are swallowed and the new cube
            // is added anyway.
            XmlaWarningCollection warnings = new XmlaWarningCollection();
            ImpactDetailCollection impactedObjects = new ImpactDetailCollection();
            cube.Drop(DropOptions.AlterOrDeleteDependents, warnings, impactedObjects, true);
            try
            {
                for (int i = 0; i < impactedObjects.Count; i++)
                {
                    if (impactedObjects[i].Object is Cube)
                    {
                        Cube impactedCube = impactedObjects[i].Object as Cube;
                        databaseInfo.AddCubeInfo(new CubeInfo2005(impactedCube));
                        impactedCube.Drop(DropOptions.AlterOrDeleteDependents);
                        DB.Cubes.Remove(impactedCube, true);
                    }
                }
                databaseInfo.AddCubeInfo(new CubeInfo2005(cube));
                cube.Drop(DropOptions.AlterOrDeleteDependents);
                DB.Cubes.Remove(cube, true);
            }
            catch
            {}
        }
        /// <summary>
        /// Выполняет обработку опций зависимых объектов для измерения
        /// </summary>
        /// <param name="dim"></param>
        private static void ProcessImpactObjects(Dimension dim)
        {
            // Follows the same pattern for a dimension. After the impact analysis, every cube
            // owning a measure group that uses the dimension is dropped through the cube overload,
            // then the dimension is removed from DB and dropped. Errors after the analysis are
            // swallowed.
            XmlaWarningCollection warnings = new XmlaWarningCollection();
            ImpactDetailCollection impactedObjects = new ImpactDetailCollection();
            dim.Drop(DropOptions.AlterOrDeleteDependents, warnings, impactedObjects, true);
            try
            {
                for (int i = 0; i < impactedObjects.Count; i++)
                {
                    // Если измерение включено в кубы
                    if (impactedObjects[i].Object is MeasureGroup)
                    {
                        ProcessImpactObjects(((impactedObjects[i].Object as MeasureGroup).Parent));
                    }
                }
                DB.Dimensions.Remove(dim, true);
                dim.Drop(DropOptions.AlterOrDeleteDependents);
            }
            catch
            { }
        }
        #endregion

        #region Dimensions Creation
        /// <summary>
        /// Создание измерения
        /// </summary>
        /// <param name="dimInfo"></param>
        /// <param name="immediatelyUpdate"></param>
        public static void TryCreateDimension(DimensionInfoBase dimInfo, bool immediatelyUpdate) 
        {
            // A dimension blocked because one of its tables failed to load is only logged as an
            // error and skipped.
            if (dimInfo.BlockRestoreReason != null)
            {
                AddOperation(opRestoreDimensions,
                    String.Format("Не могу добавить измерение \"{0}\" - {1}", dimInfo.Name,
                    dimInfo.BlockRestoreReason.Message), OperationStatus.Error);
                return;
            }

            CreateDimension(dimInfo, immediatelyUpdate);
        }
        /// <summary>
        /// Создание измерения
        /// </summary>
        /// <param name="dimInfo"></param>
        /// <param name="immediatelyUpdate"></param>
        public static void CreateDimension(DimensionInfoBase dimInfo, bool immediatelyUpdate)
        {
            // dimOp is null when logging is off. exception collects the non-fatal errors of this
            // dimension.
            LogLongOperation dimOp = AddLongOperation(opRestoreDimensions, Resources.msgAppendDimension, dimInfo.Name);
            CannotCreateDimensionException exception = new CannotCreateDimensionException("Ошибки при создании измерения");
            try
            {
                string id = dimInfo.ID;
                Dimension dim = DB.Dimensions.Find(id);

                if (dim != null)
                {
                    // Обработка всех объектов, которые зависят от измерения - ошибки рассматриваются от старого
                    // измерения, в результате даже при недоступности объекта это даст возможность пересоздать старый объект
                    ProcessImpactObjects(dim);
                    dim = null;
                }
                // A new Dimension object is always built here. It is added to DB.Dimensions only
                // later, once all its parts are in place.
                if (dim == null)
                    dim = new Dimension(dimInfo.Name, id);

                dim.Description = dimInfo.Description;
                dim.Type = dimInfo.DimensionType;
                dim.AttributeAllMemberName = dimInfo.AllMemberName;
                // The binding uses the name of the first data source of DB, so CreateDataSource
                // must have run before any dimension is built.
                dim.Source = new DataSourceViewBinding(DB.DataSources[0].Name);
                dim.StorageMode = dimInfo.StorageMode;
                // The key attribute is added with a null parent, so if it fails the whole
                // dimension fails through the outer catch. Other attributes fail one at a time.
                DimensionAttribute keyAttr = AddAttribute(dim, dimInfo.KeyAttribute, null);
                CreateDimensionAttributes(ref dim, keyAttr, dimInfo.Attributes, exception);
                // Создание отношений атрибутов на сервере для соответствия объектов атрибутов на сервере
                // и информации
                CreateAttributeRelations(ref dim, dimInfo.Attributes, exception);
                // Создание иерархий
                CreateDimensionHierarchies(ref dim, dimInfo.Hierarchies, exception);

                // Thrown after attributes and hierarchies are built but before the dimension is
                // added to DB, so such a dimension is never added.
                if(DimensionHasNoHierarchies(dim))
                {
                    throw new DimensionHasNoHierarchiesException();
                }

                // Создание аннотаций
                CreateAnnotations(dim.Annotations, dimInfo.Annotations);
                CreateControlBlockAnnotation(dim.Annotations, dimInfo.ControlBlock);
                // Обновляем конфигурацию сервера
                if(!DB.Dimensions.Contains(dim.ID))
                    DB.Dimensions.Add(dim);
                // Валидация измерения
                ValidationErrorCollection errors = new ValidationErrorCollection();
                // Validation errors are logged as warnings and do not stop the update.
                if (!dim.Validate(errors, true))
                {
                    foreach (ValidationError e in errors)
                    {
                        AddOperation(dimOp, String.Format("При валидации измерения обнаружена ошибка: {0}, код ошибки: {1}",
                            e.FullErrorText, e.ErrorCode), OperationStatus.Warning);
                    }
                }

                if (immediatelyUpdate)
                {
                    // With immediatelyUpdate the dimension is sent to the server right away.
                    // Otherwise CreateDimensions sends the whole database once, at the end.
                    dim.Update(UpdateOptions.ExpandFull, dimInfo.UpdateMode);
                }
                // Назначение объекта OLAP DIM
                dimInfo.Dimension = dim;

                // Если были какие-то предупреждения - окончание загрузки группы с предупреждениями
                if(exception.Children.Count > 0)
                {
                    EndOperationWithWarnings(dimOp, exception);
                } 
                else
                {
                    EndOperation(dimOp);   
                }
            }
            catch(Exception e)
            {
                // Any thrown error ends the log node as an error listing all collected errors.
                // dimInfo.Dimension is left unset, and nothing is rethrown.
                ProcessException(exception, e);
                EndOperationWithErrors(dimOp, exception);
            }
        }
        public static void CreateDimensions(bool immediatelyUpdate)
        {
            opRestoreDimensions =
                AddLogOperation(Resources.msgRestoreDimensions, OperationStatus.Information,
                0, databaseInfo.Dimensions.Count);

            StartOperation(opRestoreDimensions);
            try
            {
                try
                {
                    // Dimensions are built in description order; blocked ones are skipped inside
                    // TryCreateDimension.
                    for (int i = 0; i < databaseInfo.Dimensions.Count; i++)
                    {
                        DimensionInfoBase dimInfo = databaseInfo.Dimensions[i];
                        TryCreateDimension(dimInfo, immediatelyUpdate);
                    }
                    // Without immediate updates, a single ExpandFull update of the database sends
                    // every dimension built above.
                    if (!immediatelyUpdate)
                    {
                        DB.Update(UpdateOptions.ExpandFull);
                    }
                }
                catch (Exception e)
                {
                    // When an error escapes, the phase node is marked as failed, and the finally
                    // block then also calls EndOperation on it.
                    EndOperationWithErrors(opRestoreDimensions, e);
                }
            }
            finally
            {
                EndOperation(opRestoreDimensions);
            }
        }
        #endregion

        #region Creating DataSourceView
        /// <summary>
        /// Удаляет из представлении DSView все связи с таблицей
        /// </summary>
        /// <param name="items"></param>
        /// <param name="tableName"></param>
        private static void RemoveRelations(List<RelationInfo> items, TableInfo tableInfo)
        {
            if (tableInfo.Name.StartsWith("OLAP_"))
            {
                // Убираем чтобы при обработке для постоянных объектов ошибка не возникала
                return;
            }
            // Removes every relation that involves the table. itemPos advances only when nothing
            // was removed, because List.Remove shifts the next entry into that slot.
            for (int itemPos = 0; itemPos < items.Count; )
            {
                if (items[itemPos].ContainsTable(tableInfo))
                {
                    items.Remove(items[itemPos]);
                }
                else
                {
                    itemPos++;
                }
            }
        }

        /// <summary>
        /// Блокирует объекты в случае отсутствия таблицы
        /// </summary>
        /// <param name="items"></param>
        /// <param name="blockReason"></param>
        private static void BlockOlapObjects(IEnumerable<ObjectInfo> items, Exception blockReason)
        {
            foreach (ObjectInfo item in items)
            {
                // An object that is already blocked keeps its first reason, so the log shows the
                // first table that failed.
                if (item.BlockRestoreReason == null)
                {
                    item.BlockRestoreReason = blockReason;
                }
            }
        }

        /// <summary>
        /// Добавляет таблицу в представление источника данных
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="tableInfo"></param>
        public static void AddTableToDataSourceView(OleDbDataAdapter adapter, TableInfo tableInfo, DataTable tables,
            DataTable views)
        {
            bool isTableAlreadyinDSV = false;
            LogOperation dsOp = AddOperation(opPumpTables, Resources.msgAppendTable, tableInfo.Name);
            try
            {
                // AddWithKey makes FillSchema also load primary key information.
                adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                
                // The query text is rewritten in place on tableInfo before it becomes the
                // adapter's command, so the rewritten text is also what a view's QueryDefinition
                // property stores below.
                ConverSourceFilterExpression(tableInfo);
                adapter.SelectCommand.CommandText = tableInfo.QueryDefinition;

                DataTable dataTable = new DataTable();

                if (!DSView.Schema.Tables.Contains(tableInfo.Name))
                {
                    // FillSchema reads only the schema of the query result into DSView.Schema,
                    // under the name tableInfo.Name, and the first returned table is that table. A
                    // table that is already in the schema is reused as it stands.
                    DataTable[] dataTables = adapter.FillSchema(DSView.Schema, SchemaType.Mapped, tableInfo.Name);
                    dataTable = dataTables[0];
                }
                else
                {
                    dataTable = DSView.Schema.Tables[tableInfo.Name];
                    isTableAlreadyinDSV = true;
                }

                // A table with an expression gets an extra computed column named by
                // ExpressionName, which GetColumnName later maps to.
                if (!string.IsNullOrEmpty(tableInfo.Expression))
                {
                    AddComputedColumn(tableInfo, dataTable);
                }

                // For new tables only, column names are upper-cased, which is why GetColumnName
                // upper-cases names for DataItems. The extended properties then mark the table
                // either as a table in schema DV or as a view carrying its query.
                if (!isTableAlreadyinDSV)
                {
                    for (int colNum = 0; colNum < dataTable.Columns.Count; colNum++)
                    {
                        dataTable.Columns[colNum].ColumnName = dataTable.Columns[colNum].ColumnName.ToUpperInvariant();
                    }

                    switch (tableInfo.TableType)
                    {
                        case TableType.Table:
                            dataTable.ExtendedProperties.Add("TableType", "Table");
                            dataTable.ExtendedProperties.Add("DbSchemaName", "DV");
                            dataTable.ExtendedProperties.Add("DbTableName", tableInfo.Name);
                            dataTable.ExtendedProperties.Add("FriendlyName", tableInfo.Name);
                            break;
                        case TableType.View:
                            dataTable.ExtendedProperties.Add("TableType", "View");

                            dataTable.ExtendedProperties.Add("ViewName", tableInfo.Name);
                            dataTable.ExtendedProperties.Add("QueryDefinition", tableInfo.QueryDefinition);
                            break;
                    }
                    dataTable.ExtendedProperties.Add("BaseTableName", tableInfo.Name);
                }

                EndOperation(dsOp, OperationStatus.Success);
            }
            catch (Exception e)
            {
                // A failed table is logged, and its relations are removed from
                // databaseInfo.DataSourceView.TableRelations before CreateRelations runs. Every
                // dimension and cube that uses the table is blocked, so TryCreateDimension and
                // TryCreateCube skip them later. Nothing is rethrown, so the next table is still
                // tried.
                EndOperationWithErrors(dsOp, e);

                // Удаляем связи с таблицей и блокируем зависящие от неё измерения и кубы
                RemoveRelations(databaseInfo.DataSourceView.TableRelations, tableInfo);
                BlockOlapObjects(OLAPUtils.GetDimensionsByTableName(databaseInfo.Dimensions, tableInfo.Name),
                    new TableNotExistException(tableInfo.Name));
                BlockOlapObjects(OLAPUtils.GetCubesByTableName(databaseInfo.Cubes, tableInfo.Name),
                    new TableNotExistException(tableInfo.Name));
            }
        }

        private static void ConverSourceFilterExpression(TableInfo tableInfo)
        {
            // Matches a three-letter function call with two arguments, such as MOD(ID,2). Only the
            // first match is passed to ConvertExpression, and every occurrence of that exact text
            // is then replaced.
            Regex reg = new Regex(@"\w{3}\({1}.+\,[^)]+\){1}");
            if (reg.IsMatch(tableInfo.QueryDefinition))
            {
                Match match = reg.Match(tableInfo.QueryDefinition);
                tableInfo.QueryDefinition = tableInfo.QueryDefinition.Replace(match.ToString(), ConvertExpression(match.ToString()).ToString());
            }
        }

        private static void AddComputedColumn(TableInfo tableInfo, DataTable dataTable)
        {
            // The computed column is an Int32 column named ExpressionName, whose
            // ComputedColumnExpression property holds the converted expression.
            using (DataColumn checkColumn = new DataColumn(tableInfo.ExpressionName, typeof(Int32)))
            {
                dataTable.Columns.Add();
                checkColumn.ExtendedProperties.Add("ComputedColumnExpression", ConvertExpression(tableInfo.Expression));
                dataTable.Columns.Add(checkColumn);
            }
        }

        private static object ConvertExpression(string expression)
        {
            // Only for the provider named by Resources.SQLServerUtils_InitTablesAndViews_SQLOLEDB,
            // and only for expressions starting with mod in any case, the call is rewritten into
            // the % operator. Other expressions are returned unchanged.
            if (connection.Provider.Contains(Resources.SQLServerUtils_InitTablesAndViews_SQLOLEDB) && expression.ToLower().StartsWith("mod"))
            {
                // Splitting on the parentheses and the comma puts the two arguments at positions 1
                // and 2. MOD(ID,2) splits into MOD, ID, 2 and an empty string, which gives ID % 2.
                // Parentheses inside an argument would shift these positions.
                string[] prms = expression.Split(new char[] { '(', ',', ')' });
                return String.Format("{0} % {1}", prms[1], prms[2]);
            }
            return expression;
        }


        public static int GetTablesCount()
        {
            // Counts tables and views by running two SQL texts from resources, one after the other
            // on the same command, and adding the results.
            OleDbCommand cmd = new OleDbCommand(Resources.sqlGetTablesCount, connection);
            cmd.Prepare();
            int sum = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.CommandText = Resources.sqlGetViewsCount;
            sum += Convert.ToInt32(cmd.ExecuteScalar());
            return sum;
        }

        private static bool IsOlapTable(string tableName)
        {
            // Tests the prefix ignoring case, so both OLAPFact and olap_x count as OLAP tables.
            if (tableName.StartsWith("OLAP", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Удаляет отношения из таблицы схемы
        /// </summary>
        /// <param name="schemaRelations"></param>
        /// <param name="tableRelations"></param>
        public static void RemoveRelations(DataRelationCollection schemaRelations,
            DataRelationCollection tableRelations)
        {
            // Removes from the schema each relation the table lists, then clears the table's own
            // relation list.
            for (int i = 0; i < tableRelations.Count; i++)
            {
                schemaRelations.Remove(tableRelations[i]);
            }
            tableRelations.Clear();
        }
        /// <summary>
        /// Загружает в представление источника данных список таблиц при инициализации
        /// </summary>
        private static void InitTablesAndViews(out DataTable tables, out DataTable views)
        {
            string[] Restrictions;
            
            // The second restriction limits the rows to schema DV, the same schema name that
            // AddTableToDataSourceView writes into table properties.
            Restrictions = new string[2] { null, "DV" };

            // Читаем список таблиц и просмотров из источника данных
            tables = connection.GetSchema(OleDbMetaDataCollectionNames.Tables, Restrictions);
            // For the provider named by that resource, views are not read, and an empty table is
            // returned instead.
            if (connection.Provider.Contains(Resources.SQLServerUtils_InitTablesAndViews_SQLOLEDB))
            {
                views = new DataTable();
            }
            else
            {
                views = connection.GetSchema(OleDbMetaDataCollectionNames.Views, Restrictions);
            }
        }

        /// <summary>
        /// Удаляет таблицу из DSV
        /// </summary>
        /// <param name="tableName"></param>
        private static void CheckTable(string tableName)
        {
            // Takes a table out of the schema together with its relations. Removing at index 1
            // until only one constraint is left keeps the first constraint in place.
            int index = DSView.Schema.Tables.IndexOf(tableName);
            if (index >= 0)
            {
                DataTable removeTable = DSView.Schema.Tables[index];
                RemoveRelations(
                                    DSView.Schema.Relations, removeTable.ChildRelations);
                RemoveRelations(
                                    DSView.Schema.Relations, removeTable.ParentRelations);

                // Удаляем все ограничения, кроме первого
                int i = 1;
                while (i < removeTable.Constraints.Count)
                {
                    removeTable.Constraints.RemoveAt(i);
                }
                DSView.Schema.Tables.Remove(removeTable);
            }
        }

        /// <summary>
        /// Создаёт представление многомерного источника данных.
        /// </summary>
        /// <param name="dataSourceViewInfo"></param>
        /// <param name="parentException"></param>
        public static void CreateDataSourceView(DataSourceViewInfo dataSourceViewInfo, OLAPException parentException)
        {
            try
            {
                // A new data source view is built only in Create and CreateOrReplace modes. In any
                // other mode the existing view is taken by name and no tables are reloaded.
                if (databaseInfo.UpdateMode == UpdateMode.Create || databaseInfo.UpdateMode == UpdateMode.CreateOrReplace)
                {
                    DSView = DB.DataSourceViews.Add(dataSourceViewInfo.Name);
                    DSView.DataSourceID = dataSourceViewInfo.DataSourceName;

                    // Starts from a fresh DataSet with constraints switched off, so keys and
                    // relations added later are not checked against data.
                    DSView.Schema = new DataSet();
                    DSView.Schema.Locale = CultureInfo.CurrentCulture;
                    DSView.Schema.EnforceConstraints = false;

                    DataTable tables;
                    DataTable views;

                    opPumpTables =
                        AddLogOperation(Resources.msgPumpingTables, OperationStatus.Information, 10, databaseInfo.UsedTables.Count);

                    StartOperation(opPumpTables);
                    try
                    {
                        InitTablesAndViews(out tables, out views);
                        OleDbDataAdapter tableAdapter;
                        // One adapter is shared by all tables; AddTableToDataSourceView sets its
                        // command text for each table.
                        tableAdapter = new OleDbDataAdapter(string.Empty, connection);
                        foreach (TableInfo tableInfo in dataSourceViewInfo.UsedTables.Tables)
                        {
                            AddTableToDataSourceView(tableAdapter, tableInfo, tables, views);
                        }
                    }
                    finally
                    {
                        EndOperation(opPumpTables);
                    }

                    // The schema is sent to the server with UpdateMode.Create before relations are
                    // added. CreateRelations then sends a second update once the relations are in
                    // the schema.
                    if (databaseInfo.UpdateMode == UpdateMode.Create || databaseInfo.UpdateMode == UpdateMode.CreateOrReplace)
                    {
                        DSView.Update(UpdateOptions.Default, UpdateMode.Create);
                    }
                    else
                    {
                        DSView.Update(UpdateOptions.Default, UpdateMode.UpdateOrCreate);
                    }
                    CreateRelations(dataSourceViewInfo.TableRelations, parentException);
                }
                else
                {
                    DSView = DB.DataSourceViews[dataSourceViewInfo.Name];
                }
            }
            catch (Exception e)
            {
                // A failure is wrapped with the view name and recorded under parentException; with
                // a null parent it is thrown.
                CannotCreateDataSourceViewException DSVException =
                    new CannotCreateDataSourceViewException(dataSourceViewInfo.Name);
                ProcessException(DSVException, e);
                ProcessException(parentException, DSVException);
            }
        }
        #endregion

        /// <summary>
        /// Создаёт источник данных
        /// </summary>
        public static void CreateDataSource(DataSourceInfo dataSourceInfo)
        {
            DataSource dataSource = null;
            // The existing data source is looked up by the default name from resources, but a new
            // one is added under dataSourceInfo.Name. Its connection string is stored with the
            // password removed and sent to the server at once.
            if (DB.DataSources != null)
            {
                dataSource = DB.DataSources.Find(Resources.defaultDataSourceName);
            }
            if (dataSource == null)
            {
                dataSource = DB.DataSources.Add(dataSourceInfo.Name);
                dataSource.ConnectionStringSecurity = ConnectionStringSecurity.PasswordRemoved;
                dataSource.ConnectionString = dataSourceInfo.ConnectionString;
                dataSource.Update();
            }
        }
        /// <summary>
        /// Удаляет многомерную базу данных.
        /// </summary>
        /// <param name="DB"></param>
        private static void DropDatabase(Database DB)
        {
            // Drops the database on the server and logs the drop as its own operation. A failure
            // is logged and rethrown to CreateOlapDatabase.
            if (DB != null)
            {
                LogLongOperation dropOp = AddLogOperation(Resources.msgDropDatabase + " - \"" + DB.Name + "\"",
                                                          OperationStatus.Info, 0, 1);
                StartOperation(dropOp);
                try
                {
                    DB.Drop();
                    EndOperation(dropOp);
                }
                catch (Exception e)
                {
                    EndOperationWithErrors(dropOp, e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Создание базы данных
        /// </summary>
        public static void CreateOlapDatabase(OLAPException parentException)
        {
            try
            {
                DB = null;

                // The database is found by name. In Create or CreateOrReplace mode an existing
                // database is dropped and replaced; in other modes it is reused as found, with its
                // settings unchanged.
                if (databaseInfo.server.Databases != null)
                {
                    DB = databaseInfo.server.Databases.FindByName(databaseInfo.Name);
                }
                if (DB != null)
                {
                    if (databaseInfo.UpdateMode == UpdateMode.Create ||
                        databaseInfo.UpdateMode == UpdateMode.CreateOrReplace)
                    {
                        DropDatabase(DB);
                        DB = null;
                    }
                }
                if (DB == null)
                {
                    // A new database reads its sources as the service account. Its description and
                    // annotations go out with the first update, in databaseInfo.UpdateMode.
                    DB = databaseInfo.server.Databases.Add(databaseInfo.Name);
                    
                    // Доступ к источникам данных от имени учётной записи службы
                    DB.DataSourceImpersonationInfo = new Microsoft.AnalysisServices.ImpersonationInfo(
                        Microsoft.AnalysisServices.ImpersonationMode.ImpersonateServiceAccount);
                    
                    // Русский язык базы данных
                    DB.Language = 1049;
                    DB.Description = databaseInfo.Description;
                    CreateAnnotations(DB.Annotations, databaseInfo.Annotations);
                    DB.Update(UpdateOptions.Default, databaseInfo.UpdateMode);
                }
                // databaseInfo.DB is set only here, and CreateFullDatabase clears it on failure.
                databaseInfo.DB = DB;
            }
            catch(Exception e)
            {
                // The error is recorded under parentException and still rethrown, so
                // CreateFullDatabase stops before building anything in a database that does not
                // exist.
                ProcessException(parentException, e);
                throw;
            }
        }
        /// <summary>
        /// Создание объектов журнала операций
        /// </summary>
        private static void InitLog()
        {
            // ResetLog clears the log for this build, and the global operation is started so that
            // every phase node hangs below it.
            log = databaseInfo.log;
            if (log != null)
            {
                log.ResetLog("Восстановление многомерной базы");
                globalOp = log.GlobalOperation;
                globalOp.StartOperation();
            }
        }
        /// <summary>
        /// Добавляет объекты операций для журнала сборки куба, измерения и
        /// связей таблиц источника данных
        /// </summary>
        private static void AddLogOperations(int tablesCount, int dimensionsCount, int cubesCount, int relationsCount)
        {
            // Creates all phase nodes at once; the relations node is created only when there are
            // relations.
            if (globalOp != null)
            {
                opPumpTables =
                    globalOp.AddLongOperation(Resources.msgPumpingTables, OperationStatus.Information, 10, tablesCount);
                if (databaseInfo.DataSourceView.TableRelations.Count > 0)
                {
                    opCreateRelations =
                        globalOp.AddLongOperation(Resources.msgCreateRelations, OperationStatus.Information, 10,
                                                  relationsCount);
                }
                opRestoreDimensions =
                    globalOp.AddLongOperation(Resources.msgRestoreDimensions, OperationStatus.Information, 0,
                                              dimensionsCount);

                opRestoreCubes =
                    globalOp.AddLongOperation(Resources.msgRestoreCubes, OperationStatus.Information, 0, cubesCount);
            }
        }
        /// <summary>
        /// Добавляет объект операции в журнал указанного типа объектов и статуса
        /// </summary>
        /// <param name="opName"></param>
        /// <param name="opStatus"></param>
        /// <param name="showBuffer"></param>
        /// <param name="progressMaximum"></param>
        /// <returns></returns>
        private static LogLongOperation AddLogOperation(string opName, OperationStatus opStatus, int showBuffer, int progressMaximum)
        {
            // Every phase node hangs under globalOp. Without a log this returns null, and each
            // helper below accepts null and does nothing.
            if (globalOp != null)
            {
                return globalOp.AddLongOperation(opName, opStatus, showBuffer, progressMaximum);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Начинает операцию
        /// </summary>
        /// <param name="logLongOp"></param>
        private static void StartOperation(LogLongOperation logLongOp)
        {
            if (logLongOp != null)
            {
                logLongOp.StartOperation();
            }
        }
        /// <summary>
        /// Добавляет объект операции в журнал для существующей объекта операции 
        /// (обычно вызывается при обновлении длительной операции)
        /// </summary>
        /// <param name="parentOp"></param>
        /// <param name="opName"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        private static LogOperation AddOperation(LogLongOperation parentOp, string opName, string objectName)
        {
            if (parentOp != null)
            {
                // The parent's progress is updated before the child is added. The child's text is
                // opName followed by the quoted object name; for example, the cube message with
                // Sales gives the message then 'Sales'.
                parentOp.ProgressUpdate();
                return parentOp.AddOperation(string.Format("{0} '{1}'", opName, objectName), OperationStatus.Info);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Добавляет объект длительной операции в журнал для существующей объекта операции 
        /// (обычно вызывается при обновлении длительной операции)
        /// </summary>
        /// <param name="parentOp"></param>
        /// <param name="opName"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        private static LogLongOperation AddLongOperation(LogLongOperation parentOp, string opName, string objectName)
        {
            if (parentOp != null)
            {
                parentOp.ProgressUpdate();
                return parentOp.AddLongOperation(String.Format("{0} '{1}'",
                    opName, objectName), OperationStatus.Info);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Добавляет операцию в журнал для существующей объекта операции 
        /// (обычно вызывается при обновлении длительной операции)
        /// </summary>
        /// <param name="parentOp"></param>
        /// <param name="opName"></param>
        /// <param name="opStatus"></param>
        /// <returns></returns>
        private static LogOperation AddOperation(LogLongOperation parentOp, string opName, OperationStatus opStatus)
        {
            if (parentOp != null)
            {
                parentOp.ProgressUpdate();
                return parentOp.AddOperation(opName, opStatus);
            }
            else
            {
                return null;
            }
        }

        private static void AppendExceptionMessages(LogOperation parentOp, Exception e, OperationStatus opStatus)
        {
            if (parentOp != null)
            {
                // Writes one log node per exception and recurses into OLAPException children below
                // that node, so the log mirrors the exception tree. For example, a cube error
                // holding a measure group error that holds a measure error gives three nested
                // nodes.
                LogOperation exceptionMessageOp = parentOp.AddOperation(e.Message, opStatus);
                if (e is OLAPException)
                {
                    OLAPException olapException = e as OLAPException;
                    for (int i = 0; i < olapException.Children.Count; i++)
                    {
                        AppendExceptionMessages(exceptionMessageOp, olapException.Children[i], opStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет сообщение лога операции
        /// </summary>
        /// <param name="parentOp"></param>
        /// <param name="logMessage"></param>
        private static void AppendLogMessage(LogOperation parentOp, string logMessage)
        {
            if (parentOp != null)
            {
                parentOp.AppendLogMessage(logMessage);
            }
        }

        /// <summary>
        /// Добавляет сообщение об ошибке в лог - для асинхронного добавления сообщение и 
        /// операции длительных операций нельзя совмещать на уровне LogOperation
        /// </summary>
        /// <param name="parentOp"></param>
        /// <param name="logMessage"></param>
        private static void AppendLogMessageError(LogOperation parentOp, string logMessage)
        {
            if (parentOp != null)
            {
                parentOp.AddOperation(logMessage, OperationStatus.Error);
            }
        }
        /// <summary>
        /// Заканчивает операцию в журнале
        /// </summary>
        /// <param name="logLongOp"></param>
        private static void EndOperation(LogLongOperation logLongOp)
        {
            if (logLongOp != null)
            {
                logLongOp.EndOperation();
            }
        }
        /// <summary>
        /// Заканчивает операцию в журнале
        /// </summary>
        /// <param name="logOp"></param>
        /// <param name="opStatus"></param>
        private static void EndOperation(LogOperation logOp, OperationStatus opStatus)
        {
            if (logOp != null)
            {
                logOp.EndOperation(opStatus);
            }
        }

        /// <summary>
        /// Возвращает строку подключения без пароля для записи в журнал
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        private static string GetSafeConnectionString(string connectionString)
        {
            // Removes the Password and Pwd keys so the connection string can be written to the
            // log. A string the builder cannot parse yields an empty string instead of the raw
            // text.
            try
            {
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connectionString);
                builder.Remove("Password");
                builder.Remove("Pwd");
                return builder.ConnectionString;
            }
            catch
            {
                return string.Empty;
            }
        }

        private static void ConnectToDataWarehouse()
        {
            // The log entry shows the data source name and the connection string without its
            // password keys.
            opConnectToDataWarehouse = AddLogOperation(String.Format(Resources.msgConnectToDataWarehouse,
                                                         databaseInfo.DataSource.Name,
                                                         GetSafeConnectionString(databaseInfo.DataSource.ConnectionString)),
                                                       OperationStatus.Info, 0, 1);
            StartOperation(opConnectToDataWarehouse);
            try
            {
                // The opened connection stays in the static field for schema reads and provider
                // checks. A failure is logged and rethrown, so CreateFullDatabase stops before it
                // touches the server database.
                connection = new OleDbConnection(databaseInfo.DataSource.ConnectionString);
                connection.Open();
                EndOperation(opConnectToDataWarehouse);
            }
            catch (Exception e)
            {
                EndOperationWithErrors(opConnectToDataWarehouse, e);
                throw;
            }
        }

        private static string[] GetCubesNames(string fullFileName)
        {
            // Cube names come from the file name before its first dot, split by commas. Sales,
            // Stock.txt gives Sales and ' Stock', which the caller trims.
            FileInfo fi = new FileInfo(fullFileName);
            string name = fi.Name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0];
            
            return name.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
        }

        private static void InitUpdateCalculationsFiles()
        {
            // Files are looked for in a folder under the current working directory, and only
            // top-level .txt files are read.
            string path = Environment.CurrentDirectory + "\\" + Resources.defaultUpdateCalculationsDirectoryName;
            if (Directory.Exists(path))
            {
                string[] fullFileNames = Directory.GetFiles(path, "*.txt", SearchOption.TopDirectoryOnly);
                foreach (string fullFileName in fullFileNames)
                {
                    string[] cubesNames = GetCubesNames(fullFileName);

                    // Each file is read whole with the system default encoding, and the same text
                    // is assigned to every cube it names. A name already in the dictionary keeps
                    // its earlier text.
                    string fileData = File.ReadAllText(fullFileName, Encoding.Default);
                    foreach (string cubeName in cubesNames)
                    {
                        string name = cubeName.Trim();
                        if (!calculationsToUpdate.ContainsKey(name))
                        {
                            calculationsToUpdate.Add(name, fileData);
                        }
                    }
                }
            }
        }

        private static void UpdateCalculations()
        {
            InitUpdateCalculationsFiles();
            // With no files, nothing is logged and no cube is touched.
            if (calculationsToUpdate.Count > 0)
            {
                opUpdateCalculations = AddLogOperation(Resources.msgUpdateCalculations, OperationStatus.Information, 0,
                                                       calculationsToUpdate.Count);
                StartOperation(opUpdateCalculations);
                try
                {
                    try
                    {
                        LogOperation logOp = null;
                        foreach (KeyValuePair<string, string> calcToUpdate in calculationsToUpdate)
                        {
                            try
                            {
                                // Cubes are found by name, not by ID. A cube that is found has its
                                // default script replaced entirely by the file text and is then
                                // updated on the server.
                                Cube cube = DB.Cubes.FindByName(calcToUpdate.Key);
                                if (cube != null)
                                {
                                    logOp = AddOperation(opUpdateCalculations, Resources.msgUpdateCalculation,
                                                         calcToUpdate.Key);
                                    cube.DefaultMdxScript.Commands.Clear();
                                    cube.DefaultMdxScript.Commands.Add(new Command(calcToUpdate.Value));
                                    cube.Update(UpdateOptions.ExpandFull);
                                    EndOperation(logOp, OperationStatus.Success);
                                }
                                else
                                {
                                    // A cube that is not found is logged as an error, and the loop
                                    // continues.
                                    logOp = AddOperation(opUpdateCalculations,
                                                         String.Format(Resources.msgCannotUpdateCalculations,
                                                                       calcToUpdate.Key) + " - куб не найден.",
                                                         OperationStatus.Error);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure for one cube is logged, and the loop continues with
                                // the next cube.
                                EndOperationWithErrors(logOp, e);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        EndOperationWithErrors(opUpdateCalculations, e);
                    }
                }
                finally
                {
                    EndOperation(opUpdateCalculations);
                }
            }
        }

        /// <summary>
        /// Создать многомерную базу
        /// </summary>
        /// <param name="_databaseInfo"></param>
        public static Database CreateFullDatabase(DatabaseInfoBase _databaseInfo)
        {
            // Collects the errors from creating the database and the data source view.
            CannotCreateDatabaseException exception =
                new CannotCreateDatabaseException("Ошибки при восстановлении многомерной базы данных");
            try
            {
                if (_databaseInfo == null)
                {
                    throw new DatabaseInfoIsNullException();
                }
                databaseInfo = _databaseInfo;

                // The order matters: each step sets static state that the next one reads. First
                // the log, then the connection, DB, the data source and DSView, then dimensions
                // before the cubes that use them, and scripts last. Dimensions are sent to the
                // server one by one as they are built.
                InitLog();
                ConnectToDataWarehouse();
                CreateOlapDatabase(exception);
                CreateDataSource(databaseInfo.DataSource);
                CreateDataSourceView(databaseInfo.DataSourceView, exception);
                CreateDimensions(true);
                CreateCubes();
                UpdateCalculations();
                EndOperation(globalOp);
            }
            catch (Exception e)
            {
                // Only errors that escape the steps land here, such as a failed connection or a
                // failed database creation; per-object errors are logged inside each step.
                // databaseInfo.DB is cleared, but the static DB is still returned.
                EndOperationWithErrors(globalOp, e);
                databaseInfo.DB = null;
            }
            finally
            {
                if (log != null)
                {
                    // ToggleButtons(true) runs whether the build succeeded or not.
                    log.ToggleButtons(true);
                }
            }
            return DB;
        }
    }
}
