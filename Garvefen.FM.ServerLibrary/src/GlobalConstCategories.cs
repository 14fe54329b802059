namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Категория глобальной константы.
    /// </summary>
    public enum GlobalConstCategories
    {
        /// <summary>Администрирование.</summary>
        Administration = 0,

        /// <summary>Мониторинг, анализ, прогноз и планирование.</summary>
        Planning = 1,

        /// <summary>Региональные настройки.</summary>
        Regional = 2
    }
}
