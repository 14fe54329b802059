// Part of the stand-in for the FM application server, written for this project.
using System.Collections.Generic;
using System.Xml;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A table of the scheme data file: a system table or a scheme entity (object key, caption).
    /// </summary>
    internal class TableInfo
    {
        private readonly List<string> definitions = new List<string>();
        private readonly List<XmlElement> rows = new List<XmlElement>();

        public TableInfo(XmlElement element)
        {
            Name = element.HasAttribute("FullDBName") ? element.GetAttribute("FullDBName") : element.GetAttribute("Name");
            ObjectKey = element.GetAttribute("ObjectKey");
            Caption = element.HasAttribute("Caption") ? element.GetAttribute("Caption") : Name;
            Kind = element.GetAttribute("Kind");
            References = new List<KeyValuePair<string, string>>();
            FixedRows = new List<XmlElement>();
            foreach (XmlElement row in element.SelectNodes("Row"))
                FixedRows.Add(row);
            Columns = new List<string>();
            ColumnCaptions = new List<string>();
            foreach (XmlElement column in element.SelectNodes("Column"))
            {
                ColumnCaptions.Add(column.HasAttribute("Caption") ? column.GetAttribute("Caption") : column.GetAttribute("Name"));
                string definition = column.GetAttribute("Name") + " " + column.GetAttribute("Type");
                if (column.GetAttribute("PrimaryKey") == "true")
                    definition += " PRIMARY KEY";
                if (column.GetAttribute("NotNull") == "true")
                    definition += " NOT NULL";
                if (column.HasAttribute("Default"))
                    definition += " DEFAULT " + column.GetAttribute("Default");
                Columns.Add(column.GetAttribute("Name"));
                definitions.Add(definition);
            }
            foreach (XmlElement row in element.SelectNodes("Row"))
                rows.Add(row);
        }

        /// <summary>Table name (FullDBName of an entity).</summary>
        public string Name { get; private set; }

        public string ObjectKey { get; private set; }

        public string Caption { get; private set; }

        public List<string> Columns { get; private set; }

        /// <summary>The captions of the columns (the Caption attribute, else the name), in column order.</summary>
        public List<string> ColumnCaptions { get; private set; }

        /// <summary>"Variant" for a classifier of variants, else empty.</summary>
        public string Kind { get; private set; }

        /// <summary>Column -> referenced table, from the associations.</summary>
        public List<KeyValuePair<string, string>> References { get; private set; }

        /// <summary>Rows written when the table is created (column = attribute).</summary>
        public List<XmlElement> FixedRows { get; private set; }

        /// <summary>"insert or ignore" of a fixed row, with its values as parameters.</summary>
        public string InsertFixedRowSql(XmlElement row)
        {
            List<string> names = new List<string>();
            foreach (XmlAttribute attribute in row.Attributes)
                names.Add(attribute.Name);
            return string.Format("insert or ignore into {0} ({1}) values ({2})", Name, string.Join(", ", names), string.Join(", ", names.ConvertAll(n => "?")));
        }

        /// <summary>The SQL definition of the column with this index, e.g. "ID INTEGER PRIMARY KEY".</summary>
        public string ColumnDefinition(int index)
        {
            return definitions[index];
        }

        /// <summary>Whether rows of the table belong to a data source.</summary>
        public bool HasSourceID
        {
            get { return Columns.Exists(c => c.Equals("SourceID", System.StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>Adds a FOREIGN KEY from a column of this table to the ID of another table.</summary>
        public void AddReference(string column, string refTable)
        {
            definitions.Add(string.Format("FOREIGN KEY ({0}) REFERENCES {1} (ID)", column, refTable));
            References.Add(new KeyValuePair<string, string>(column, refTable));
        }

        /// <summary>Puts in the rows the data file gives (Row elements, a column an attribute) that the table lacks.</summary>
        public void InsertRows(Database db)
        {
            foreach (XmlElement row in rows)
            {
                List<string> names = new List<string>();
                List<System.Data.IDbDataParameter> values = new List<System.Data.IDbDataParameter>();
                foreach (XmlAttribute attribute in row.Attributes)
                {
                    names.Add(attribute.Name);
                    values.Add(db.CreateParameter(attribute.Name, attribute.Value));
                }
                db.ExecQuery(string.Format("insert or ignore into {0} ({1}) values ({2})", Name, string.Join(", ", names),
                    string.Join(", ", names.ConvertAll(n => "?"))), Garvefen.FM.ServerLibrary.QueryResultTypes.NonQuery, values.ToArray());
            }
        }

        public string CreateSql()
        {
            return string.Format("CREATE TABLE IF NOT EXISTS {0} ({1})", Name, string.Join(", ", definitions));
        }
    }
}
