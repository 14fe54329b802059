using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Пакет метаданных схемы.
    /// </summary>
    public interface IPackage
    {
        /// <summary>
        /// Данные объектов схемы, ссылающиеся на источник: по строке на объект
        /// (ObjectKey, FullDBName, Caption, RecordsCount).
        /// </summary>
        DataTable GetSourcesDependedData(int sourceID);
    }
}
