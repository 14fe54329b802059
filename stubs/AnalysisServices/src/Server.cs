// Stand-in for the AMO object model (Microsoft.AnalysisServices), written for this project: the
// server in memory, its databases and the session trace. The Analysis Services server is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace Microsoft.AnalysisServices
{
    /// <summary>
    /// A server in memory: it holds databases, records every Update, Drop and Execute in
    /// <see cref="Commands"/>, and runs the Create, Alter and Delete commands of an XMLA batch on its
    /// databases, raising session trace events as it goes.
    /// </summary>
    public class Server
    {
        private readonly DatabaseCollection databases;
        private readonly SessionTrace sessionTrace = new SessionTrace();
        private readonly List<string> commands = new List<string>();
        private const string EngineNamespace = "http://schemas.microsoft.com/analysisservices/2003/engine";

        public Server()
        {
            databases = new DatabaseCollection(this);
            // Edition is fixed to Developer here and can be set. In AMO, Server.Edition is
            // read-only and is reported by the connected server.
            Edition = ServerEdition.Developer;
        }

        public string Name { get; set; }
        public ServerEdition Edition { get; set; }

        public DatabaseCollection Databases
        {
            get { return databases; }
        }

        public SessionTrace SessionTrace
        {
            get { return sessionTrace; }
        }

        /// <summary>What the server was asked to do, in order.</summary>
        public List<string> Commands
        {
            get { return commands; }
        }

        internal void Record(string command)
        {
            lock (commands)
                commands.Add(command);
        }

        /// <summary>
        /// Runs an XMLA batch: each Create or Alter adds or renames the dimension or cube that its
        /// ObjectDefinition describes, each Delete removes the object named; a command on a missing
        /// database or object is an error event.
        /// </summary>
        public void Execute(string command)
        {
            Record("Execute");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(command);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("as", EngineNamespace);
            sessionTrace.Raise(TraceEventClass.CommandBegin, "Batch", command);
            foreach (XmlElement element in doc.SelectNodes("//as:Create|//as:Alter|//as:Delete", ns))
            {
                string databaseID = Text(element, "(as:Object|as:ParentObject)/as:DatabaseID", ns);
                Database database = databases.Find(databaseID);
                string objectText = Text(element, "as:ObjectDefinition/*/as:ID|as:Object/as:DimensionID|as:Object/as:CubeID", ns);
                sessionTrace.Raise(TraceEventClass.CommandBegin, objectText, element.LocalName + " " + objectText);
                if (database == null)
                {
                    sessionTrace.Raise(TraceEventClass.Error, databaseID, "База данных не найдена: " + databaseID);
                    continue;
                }
                if (element.LocalName == "Delete")
                    Delete(database, element, ns);
                else
                    CreateOrAlter(database, element, ns);
                sessionTrace.Raise(TraceEventClass.CommandEnd, objectText, element.LocalName + " " + objectText);
            }
            sessionTrace.Raise(TraceEventClass.CommandEnd, "Batch", command);
        }

        private void Delete(Database database, XmlElement element, XmlNamespaceManager ns)
        {
            string cubeID = Text(element, "as:Object/as:CubeID", ns);
            string dimensionID = Text(element, "as:Object/as:DimensionID", ns);
            ModelComponent target = cubeID.Length > 0 ? (ModelComponent)database.Cubes.Find(cubeID) : database.Dimensions.Find(dimensionID);
            if (target == null)
                sessionTrace.Raise(TraceEventClass.Error, cubeID + dimensionID, "Объект не найден: " + cubeID + dimensionID);
            else
                target.Drop();
        }

        private void CreateOrAlter(Database database, XmlElement element, XmlNamespaceManager ns)
        {
            XmlElement definition = (XmlElement)element.SelectSingleNode("as:ObjectDefinition/*", ns);
            if (definition == null)
                return;
            string id = Text(definition, "as:ID", ns);
            string name = Text(definition, "as:Name", ns);
            if (definition.LocalName == "Cube")
            {
                Cube cube = database.Cubes.Find(id) ?? database.Cubes.Add(name, id);
                cube.Name = name;
            }
            else if (definition.LocalName == "Dimension")
            {
                Dimension dimension = database.Dimensions.Find(id) ?? database.Dimensions.Add(new Dimension(name, id));
                dimension.Name = name;
            }
            sessionTrace.Raise(TraceEventClass.Notification, name, element.LocalName + " " + definition.LocalName + " " + name);
        }

        private static string Text(XmlNode node, string xpath, XmlNamespaceManager ns)
        {
            XmlNode found = node.SelectSingleNode(xpath, ns);
            return found == null ? string.Empty : found.InnerText;
        }

        /// <summary>Cubes whose dimensions use the given dimension.</summary>
        internal IEnumerable<ModelComponent> DependentsOf(ModelComponent component)
        {
            Dimension dimension = component as Dimension;
            if (dimension == null)
                yield break;
            foreach (Database database in databases)
                foreach (Cube cube in database.Cubes)
                    foreach (CubeDimension cubeDimension in cube.Dimensions)
                        if (cubeDimension.DimensionID == dimension.ID)
                        {
                            yield return cube;
                            break;
                        }
        }

        internal IList CollectionOf(ModelComponent component)
        {
            Database database = component.ParentObject as Database;
            if (component is Database)
                return databases;
            if (component is Cube)
                return database.Cubes;
            if (component is Dimension)
                return database.Dimensions;
            if (component is DataSourceView)
                return database.DataSourceViews;
            if (component is DataSource)
                return database.DataSources;
            return null;
        }
    }

    public class DatabaseCollection : ModelComponentCollection<Database>
    {
        internal DatabaseCollection(Server server) : base(server)
        {
        }

        public Database Add(string name)
        {
            return Add(new Database(name));
        }
    }

    public class Database : ModelComponent
    {
        private readonly DataSourceViewCollection dataSourceViews;
        private readonly DimensionCollection dimensions;
        private readonly CubeCollection cubes;
        private readonly DataSourceCollection dataSources;

        public Database(string name)
        {
            Name = name;
            ID = name;
            dataSourceViews = new DataSourceViewCollection(this);
            dimensions = new DimensionCollection(this);
            cubes = new CubeCollection(this);
            dataSources = new DataSourceCollection(this);
        }

        public Server Parent
        {
            get { return ParentObject as Server; }
        }

        public DataSourceViewCollection DataSourceViews
        {
            get { return dataSourceViews; }
        }

        public DimensionCollection Dimensions
        {
            get { return dimensions; }
        }

        public CubeCollection Cubes
        {
            get { return cubes; }
        }

        public DataSourceCollection DataSources
        {
            get { return dataSources; }
        }

        public ImpersonationInfo DataSourceImpersonationInfo { get; set; }
        public int Language { get; set; }
    }

    public class DataSourceCollection : ModelComponentCollection<DataSource>
    {
        internal DataSourceCollection(Database database) : base(database)
        {
        }

        public DataSource Add(string name)
        {
            return Add(new DataSource { Name = name, ID = name });
        }
    }

    /// <summary>
    /// DataSource is a concrete class in this stub. In AMO it is abstract, and a relational source
    /// is a RelationalDataSource.
    /// </summary>
    public class DataSource : ModelComponent
    {
        public string ConnectionString { get; set; }
        public ConnectionStringSecurity ConnectionStringSecurity { get; set; }
    }

    public class DataSourceViewCollection : ModelComponentCollection<DataSourceView>
    {
        internal DataSourceViewCollection(Database database) : base(database)
        {
        }

        public DataSourceView Add(string name)
        {
            return Add(new DataSourceView { Name = name, ID = name });
        }
    }

    public class DataSourceView : ModelComponent
    {
        public DataSourceView()
        {
            Schema = new DataSet();
        }

        public string DataSourceID { get; set; }
        public DataSet Schema { get; set; }

        public DataSource DataSource
        {
            get
            {
                Database database = ParentObject as Database;
                return database == null ? null : database.DataSources.Find(DataSourceID);
            }
        }
    }
}
