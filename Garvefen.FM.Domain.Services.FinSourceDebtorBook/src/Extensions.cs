/*
 * Helpers for messages: FormatWith is string.Format called as an extension, and ExpandException
 * lists the message of an exception and of each inner exception, outermost first, one per line.
 */
using System;
using System.Text;

namespace Garvefen.FM.Extensions
{
    /// <summary>
    /// Расширения строк и исключений.
    /// </summary>
    public static class Extensions
    {
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>Сообщения исключения и всех вложенных, со стеком.</summary>
        public static string ExpandException(this Exception exception)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = exception; e != null; e = e.InnerException)
                text.AppendLine(e.Message);
            // Only the outer exception's stack trace follows the messages.
            return text.Append(exception.StackTrace).ToString();
        }
    }
}
