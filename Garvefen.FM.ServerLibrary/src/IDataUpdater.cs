using System;
using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Чтение и запись записей объекта схемы.
    /// </summary>
    public interface IDataUpdater : IDisposable
    {
        /// <summary>
        /// Заполняет первую таблицу набора (создает ее, если набор пуст); возвращает число записей.
        /// </summary>
        int Fill(ref DataSet dataSet);

        /// <summary>
        /// Заполняет таблицу; возвращает число записей.
        /// </summary>
        int Fill(ref DataTable dataTable);

        /// <summary>
        /// Записывает в базу изменения первой таблицы набора; возвращает число измененных записей.
        /// </summary>
        int Update(ref DataSet dataSet);

        /// <summary>
        /// Записывает в базу изменения таблицы; возвращает число измененных записей.
        /// </summary>
        int Update(ref DataTable dataTable);
    }
}
