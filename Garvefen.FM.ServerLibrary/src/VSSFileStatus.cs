namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Состояние файла в хранилище исходных текстов (VSS). Утилиты ресурсов OLAP называют
    /// "checkedOut" состояние, в котором известен извлекший файл пользователь; список объектов
    /// показывает его красным с именем пользователя как FileCheckedIn: это одно состояние.
    /// </summary>
    public enum VSSFileStatus
    {
        /// <summary>Файл не извлечен</summary>
        FileNotCheckedOut = 0,
        /// <summary>Файл извлечен другим пользователем</summary>
        FileCheckedIn = 1,
        checkedOut = FileCheckedIn,
        /// <summary>Файл извлечен текущим пользователем</summary>
        FileCheckedOut = 2
    }
}
