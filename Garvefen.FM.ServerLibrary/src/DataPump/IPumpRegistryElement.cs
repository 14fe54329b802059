using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Программа закачки из реестра.</summary>
    public interface IPumpRegistryElement
    {
        string Name { get; }

        string ProgramIdentifier { get; }

        /// <summary>Параметры программы (XML).</summary>
        string ProgramConfig { get; set; }

        /// <summary>Каталог файлов источников данных программы.</summary>
        string DataSourcesUNCPath { get; }

        /// <summary>История закачек программы, каждый раз новая таблица.</summary>
        DataTable PumpHistory { get; }

        /// <summary>Источники данных, созданные закачками программы, каждый раз новая таблица.</summary>
        DataTable DataSources { get; }

        /// <summary>Выполненные закачки.</summary>
        IPumpHistoryCollection PumpHistoryCollection { get; }

        /// <summary>Очередь этапов программы.</summary>
        IStagesQueue StagesQueue { get; }
    }
}
