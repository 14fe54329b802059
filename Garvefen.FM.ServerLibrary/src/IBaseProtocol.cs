using System;
using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Протокол модуля: чтение событий протоколов и их удаление после архивирования.
    /// </summary>
    public interface IBaseProtocol : IDisposable
    {
        /// <summary>
        /// Дата самого раннего события протоколов (сегодня, если событий нет).
        /// </summary>
        DateTime MinProtocolsDate { get; }

        /// <summary>
        /// События протокола module в таблицу table. filter - условие на столбцы протокола
        /// (псевдоним таблицы dpp), его параметры подставляются на места "?" по порядку.
        /// </summary>
        void GetProtocolData(ModulesTypes module, ref DataTable table, string filter, params IDbDataParameter[] filterParams);

        /// <summary>
        /// Выполняет запрос удаления заархивированных событий; true, если он выполнен.
        /// </summary>
        bool DeleteProtocolArchive(string queryText, IDbDataParameter[] queryParams);

        /// <summary>
        /// Даты первого и последнего событий протоколов (сегодня, если событий нет).
        /// </summary>
        void GetProtocolsDate(ref DateTime beginDate, ref DateTime endDate);
    }
}
