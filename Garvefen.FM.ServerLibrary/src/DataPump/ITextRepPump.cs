using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Закачка текстовых отчетов с предпросмотром: результат разбора файлов и фиксированные
    /// параметры каждого файла правятся пользователем до сохранения.
    /// </summary>
    public interface ITextRepPump
    {
        DataSet ResultDataSet { get; set; }

        /// <summary>Фиксированные параметры по индексу файла и имени параметра.</summary>
        Dictionary<int, Dictionary<string, FixedParameter>> FixedParameters { get; set; }

        /// <summary>Поле индекса файла в таблицах результата.</summary>
        string FileIndexFieldName { get; }

        /// <summary>Поле индекса таблицы в таблицах результата.</summary>
        string TableIndexFieldName { get; }

        /// <summary>Списки файлов частей отчета: [часть][индекс файла].</summary>
        List<FileInfo[]> RepFilesLists { get; }

        CharacterSet FilesCharacterSet { get; }
    }
}
