/*
 * Collects static helpers for the OLAP client: fixed names and paths for a source-control
 * repository, conversion of a local file path to a repository spec and filling a VSSInfo from an
 * IVSSFacade, round-tripping string dictionaries through delimited text, and XML writing.
 * ToXmlNode runs a ToXMLDelegate callback against a configured writer and parses the text back
 * into a node. The image and dialog helpers all go through shared members of OLAPResources, so a
 * dialog opened by OpenDialog is the one whose file name OpenDialogFileName later reports.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Garvefen.FM.ServerLibrary;
using System.Xml;
using System.IO;

namespace Garvefen.FM.Client.OLAPResources
{
    public enum VSSState
    { 
        unknown = -1, checkedOut = 0, notPresent = 1, pinned = 2 
    };

    /// <summary>
    /// Receives an open writer and writes content into it; when passed to ToXmlNode it runs between
    /// WriteStartDocument and WriteEndDocument, so anything other than a single top-level element
    /// makes the writer or the later LoadXml throw.
    /// </summary>
    public delegate void ToXMLDelegate(XmlWriter xmlWriter);

    /// <summary>
    /// Selects which part Versions.IncrementVersion raises; every part to its right is reset to
    /// zero.
    /// </summary>
    public enum VersionPart { Major, Minor, Build, Revision }

    public static class Utils
    {
        public static string PackageRepositoryName
        {
            get
            {
                return @"Пакеты";
            }
        }

        public static string VSSRepositoryName
        {
            get
            {
                return @"VSS";
            }
        }

        public static string VSSRepositoryINI
        {
            get 
            {
                // The setting VSSRepositoryINI points the repository at a folder of this machine.
                return System.Configuration.ConfigurationManager.AppSettings["VSSRepositoryINI"] ?? @"\\vss-server.example\repository\srcsafe.ini";
            }
        }

        public static string VSSRepositoryRoot
        {
            get
            {
                return @"$/";
            }
        }

        public static string VSSRepositoryRootLocal
        {
            get
            {
                return @"X:\";
            }
        }

        public static string VSSRepositoryTestINI
        {
            get
            {
                return @"X:\TestVSS\srcsafe.ini";
            }
        }

        public static string VSSRepositoryTestRootLocal
        {
            get
            {
                return @"T:\";
            }
        }

        public static string VSSRepositoryWorkingFolder
        {
            get
            {
                return @"dotNet\Repository\OLAP2005";
            }
        }

        public static string TempDir
        {
            get
            {
                return String.Format(@"{0}\OLAPAdmin", Path.GetTempPath());
            }
        }

        /// <summary>
        /// Отбрасывает букву диска и заменяет слэши
        /// </summary>
        /// <param name="filePath">Путь файла</param>
        /// <returns>Путь файла в  VSS</returns>
        public static string PathToVSSPath(string filePath)
        {
            // Substring(3) drops the first three characters, taking a drive-rooted path as input:
            // D:\dir\file.xml becomes dir/file.xml. A string shorter than three characters throws
            // ArgumentOutOfRangeException.
            return filePath.Substring(3).Replace(@"\", "/");
        }

        /// <summary>
        /// Fills vssInfo through facade queries in a fixed order: Find decides NewFile, only a file
        /// that exists has its checkout state asked, and only a checked-out file has its checkout
        /// user fetched. Fields that are not queried keep whatever values vssInfo already held.
        /// </summary>
        public static void SetVssProperties(string fileName, VSSInfo vssInfo, IVSSFacade vss)
        {
            vssInfo.VSSSpec = PathToVSSPath(fileName);
            vssInfo.NewFile = !(vss.Find(vssInfo.VSSSpec));
            if (!vssInfo.NewFile)
            {
                vssInfo.VSSState = vss.IsCheckedOut(vssInfo.VSSSpec);
                if (vssInfo.VSSState == VSSFileStatus.checkedOut)
                {
                    vssInfo.VSSCheckUser = vss.GetCheckOutUser(vssInfo.VSSSpec);
                }
            }
        }       

        #region Словари <-> Строки
        /// <summary>
        /// Default separators used by the overloads that take no delimiter arguments.
        /// </summary>
        public const string defValueDelimiter = @"=";
        public const string defPairDelimiter = @"; ";

        /// <summary>
        /// Writes each entry as key, value delimiter, value and pair delimiter, then cuts the
        /// trailing pair delimiter: {a:1, b:2} becomes a=1; b=2 with the defaults. Nothing is
        /// escaped, so a delimiter inside a key or value does not survive a round trip. The length
        /// check returns the text untouched when it is shorter than the delimiter, which with a
        /// non-empty delimiter happens only for an empty dictionary and yields an empty string.
        /// </summary>
        public static string DictionaryToString(Dictionary<string, string> connectionParams, string valueDelimiter, string pairDelimiter)
        {
            StringBuilder tmp = new StringBuilder();
            foreach (KeyValuePair<string, string> keyValue in connectionParams)
            {
                tmp.Append(keyValue.Key + valueDelimiter + keyValue.Value + pairDelimiter);
            }
            if (tmp.Length < pairDelimiter.Length)
            {
                return tmp.ToString();
            }
            return tmp.ToString(0, tmp.Length - pairDelimiter.Length);
        }

        public static string DictionaryToString(Dictionary<string, string> connectionParams)
        {
            return DictionaryToString(connectionParams, defValueDelimiter, defPairDelimiter);
        }

        /// <summary>
        /// Splits on the pair delimiter, then each piece on the value delimiter, dropping empty
        /// pieces both times; a piece is kept only when it yields exactly two parts, so a=, =1 and
        /// a=1=2 are skipped. Keys and values are trimmed. Because of the empty catch, a null input
        /// gives an empty dictionary, and a repeated key makes Add throw, ending the parse with
        /// only the pairs read before it.
        /// </summary>
        public static Dictionary<string, string> StringToDictionary(string connectionString, string valueDelimiter, string pairDelimiter)
        {
            Dictionary<string, string> connectionParams = new Dictionary<string, string>();
            try
            {
                string[] pairs = connectionString.Split(new string[] { pairDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string pair in pairs)
                {
                    string[] lines = pair.Split(new string[] { valueDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                    if ((lines.Length == 2) && (!string.IsNullOrEmpty(lines[0])))
                    {
                        connectionParams.Add(lines[0].Trim(), lines[1].Trim());
                    }
                }
            }
            catch { }
            return connectionParams;
        }

        public static Dictionary<string, string> StringToDictionary(string connectionString)
        {
            // The pair delimiter is trimmed to a bare semicolon, so text made by
            // DictionaryToString with a semicolon and space still splits, and the leading spaces
            // left on keys are removed by Trim.
            return StringToDictionary(connectionString, defValueDelimiter, defPairDelimiter.Trim());
        }
        #endregion

        #region Работа с контролами
        /// <summary>
        /// Setting Parent adds Child to Parent's control collection; Fill docking then sizes it to
        /// the space Parent leaves free.
        /// </summary>
        public static void InsertControl(Control Parent, Control Child)
        {
            Child.Parent = Parent;
            Child.Dock = DockStyle.Fill;
        }
        #endregion

        #region Работа с Xml
        /// <summary>
        /// Indents with tabs, puts each attribute on its own line and, through
        /// NewLineHandling.Replace, turns line breaks inside text into CRLF; the flag decides
        /// whether an XML declaration is written.
        /// </summary>
        public static XmlWriterSettings GetXmlWriterSettings(bool omitXmlDeclaration)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.NewLineHandling = NewLineHandling.Replace;
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineChars = "\r\n";
            settings.NewLineOnAttributes = true;
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            return settings;
        }

        /// <summary>
        /// Writes through the callback into an in-memory buffer, then parses that text into a new
        /// XmlDocument. The finally block closes the writer even when the callback throws, and the
        /// exception then propagates. The returned node belongs to that temporary document, so
        /// inserting it into another document needs ImportNode first.
        /// </summary>
        public static XmlNode ToXmlNode(ToXMLDelegate toXML)
        {
            StringBuilder tmp = new StringBuilder();
            XmlWriter xmlWriter = XmlWriter.Create(tmp, GetXmlWriterSettings(true));
            try
            {
                xmlWriter.WriteStartDocument();
                toXML(xmlWriter);
                xmlWriter.WriteEndDocument();
            }
            finally
            {
                xmlWriter.Flush();
                xmlWriter.Close();
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(tmp.ToString());
            // With the declaration omitted, the first child is the root element the callback
            // wrote.
            return doc.FirstChild;
        }
        #endregion

        #region Работа с файлами
        public static string[] GetFilesByMask(string directoryName, string mask)
        {
            // Searches directoryName and every subdirectory below it; the mask takes the wildcard
            // patterns of Directory.GetFiles.
            return Directory.GetFiles(directoryName, mask, SearchOption.AllDirectories);
        }
        #endregion

        #region Работа с изображениями
        /// <summary>
        /// Looks up an image by key in the shared small image list; GetResourceImage32 does the
        /// same on the main list.
        /// </summary>
        public static Image GetResourceImage16(string name)
        {
            return OLAPResources.ImageListSmall.Images[name];
        }

        public static Image GetResourceImage32(string name)
        {
            return OLAPResources.ImageListMain.Images[name];
        }
        #endregion       

        #region Работа с диалогами
        /// <summary>
        /// Points the shared OpenFileDialog at initialDirectory and shows it modally; the chosen
        /// name is then read through OpenDialogFileName.
        /// </summary>
        public static DialogResult OpenDialog(string initialDirectory)
        {
            OLAPResources.OpenFileDialog.InitialDirectory = initialDirectory;
            return OLAPResources.OpenFileDialog.ShowDialog();
        }

        /// <summary>
        /// Reads the FileName left on the shared dialog by its last showing.
        /// </summary>
        public static string OpenDialogFileName
        {
            get
            {
                return OLAPResources.OpenFileDialog.FileName;
            }
        }
        #endregion
    }
}
