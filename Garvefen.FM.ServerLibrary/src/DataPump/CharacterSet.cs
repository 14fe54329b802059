namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Кодировка файлов текстовых отчетов.</summary>
    public enum CharacterSet
    {
        Ascii,
        /// <summary>Кодовая страница 866.</summary>
        Oem
    }
}
