using System.Collections.Generic;
using Garvefen.FM.Client.TreeLogger;
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание многомерной базы: источник данных, DSV, измерения и кубы, сервер, на котором ее
    /// восстанавливают, и журнал восстановления.
    /// </summary>
    public class DatabaseInfoBase
    {
        public Server server;
        public Log log;

        public string Name { get; set; }
        public string Description { get; set; }
        public Dictionary<string, AnnotationInfo> Annotations { get; set; } = new Dictionary<string, AnnotationInfo>();
        public UpdateMode UpdateMode { get; set; } = UpdateMode.CreateOrReplace;
        public DataSourceInfo DataSource { get; set; } = new DataSourceInfo();
        public DataSourceViewInfo DataSourceView { get; set; } = new DataSourceViewInfo();
        public List<DimensionInfoBase> Dimensions { get; set; } = new List<DimensionInfoBase>();
        public List<CubeInfoBase> Cubes { get; set; } = new List<CubeInfoBase>();
        public List<CubeInfoBase> VirtualCubes { get; set; } = new List<CubeInfoBase>();

        /// <summary>База на сервере, созданная по описанию.</summary>
        public Database DB { get; set; }

        public UsedTablesInfo UsedTables
        {
            get { return DataSourceView.UsedTables; }
        }

        /// <summary>Добавляет описание куба, заменяя описание с тем же идентификатором.</summary>
        public void AddCubeInfo(CubeInfoBase cubeInfo)
        {
            int index = Cubes.FindIndex(cube => cube.ID == cubeInfo.ID);
            if (index < 0)
                Cubes.Add(cubeInfo);
            else
                Cubes[index] = cubeInfo;
        }
    }
}
