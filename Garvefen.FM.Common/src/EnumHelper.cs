using System;
using System.ComponentModel;

namespace Garvefen.FM.Common
{
    /// <summary>
    /// Работа с описаниями ([Description]) элементов перечислений.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Описание элемента перечисления; для элемента без описания - его имя, для значения
        /// без элемента - само значение.
        /// </summary>
        public static string GetEnumItemDescription(Type enumType, object value)
        {
            string name = Enum.GetName(enumType, Enum.ToObject(enumType, value));
            if (name == null)
                return Convert.ToString(value);
            DescriptionAttribute[] attributes = (DescriptionAttribute[])enumType.GetField(name)
                .GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : name;
        }
    }
}
