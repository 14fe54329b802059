using System;

namespace Garvefen.FM.Domain
{
    /// <summary>
    /// Ошибка правил предметной области (нарушено правило сервиса).
    /// </summary>
    [Serializable]
    public class DomainException : Exception
    {
        public DomainException(string message) : base(message)
        {
        }
    }
}
