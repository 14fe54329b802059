/*
 * A serializable exception that adds no state and passes each constructor's arguments straight to
 * Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Класс исключительной ситуации
    /// </summary>
    [Serializable]
    public class FinSourcePlanningException : Exception
    {
        public FinSourcePlanningException()
        {
        }

        public FinSourcePlanningException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Restores the exception during deserialization, which the Serializable attribute relies
        /// on.
        /// </summary>
        protected FinSourcePlanningException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Keeps the causing failure as InnerException.
        /// </summary>
        public FinSourcePlanningException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

    }
}
