/*
 * Describes one query parameter as a serializable IDbDataParameter that only holds values and is
 * not bound to any data provider. Both constructors make it an input parameter that accepts null.
 * DbType stays at default(DbType), AnsiString, unless the three-argument constructor sets it.
 */
using System;
using System.Data;

namespace Garvefen.FM.Common
{
    /// <summary>
    /// Параметр запроса, передаваемый серверу: имя, значение и тип. Сервер подставляет значения
    /// на места "?" по порядку.
    /// </summary>
    [Serializable]
    public class DbParameterDescriptor : IDbDataParameter
    {
        public DbParameterDescriptor(string name, object value)
        {
            ParameterName = name;
            Value = value;
            Direction = ParameterDirection.Input;
            IsNullable = true;
        }

        public DbParameterDescriptor(string name, object value, DbType type)
            : this(name, value)
        {
            DbType = type;
        }

        public DbType DbType { get; set; }

        public ParameterDirection Direction { get; set; }

        /// <summary>
        /// Set only in the constructor, so it is always true.
        /// </summary>
        public bool IsNullable { get; private set; }

        public string ParameterName { get; set; }

        public string SourceColumn { get; set; }

        public DataRowVersion SourceVersion { get; set; }

        public object Value { get; set; }

        public byte Precision { get; set; }

        public byte Scale { get; set; }

        public int Size { get; set; }
    }
}
