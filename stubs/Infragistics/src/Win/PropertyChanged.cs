// Stand-in for the Infragistics property change notification, written for this project.
using System;

namespace Infragistics.Win
{
    /// <summary>A property of a control changed; PropertyName names it.</summary>
    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
}
