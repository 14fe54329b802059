/*
 * Picks the OLE DB type of a data source view column from a .NET type's TypeCode; every type not
 * listed falls back to wide characters.
 */
using System;
using System.Data.OleDb;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Тип OLE DB столбца DSV по типу .NET, из тех, что принимает Analysis Services.
    /// </summary>
    public static class OleDbTypeConverter
    {
        public static OleDbType GetRestrictedOleDbType(Type type)
        {
            // Enums take their underlying type's code, so an int-based enum gives Integer. SByte,
            // the unsigned types above Byte, Char, String and a null type (TypeCode.Empty) all
            // give WChar.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return OleDbType.Boolean;
                case TypeCode.Byte: return OleDbType.UnsignedTinyInt;
                case TypeCode.Int16: return OleDbType.SmallInt;
                case TypeCode.Int32: return OleDbType.Integer;
                case TypeCode.Int64: return OleDbType.BigInt;
                case TypeCode.Single: return OleDbType.Single;
                case TypeCode.Double: return OleDbType.Double;
                case TypeCode.Decimal: return OleDbType.Numeric;
                case TypeCode.DateTime: return OleDbType.Date;
                default: return OleDbType.WChar;
            }
        }
    }
}
