namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Вид глобальных констант.
    /// </summary>
    public enum GlobalConstsTypes
    {
        /// <summary>Конфигурационные.</summary>
        Configuration = 0,

        /// <summary>Настраиваемые.</summary>
        Configurable = 1,

        /// <summary>Пользовательские.</summary>
        Custom = 2
    }
}
