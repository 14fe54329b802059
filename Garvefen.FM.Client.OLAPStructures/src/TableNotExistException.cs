using System;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Таблицы нет в схеме DSV или в хранилище.
    /// </summary>
    public class TableNotExistException : Exception
    {
        public TableNotExistException(string tableName)
            : base(string.Format("Таблица '{0}' не найдена.", tableName))
        {
        }
    }
}
