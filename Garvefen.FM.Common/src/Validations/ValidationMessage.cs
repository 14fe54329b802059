using Garvefen.FM.ServerLibrary.Validations;

namespace Garvefen.FM.Common.Validations.Messages
{
    /// <summary>
    /// Сообщение проверки данных: текст и признак ошибки.
    /// </summary>
    public class ValidationMessage : IValidatorMessageHolder
    {
        public string Summary { get; set; }

        public bool HasError { get; set; }
    }
}
