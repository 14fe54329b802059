/*
 * Collects validation results, skipping nulls, and treats nested collections as one flat list.
 * Messages yields each held message and descends into any nested ValidationMessages. HasError is
 * true if any held item reports an error. Summary joins the summary of every flattened message
 * with CRLF.
 */
using System.Collections.Generic;
using System.Linq;
using Garvefen.FM.ServerLibrary.Validations;

namespace Garvefen.FM.Common.Validations.Messages
{
    /// <summary>
    /// Набор сообщений проверки данных; проверка, прошедшая без замечаний, дает null и не
    /// добавляется.
    /// </summary>
    public class ValidationMessages : IValidatorMessageHolder
    {
        private readonly List<IValidatorMessageHolder> messages = new List<IValidatorMessageHolder>();

        public void Add(IValidatorMessageHolder message)
        {
            if (message != null)
                messages.Add(message);
        }

        /// <summary>Сообщения, вложенные наборы раскрыты.</summary>
        public IEnumerable<ValidationMessage> Messages
        {
            get
            {
                foreach (IValidatorMessageHolder message in messages)
                {
                    ValidationMessages holder = message as ValidationMessages;
                    if (holder == null)
                        yield return (ValidationMessage)message;
                    else
                        foreach (ValidationMessage inner in holder.Messages)
                            yield return inner;
                }
            }
        }

        public bool HasError
        {
            get { return messages.Any(m => m.HasError); }
        }

        public string Summary
        {
            get { return string.Join("\r\n", Messages.Select(m => m.Summary).ToArray()); }
        }
    }
}
