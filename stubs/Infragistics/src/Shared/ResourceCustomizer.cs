// Stand-in for Infragistics.Shared.ResourceCustomizer, written for this project.
using System.Collections.Generic;

namespace Infragistics.Shared
{
    /// <summary>Replacement texts for the strings a control shows, by resource name.</summary>
    public class ResourceCustomizer
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public void SetCustomizedString(string name, string value)
        {
            strings[name] = value;
        }

        /// <summary>The customized text, or null when none was set.</summary>
        public string GetCustomizedString(string name)
        {
            string value;
            return strings.TryGetValue(name, out value) ? value : null;
        }
    }
}
