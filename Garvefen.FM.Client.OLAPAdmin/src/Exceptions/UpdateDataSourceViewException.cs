using System;

namespace Garvefen.FM.Client.OLAPAdmin.Exceptions
{
    /// <summary>
    /// Не удалось обновить представление источника данных (DSV) перед применением патча.
    /// </summary>
    public class UpdateDataSourceViewException : Exception
    {
        public UpdateDataSourceViewException(string message)
            : base(string.Format("Ошибка при обновлении DSV: {0}", message))
        {
        }
    }
}
