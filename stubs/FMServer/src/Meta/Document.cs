// Part of the stand-in for the FM application server, written for this project.
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A document of a package (a diagram) in MetaObjects; Configuration is read from and written
    /// to the database.
    /// </summary>
    internal class Document : IDocument
    {
        private readonly Scheme scheme;
        private readonly string packageKey;

        public Document(Scheme scheme, DataRow row)
        {
            this.scheme = scheme;
            Key = (string)row["ObjectKey"];
            Name = (string)row["Name"];
            Description = row["Description"] as string;
            packageKey = row["PackageKey"] as string;
        }

        public string Key { get; private set; }

        public string ObjectKey
        {
            get { return Key; }
        }

        public string Name { get; private set; }

        public string Caption
        {
            get { return Name; }
        }

        public string FullDBName
        {
            get { return Name; }
        }

        public string FullName
        {
            get { return Name; }
        }

        public string SemanticCaption
        {
            get { return string.Empty; }
        }

        public string Description { get; private set; }

        public IPackage ParentPackage
        {
            get { return scheme.GetPackage(packageKey); }
        }

        public string Configuration
        {
            get { return scheme.FindMetaObject(Key)["Configuration"] as string; }
            set
            {
                using (Database db = scheme.Warehouse.Open())
                    db.ExecQuery("update MetaObjects set Configuration = ? where ObjectKey = ?", QueryResultTypes.NonQuery,
                        db.CreateParameter("Configuration", value), db.CreateParameter("ObjectKey", Key));
            }
        }
    }
}
