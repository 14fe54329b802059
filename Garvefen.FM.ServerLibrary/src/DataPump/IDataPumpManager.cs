namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Менеджер закачек данных: реестр программ закачки, их ход, расписания.
    /// </summary>
    public interface IDataPumpManager
    {
        /// <summary>Планировщик запуска закачек.</summary>
        IPumpScheduler PumpScheduler { get; }

        /// <summary>Ход закачек и реестр программ.</summary>
        IDataPumpInfo DataPumpInfo { get; }

        /// <summary>
        /// Запускает очередь этапов программы programIdentifier с этапа state; userParams -
        /// "пользователь машина сессия". Пустая строка - запущено, иначе текст ошибки.
        /// </summary>
        string StartPumpProgram(string programIdentifier, PumpProcessStates state, string userParams);

        /// <summary>
        /// Удаляет данные закачки pumpHistoryId и (или) источника dataSourceId (-1 - не задан).
        /// Пустая строка - удаление начато, иначе текст ошибки.
        /// </summary>
        string DeleteData(string programIdentifier, int pumpHistoryId, int dataSourceId);
    }
}
