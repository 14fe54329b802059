/*
 * Maps a Version to and from a version element carrying four integer attributes; Versions.cs uses
 * this pair to store the number inside each history entry.
 */
using System;
using System.Drawing.Design;
using System.Xml;
using System.Xml.XPath;

namespace Garvefen.FM.Client.OLAPResources
{
    public static class VersionUtils
    {
        /// <summary>
        /// Expects the navigator on a version element. An absent attribute comes back as an empty
        /// string, which Convert.ToInt32 rejects with FormatException.
        /// </summary>
        public static Version ReadVersionFromXML(System.Xml.XPath.XPathNavigator navigator)
        {
            int major = Convert.ToInt32(navigator.GetAttribute("major", ""));
            int minor = Convert.ToInt32(navigator.GetAttribute("minor", ""));
            int build = Convert.ToInt32(navigator.GetAttribute("build", ""));
            int revision = Convert.ToInt32(navigator.GetAttribute("revision", ""));
            return new Version(major, minor, build, revision);
        }

        public static void VersionToXML(XmlWriter xmlWriter, Version version)
        {
            xmlWriter.WriteStartElement("version");
            // All four parts are always written, so ReadVersionFromXML can always read them back;
            // undefined parts of a Version are written as 0.
            xmlWriter.WriteAttributeString("major", version.Major.ToString());
            xmlWriter.WriteAttributeString("minor", version.Minor.ToString());
            xmlWriter.WriteAttributeString("build", Math.Max(0, version.Build).ToString());
            xmlWriter.WriteAttributeString("revision", Math.Max(0, version.Revision).ToString());
            xmlWriter.WriteEndElement();
        }
    }
}
