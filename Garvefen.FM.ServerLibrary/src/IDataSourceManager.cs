using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Менеджер источников данных.
    /// </summary>
    public interface IDataSourceManager
    {
        /// <summary>
        /// Все источники (ID, SupplierCode, DataCode, DataName, KindsOfParams, Name, Year,
        /// Month, Variant, Quarter, Territory, Locked, Deleted).
        /// </summary>
        DataTable GetDataSourcesInfo();

        /// <summary>
        /// Наименование источника для сообщений.
        /// </summary>
        string GetDataSourceName(int sourceID);

        /// <summary>
        /// Коллекция источников.
        /// </summary>
        IDataSourceCollection DataSources { get; }

        /// <summary>
        /// Виды поступающей информации, для которых можно создать источник.
        /// </summary>
        IDataKind[] DataKinds { get; }
    }
}
