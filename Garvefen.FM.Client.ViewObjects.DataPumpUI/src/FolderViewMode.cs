namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>Вид папки в панели файлового менеджера.</summary>
    public enum FolderViewMode
    {
        /// <summary>Значки.</summary>
        FVM_FIRST = 1,
        /// <summary>Список.</summary>
        FVM_LIST = 3,
        /// <summary>Таблица.</summary>
        FVM_DETAILS = 4
    }
}
