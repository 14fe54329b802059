namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Сведения о файле в хранилище исходных текстов (VSS).
    /// </summary>
    public class VSSInfo
    {
        /// <summary>Путь файла в хранилище</summary>
        public string VSSSpec { get; set; }

        /// <summary>Файла еще нет в хранилище</summary>
        public bool NewFile { get; set; }

        /// <summary>Состояние файла</summary>
        public VSSFileStatus VSSState { get; set; }

        /// <summary>Пользователь, извлекший файл</summary>
        public string VSSCheckUser { get; set; }
    }
}
