/*
 * Lets a property grid show a Versions value as one line that expands into its entries. ConvertTo
 * supplies the collapsed text from GetLastVersion. GetProperties builds one read-only
 * VersionPropertyDescriptor per entry of VersionsList, and each descriptor returns its captured
 * DetailedVersionInfo as the row value.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Garvefen.FM.Client.OLAPResources
{
    /// <summary>
    /// Показывает историю версий в PropertyGrid: строкой - последнюю версию, раскрытой - все версии.
    /// </summary>
    public class VersionsConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Versions versions = value as Versions;
            if (destinationType == typeof(string) && versions != null)
            {
                DetailedVersionInfo last = versions.GetLastVersion();
                // An empty history gives an empty string rather than null. Other values or target
                // types go to the base converter.
                return last == null ? string.Empty : last.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Unlike the as cast in ConvertTo, this direct cast throws for any value that is not
            // Versions.
            Versions versions = (Versions)value;
            PropertyDescriptor[] properties = new PropertyDescriptor[versions.VersionsList.Count];
            for (int i = 0; i < properties.Length; i++)
                properties[i] = new VersionPropertyDescriptor(versions.VersionsList.Values[i]);
            return new PropertyDescriptorCollection(properties);
        }

        /// <summary>Одна версия истории как свойство только для чтения.</summary>
        private class VersionPropertyDescriptor : PropertyDescriptor
        {
            private readonly DetailedVersionInfo versionInfo;

            public VersionPropertyDescriptor(DetailedVersionInfo versionInfo)
                : base(versionInfo.Version.ToString(), null)
            {
                this.versionInfo = versionInfo;
            }

            public override Type ComponentType
            {
                get { return typeof(Versions); }
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return typeof(DetailedVersionInfo); }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                // The component argument is ignored; every call returns the version given to the
                // constructor.
                return versionInfo;
            }

            public override void ResetValue(object component)
            {
            }

            /// <summary>
            /// Setting and resetting do nothing, matching IsReadOnly and CanResetValue, so the grid
            /// never changes a version.
            /// </summary>
            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                // False makes the grid show every version row as an unchanged value, not in bold.
                return false;
            }
        }
    }
}
