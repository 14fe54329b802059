/*
 * A serializable domain exception that only passes its message to the base class.
 */
using System;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook
{
    [Serializable]
    public class VariantProtocolException : DomainException
    {
        public VariantProtocolException(string message) : base(message)
        {
        }
    }
}
