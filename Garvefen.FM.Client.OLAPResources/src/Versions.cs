/*
 * Keeps a version history: Versions stores DetailedVersionInfo entries (number, author, comment,
 * time) in a SortedList keyed by Version and ordered newest first through VersionComparer, so
 * position 0 holds the highest number. IncrementVersion derives the next number from that entry,
 * and every AddVersion overload ends in one Add on the list, which refuses a number already
 * present. WriteToXML and ReadFromXML on both classes round-trip the history as a versions element
 * of detailedversioninfo children, with VersionUtils handling the nested version element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;

namespace Garvefen.FM.Client.OLAPResources
{
    public class VersionComparer : Comparer<Version>
    {
        public override int Compare(Version x, Version y)
        {
            return -x.CompareTo(y);
        }
    }

    [System.ComponentModel.TypeConverter(typeof(VersionsConverter))]
    public class Versions
    {
        /// <summary>
        /// Keys are unique under the comparer; SortedList.Add throws ArgumentException for a number
        /// already in the list.
        /// </summary>
        protected SortedList<Version, DetailedVersionInfo> versionsList
            = new SortedList<Version, DetailedVersionInfo>(new VersionComparer());

        public void IncrementVersion(VersionPart versionPart, string _author, string _comment, DateTime _dateTime)
        {
            Version lastVersion;

            DetailedVersionInfo lastDetailedVersion = GetLastVersion();
            if (lastDetailedVersion != null)
            {
                lastVersion = lastDetailedVersion.Version;
            }
            else
            {
                lastVersion = new Version(1, 0, 0, 0);
            }

            Version newVersion;
            switch (versionPart)
            {
                case VersionPart.Major:
                    newVersion = new Version(lastVersion.Major + 1, 0, 0, 0); break;
                case VersionPart.Minor:
                    newVersion = new Version(lastVersion.Major, lastVersion.Minor + 1, 0, 0); break;
                case VersionPart.Build:
                    newVersion = new Version(lastVersion.Major, lastVersion.Minor, lastVersion.Build + 1, 0); break;
                case VersionPart.Revision:
                default:
                    newVersion = new Version(lastVersion.Major, lastVersion.Minor, lastVersion.Build, lastVersion.Revision + 1); break;

            }
            // The new number always exceeds the current highest one, so this Add cannot meet a
            // duplicate key.
            AddVersion(newVersion, _author, _comment, _dateTime);
        }

        /// <summary>
        /// Keys the entry by its own Version; a null entry throws NullReferenceException.
        /// </summary>
        public void AddVersion(DetailedVersionInfo detailVersionInfo)
        {
            versionsList.Add(detailVersionInfo.Version, detailVersionInfo);
        }

        public void AddVersion(int major, int minor, int build, int revision, string _author, string _comment, DateTime _dateTime)
        {
            AddVersion(new DetailedVersionInfo(major, minor, build, revision, _author, _comment, _dateTime));
        }

        public void AddVersion(Version _version, string _author, string _comment, DateTime _dateTime)
        {
            AddVersion(new DetailedVersionInfo(_version, _author, _comment, _dateTime));
        }

        /// <summary>
        /// Parses a dotted string, filling missing parts with zero, so 2.1 looks up 2.1.0.0. Parts
        /// after the fourth are ignored, an empty string or one made only of dots returns null, and
        /// a non-numeric part throws FormatException here rather than returning null.
        /// </summary>
        public DetailedVersionInfo GetVersion(string version)
        {
            string[] verStrings = version.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            int major = 0, minor = 0, build = 0, revision = 0;

            if (verStrings.Length > 0)
            {
                if (verStrings.Length > 0) major = Convert.ToInt32(verStrings[0]);
                if (verStrings.Length > 1) minor = Convert.ToInt32(verStrings[1]);
                if (verStrings.Length > 2) build = Convert.ToInt32(verStrings[2]);
                if (verStrings.Length > 3) revision = Convert.ToInt32(verStrings[3]);
                return GetVersion(major, minor, build, revision);
            }

            return null;
        }

        public DetailedVersionInfo GetVersion(int major, int minor, int build, int revision)
        {
            Version version = new Version(major, minor, build, revision);
            return GetVersion(version);
        }

        /// <summary>
        /// Lookup uses the list's comparer, so a 2.1 with undefined build and revision does not
        /// match a stored 2.1.0.0. A missing key makes the indexer throw, and the catch turns that,
        /// like any other failure, into null.
        /// </summary>
        public DetailedVersionInfo GetVersion(Version version)
        {
            try
            {
                return versionsList[version];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Because the list is sorted newest first, position 0 holds the highest number.
        /// </summary>
        public DetailedVersionInfo GetLastVersion()
        {
            if (versionsList.Count > 0)
            {
                return versionsList.Values[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the live list itself, so entries added through it skip the AddVersion overloads
        /// but still sort by the same comparer.
        /// </summary>
        public SortedList<Version, DetailedVersionInfo> VersionsList
        {
            get
            {
                return versionsList;
            }
        }

        /// <summary>
        /// Indexes by sorted position, 0 being the newest entry.
        /// </summary>
        public DetailedVersionInfo this[int index]
        {
            get
            {
                return versionsList.Values[index];
            }
            // The key at that position is kept, so if value carries a different Version the entry
            // stays sorted under the old number.
            set
            {
                // SortedList.Values is read-only, so the value is replaced through the key at this position.
                versionsList[versionsList.Keys[index]] = value;
            }
        }

        /// <summary>
        /// Writes the entries in list order, newest first; ReadFromXML does not depend on that
        /// order because AddVersion sorts them again.
        /// </summary>
        public virtual void WriteToXML(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("versions");
            for (int i = 0; i < versionsList.Count; i++)
            {
                versionsList.Values[i].WriteToXML(xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Collects every detailedversioninfo element below the navigator, at any depth. An entry
        /// that fails to parse comes back null and makes AddVersion throw, and a repeated number
        /// throws too; either way the message goes to Trace and the whole call returns null rather
        /// than a partial history.
        /// </summary>
        public static Versions ReadFromXML(System.Xml.XPath.XPathNavigator navigator)
        {
            try
            {
                Versions versions = new Versions();
                System.Xml.XPath.XPathNodeIterator nodeVersion = navigator.Select(".//detailedversioninfo");
                while (nodeVersion.MoveNext())
                {
                    versions.AddVersion(DetailedVersionInfo.ReadFromXML(nodeVersion.Current));
                }
                return versions;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message);
                return null;
            }
        }
    }


    /// <summary>
    /// One history entry: Version, Author and DateTime are fixed at construction, and only Comment
    /// has a setter.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DetailedVersionConverter))]
    public class DetailedVersionInfo
    {
        protected Version innerVersion;
        protected DateTime dateTime;

        /// <summary>
        /// All four constructors end in the Version overload of Init; the ones without a time
        /// argument pass DateTime.Now.
        /// </summary>
        protected void Init(int major, int minor, int build, int revision, string _author, string _comment, DateTime _dateTime)
        {
            Init(new Version(major, minor, build, revision), _author, _comment, _dateTime);
        }

        protected void Init(Version _version, string _author, string _comment, DateTime _dateTime)
        {
            innerVersion = _version;
            author = _author;
            comment = _comment;
            dateTime = _dateTime;
        }

        protected string author = string.Empty;
        protected string comment = string.Empty;

        #region Конструкторы
        public DetailedVersionInfo(Version _version, string _author, string _comment)
        {
            Init(_version, _author, _comment, DateTime.Now);
        }

        public DetailedVersionInfo(Version _version, string _author, string _comment, DateTime _dateTime)
        {
            Init(_version, _author, _comment, _dateTime);
        }

        public DetailedVersionInfo(int major, int minor, int build, int revision, string _author, string _comment)
        {
            Init(major, minor, build, revision, _author, _comment, DateTime.Now);
        }

        public DetailedVersionInfo(int major, int minor, int build, int revision, string _author, string _comment, DateTime _dateTime)
        {
            Init(major, minor, build, revision, _author, _comment, _dateTime);
        }
        #endregion

        #region Работа с Xml
        public virtual void WriteToXML(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("detailedversioninfo");

            xmlWriter.WriteAttributeString("author", this.author);
            // Written in the sortable ISO form, which Convert.ToDateTime reads back under any
            // culture.
            xmlWriter.WriteAttributeString("datetime", this.dateTime.ToString("s"));
            VersionUtils.VersionToXML(xmlWriter, this.Version);
            xmlWriter.WriteElementString("comment", this.comment);

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Expects the navigator on a detailedversioninfo element with version and comment
        /// children. A missing child makes SelectSingleNode return null and the next access throw,
        /// while a missing author reads as an empty string; any failure returns null, which
        /// Versions.ReadFromXML then turns into a failure of the whole read.
        /// </summary>
        public static DetailedVersionInfo ReadFromXML(System.Xml.XPath.XPathNavigator navigator)
        {
            try
            {
                string author = navigator.GetAttribute("author", string.Empty);
                DateTime dateTime = Convert.ToDateTime(navigator.GetAttribute("datetime", string.Empty));
                Version version = VersionUtils.ReadVersionFromXML(navigator.SelectSingleNode("version"));
                string comment = navigator.SelectSingleNode("comment").Value;

                return new DetailedVersionInfo(version, author, comment, dateTime);
            }
            catch
            {
                return null;
            }
        }
        #endregion

        public override string ToString()
        {
            // Shows the version number, three spaces, then in parentheses the time as
            // year.month.day hour:minute and the author.
            return string.Format("{0}   ({1} - {2})", innerVersion.ToString(), dateTime.ToString("yyyy.MM.dd HH:mm"), author);
        }

        #region Свойства
        [System.ComponentModel.DisplayName("Версия")]
        public Version Version
        {
            get
            {
                return innerVersion;
            }
        }

        [System.ComponentModel.DisplayName("Автор")]
        public string Author
        {
            get
            {
                return author;
            }
        }

        /// <summary>
        /// The Editor attribute assigns TextEditor as the UITypeEditor used when this property is
        /// edited in a property grid.
        /// </summary>
        [System.ComponentModel.Editor(typeof(TextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.DisplayName("Комментарий")]
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        [System.ComponentModel.DisplayName("Время создания")]
        public DateTime DateTime
        {
            get
            {
                return dateTime;
            }
        }
        #endregion
    }
}
