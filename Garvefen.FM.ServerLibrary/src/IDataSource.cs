using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Источник данных: одна поступившая порция информации поставщика.
    /// </summary>
    public interface IDataSource
    {
        int ID { get; }
        string SupplierCode { get; set; }
        string DataCode { get; set; }
        string DataName { get; set; }
        ParamKindTypes ParametersType { get; set; }
        string BudgetName { get; set; }
        int Year { get; set; }
        int Month { get; set; }
        string Variant { get; set; }
        int Quarter { get; set; }
        string Territory { get; set; }

        /// <summary>
        /// Сохраняет новый источник; возвращает его ID.
        /// </summary>
        int Save();

        /// <summary>
        /// Закрывает источник от изменений.
        /// </summary>
        void LockDataSource();

        /// <summary>
        /// Открывает источник для изменений.
        /// </summary>
        void UnlockDataSource();

        /// <summary>
        /// Удаляет данные из dependedData и сам источник. Возвращает null при успехе,
        /// иначе таблицу ошибок (ObjectKey, Caption, Error); тогда ничего не удалено.
        /// </summary>
        DataTable RemoveWithData(DataTable dependedData);
    }
}
