/*
 * Fills a combo box from any enum type assigned to EnumType, showing each member's Description
 * attribute, or its name when there is none, with the member's constant as the value. The
 * design-time editor limits the types offered in the property grid to PayPeriodicity.
 */
using System;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.Design;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using Infragistics.Win;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Design-time type picker whose list is restricted to the single type returned here.
    /// </summary>
    public sealed class EnumTypeEditor : DataTypeUITypeEditor
    {
        protected override Type[] Types
        {
            get
            {
                return new Type[] { typeof(PayPeriodicity) };
            }
        }
    }

    public class EnumComboEditor : UltraComboEditor
    {
        private Type enumType;

        public EnumComboEditor()
        {
        }

        [Editor(typeof(EnumTypeEditor), typeof(UITypeEditor))]
        public Type EnumType
        {
            get
            {
                return enumType;
            }
            set
            {
                enumType = value;
                // Setting the property rebuilds the items immediately.
                OnEnumTypeChange();
            }
        }

        private void OnEnumTypeChange()
        {
            // A null type leaves the current items untouched; a non-enum type throws
            // ArgumentException before anything is cleared.
            if (EnumType == null) return;

            if (!enumType.IsEnum)
            {
                throw new ArgumentException(String.Format("Тип {0} не является перечислением.", enumType.FullName));
            }

            Items.Clear();
            foreach (FieldInfo fi in enumType.GetFields())
            {
                // GetFields also returns the enum's instance value field; IsLiteral keeps only the
                // declared constants.
                if (fi.IsLiteral)
                {
                    DescriptionAttribute attr = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                    ValueListItem item = new ValueListItem();
                    item.DataValue = fi.GetRawConstantValue();
                    item.DisplayText = (attr != null) ? attr.Description : fi.Name;
                    Items.Add(item);
                }
            }

            // The first item is selected after every rebuild.
            SelectedIndex = 0;
        }
    }

}
