using System;
using System.IO;
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Common.Templates
{
    /// <summary>
    /// Выгрузка документов шаблонов из репозитория в локальные файлы.
    /// </summary>
    public class TemplatesDocumentsHelper
    {
        private readonly ITemplatesRepository repository;

        public TemplatesDocumentsHelper(ITemplatesRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Папка локальных копий документов.
        /// </summary>
        public static string DocumentsFolder
        {
            get { return Path.Combine(Path.GetTempPath(), "GarvefenFM", "Documents"); }
        }

        /// <summary>
        /// Сохраняет документ шаблона в локальный файл с именем name (и расширением файла
        /// documentFileName, если у name его нет); возвращает путь к файлу.
        /// </summary>
        public string SaveDocument(int templateID, string name, string documentFileName)
        {
            byte[] document = repository.GetDocument(templateID);
            if (document == null)
                throw new InvalidOperationException(string.Format("У шаблона \"{0}\" нет документа.", name));
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            if (Path.GetExtension(name) == string.Empty)
                name += Path.GetExtension(documentFileName);
            Directory.CreateDirectory(DocumentsFolder);
            string path = Path.Combine(DocumentsFolder, name);
            File.WriteAllBytes(path, DocumentsHelper.DecompressFile(document));
            return path;
        }
    }
}
