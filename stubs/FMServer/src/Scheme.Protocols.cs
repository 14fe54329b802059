// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Configuration;
using System.IO;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// Protocols and the archive folder of protocols.
    /// </summary>
    public partial class Scheme
    {
        private string archiveDirectory;

        public IBaseProtocol GetProtocol(string moduleName)
        {
            return new Protocol(this, moduleName);
        }

        /// <summary>
        /// The setting ArchiveDirectory of the program (relative to its folder), else the folder
        /// "Archive" beside the database file.
        /// </summary>
        public string ArchiveDirectory
        {
            get
            {
                if (archiveDirectory == null)
                {
                    string setting = ConfigurationManager.AppSettings["ArchiveDirectory"];
                    archiveDirectory = string.IsNullOrEmpty(setting)
                        ? Path.Combine(Path.GetDirectoryName(Warehouse.DatabasePath), "Archive")
                        : Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting));
                }
                return archiveDirectory;
            }
            set { archiveDirectory = value; }
        }
    }
}
