using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Реестр программ закачки.</summary>
    public interface IPumpRegistry
    {
        /// <summary>Программа закачки по ключу; null, если ее нет.</summary>
        IPumpRegistryElement this[string programIdentifier] { get; }

        /// <summary>
        /// Все программы (ID, ProgramIdentifier, Name, SupplierCode, DataCode, Comments,
        /// DataSourcesUNCPath).
        /// </summary>
        DataTable GetPumpRegistryInfo();
    }
}
