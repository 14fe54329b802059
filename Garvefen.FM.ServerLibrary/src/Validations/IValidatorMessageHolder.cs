namespace Garvefen.FM.ServerLibrary.Validations
{
    /// <summary>
    /// Результат проверки данных: сообщение или набор сообщений.
    /// </summary>
    public interface IValidatorMessageHolder
    {
        /// <summary>
        /// Есть ли среди сообщений ошибки.
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// Текст сообщения (сообщений, по одному в строке).
        /// </summary>
        string Summary { get; }
    }
}
