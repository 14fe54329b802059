// Part of the stand-in for the FM application server, written for this project.
using System.Collections.Generic;
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The pump programs: rows of PumpRegistry, one element object each (it keeps the stages queue).
    /// </summary>
    internal class PumpRegistry : IPumpRegistry
    {
        private readonly Scheme scheme;
        private readonly string rootDirectory;
        private readonly Dictionary<string, PumpRegistryElement> elements = new Dictionary<string, PumpRegistryElement>();

        /// <param name="rootDirectory">The folder of the programs' folders (named by their identifiers).</param>
        public PumpRegistry(Scheme scheme, string rootDirectory)
        {
            this.scheme = scheme;
            this.rootDirectory = rootDirectory;
        }

        public IPumpRegistryElement this[string programIdentifier]
        {
            get { return Element(programIdentifier); }
        }

        /// <summary>The element of the program, or null if the registry has no such program.</summary>
        public PumpRegistryElement Element(string programIdentifier)
        {
            lock (elements)
            {
                PumpRegistryElement element;
                if (!elements.TryGetValue(programIdentifier ?? string.Empty, out element))
                {
                    DataTable row = Query("select ID, Name from PumpRegistry where ProgramIdentifier = ?", programIdentifier);
                    if (row.Rows.Count == 0)
                        return null;
                    element = new PumpRegistryElement(scheme, System.Convert.ToInt32(row.Rows[0]["ID"]), programIdentifier,
                        System.Convert.ToString(row.Rows[0]["Name"]), System.IO.Path.Combine(rootDirectory, programIdentifier));
                    elements.Add(programIdentifier, element);
                }
                return element;
            }
        }

        public DataTable GetPumpRegistryInfo()
        {
            DataTable table = Query("select ID, ProgramIdentifier, Name, SupplierCode, DataCode, Comments from PumpRegistry order by ID");
            table.Columns.Add("DataSourcesUNCPath", typeof(string));
            foreach (DataRow row in table.Rows)
                row["DataSourcesUNCPath"] = System.IO.Path.Combine(rootDirectory, (string)row["ProgramIdentifier"]);
            table.AcceptChanges();
            return table;
        }

        private DataTable Query(string query, params object[] values)
        {
            using (Database db = scheme.Warehouse.Open())
                return (DataTable)db.ExecQuery(query, QueryResultTypes.DataTable,
                    System.Array.ConvertAll(values, v => db.CreateParameter("p", v)));
        }
    }
}
