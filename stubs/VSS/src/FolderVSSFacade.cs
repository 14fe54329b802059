// Stand-in for the source-control store (Visual SourceSafe) behind IVSSFacade, written for this
// project: the repository is the folder of its srcsafe.ini; a file "x" is checked out when a file
// "x.checkout" beside it holds the user's name.
using System;
using System.IO;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.VSS
{
    public class FolderVSSFacade : IVSSFacade
    {
        private readonly string root;

        /// <param name="iniPath">The repository's srcsafe.ini; its folder holds the files.</param>
        public FolderVSSFacade(string iniPath)
        {
            root = Path.GetDirectoryName(Path.GetFullPath(iniPath));
        }

        public bool Find(string vssSpec)
        {
            return File.Exists(LocalPath(vssSpec));
        }

        public VSSFileStatus IsCheckedOut(string vssSpec)
        {
            string user = GetCheckOutUser(vssSpec);
            if (user == null)
                return VSSFileStatus.FileNotCheckedOut;
            return user == Environment.UserName ? VSSFileStatus.FileCheckedOut : VSSFileStatus.FileCheckedIn;
        }

        public string GetCheckOutUser(string vssSpec)
        {
            string marker = LocalPath(vssSpec) + ".checkout";
            return File.Exists(marker) ? File.ReadAllText(marker).Trim() : null;
        }

        private string LocalPath(string vssSpec)
        {
            return Path.Combine(root, vssSpec.TrimStart('$', '/').Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
