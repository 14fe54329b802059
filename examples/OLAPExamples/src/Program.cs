using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Garvefen.FM.Client.OLAPAdmin;
using Garvefen.FM.Client.OLAPResources;
using Garvefen.FM.Client.OLAPStructures;
using Garvefen.FM.Client.TreeLogger;
using Garvefen.FM.VSS;
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPExamples
{
    /// <summary>
    /// The short example of the OLAP admin libraries, one command each:
    ///   patch                  the patch dialog on an in-memory server (database "FM", a dimension and a cube)
    ///   generate               new dimension and cube files from a methodology package (settings dialog)
    ///   list FOLDER            the filtered list of the files of a folder with their VSS states
    ///   versions FILE AUTHOR   adds a minor version to a version history file (made if missing), prints it
    ///   cubedim FILE.fmcube    reads each dimension of a cube file, prints it
    ///   rebuild CONNECTION     rebuilds the database "FM" from a description, showing its log
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "patch":
                    Server server = CreateServer();
                    Application.Run(new ApplayPatchForm(server));
                    server.Commands.ForEach(Console.WriteLine);
                    return 0;
                case "generate":
                    typeof(ApplayPatchForm).Assembly.GetType("Garvefen.FM.Client.OLAPAdmin.GenerateNewHelper")
                        .GetMethod("Generate").Invoke(null, new object[] { null });
                    return 0;
                case "list":
                    Form listForm = new Form { Text = args[1], Width = 300, Height = 400 };
                    listForm.Controls.Add(CreateList(args[1], Utils.VSSRepositoryINI));
                    Application.Run(listForm);
                    return 0;
                case "versions":
                    foreach (DetailedVersionInfo version in AddVersion(args[1], args[2]).VersionsList.Values)
                        Console.WriteLine(version);
                    return 0;
                case "cubedim":
                    foreach (CubeDimensionInfo2005 dimension in ReadCubeDimensions(args[1]))
                        Console.WriteLine("{0} ({1}): {2} атрибутов, {3} иерархий", dimension.Name, dimension.DimensionID, dimension.Attributes.Count, dimension.Hierarchies.Count);
                    return 0;
                case "rebuild":
                    Form logForm = new Form { Text = "Восстановление", Width = 600, Height = 400 };
                    Log log = new Log { Dock = DockStyle.Fill };
                    logForm.Controls.Add(log);
                    logForm.Shown += delegate { Rebuild(CreateServer(), args[1], log); };
                    Application.Run(logForm);
                    return 0;
                default:
                    Console.WriteLine("OLAPExamples patch | generate | list FOLDER | versions FILE AUTHOR | cubedim FILE | rebuild CONNECTION");
                    return 1;
            }
        }

        /// <summary>An in-memory server with the database "FM": the dimension "Районы" and the cube "Доходы" on it.</summary>
        public static Server CreateServer()
        {
            Server server = new Server { Name = "localhost" };
            Database database = server.Databases.Add("FM");
            database.Dimensions.Add(new Dimension("Районы", "Районы"));
            database.Cubes.Add("Доходы", "Доходы").Dimensions.Add("Районы", "Районы", "Районы");
            return server;
        }

        /// <summary>The files of a folder in the filtered list, with their states in the VSS of the given srcsafe.ini.</summary>
        public static ctrlFiltratedList CreateList(string folder, string vssIni)
        {
            FolderVSSFacade vss = new FolderVSSFacade(vssIni);
            List<object> items = new List<object>();
            foreach (string file in Directory.GetFiles(folder))
            {
                OLAPObjectHeader header = new OLAPObjectHeader(Path.GetFileName(file));
                // The VSS path is the path below the repository's working folder, after a drive.
                Utils.SetVssProperties(Utils.VSSRepositoryRootLocal + Path.GetFileName(file), header.VSSInfo, vss);
                items.Add(header);
            }
            ctrlFiltratedList list = new ctrlFiltratedList { Dock = DockStyle.Fill };
            list.Init(items, folder, null, null, null);
            return list;
        }

        public static Versions AddVersion(string fileName, string author)
        {
            Versions versions = new Versions();
            if (File.Exists(fileName))
                versions = Versions.ReadFromXML(new XPathDocument(fileName).CreateNavigator());
            versions.IncrementVersion(VersionPart.Minor, author, "Пример", DateTime.Now);
            using (XmlWriter writer = XmlWriter.Create(fileName, Utils.GetXmlWriterSettings(false)))
                versions.WriteToXML(writer);
            return versions;
        }

        public static List<CubeDimensionInfo2005> ReadCubeDimensions(string fileName)
        {
            List<CubeDimensionInfo2005> dimensions = new List<CubeDimensionInfo2005>();
            XPathNodeIterator iterator = new XPathDocument(fileName).CreateNavigator().Select("/cube/dimensions/dimension");
            while (iterator.MoveNext())
                dimensions.Add(new CubeDimensionInfo2005(iterator.Current.Clone(), null));
            return dimensions;
        }

        /// <summary>Rebuilds the database "FM" with the dimension "Районы" over the warehouse table DV.D_REGIONS.</summary>
        public static Database Rebuild(Server server, string connectionString, Log log)
        {
            DatabaseInfoBase description = new DatabaseInfoBase { Name = "FM", server = server, log = log };
            description.DataSource = new DataSourceInfo { Name = "DV", ConnectionString = connectionString };
            description.DataSourceView = new DataSourceViewInfo { Name = "DV", DataSourceName = "DV" };
            description.DataSourceView.UsedTables.Tables.Add(new TableInfo("D_REGIONS", "select ID, NAME from DV.D_REGIONS"));
            AttributeInfo key = new AttributeInfo { SafeName = "Key", Usage = AttributeUsage.Key };
            key.KeyColumns.Add(new ColumnInfo { TableName = "D_REGIONS", ColumnName = "ID" });
            DimensionInfoBase regions = new DimensionInfoBase { Name = "Районы", ID = "Районы", KeyAttribute = key };
            regions.Attributes.Add(key);
            description.Dimensions.Add(regions);
            return Garvefen.FM.Client.SQLServerUtils.SQLServerUtils.CreateFullDatabase(description);
        }
    }
}
