// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Xml;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A named counter kept in the table Generators.
    /// </summary>
    internal class Generator
    {
        public Generator(XmlElement element)
        {
            Name = element.GetAttribute("Name");
            Table = element.HasAttribute("Table") ? element.GetAttribute("Table") : null;
        }

        public string Name { get; private set; }

        /// <summary>Table whose IDs come from this generator, or null.</summary>
        public string Table { get; private set; }

        /// <summary>
        /// Next value; above the largest ID of the table too, so rows inserted with their own IDs
        /// are never hit. Call it inside a transaction.
        /// </summary>
        public int Next(Database db)
        {
            string current = Table == null ? "Value" : "max(Value, (select ifnull(max(ID), 0) from " + Table + "))";
            db.ExecQuery("update Generators set Value = " + current + " + 1 where Name = ?",
                QueryResultTypes.NonQuery, db.CreateParameter("Name", Name));
            return Convert.ToInt32(db.ExecQuery("select Value from Generators where Name = ?",
                QueryResultTypes.Scalar, db.CreateParameter("Name", Name)));
        }
    }
}
