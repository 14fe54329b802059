// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A global constant of the collection; setting a property marks a stored constant as changed.
    /// </summary>
    internal class GlobalConst : IGlobalConst
    {
        private string name;
        private string caption;
        private string description;
        private object value;
        private DataAttributeTypes constValueType;
        private GlobalConstCategories constCategory;
        private GlobalConstsTypes constType;

        /// <summary>A new constant, written by ApplyChanges.</summary>
        public GlobalConst(int id, string name)
        {
            ID = id;
            this.name = name;
            IsNew = true;
        }

        /// <summary>A stored constant: a row of GlobalConsts.</summary>
        public GlobalConst(DataRow row)
        {
            ID = Convert.ToInt32(row["ID"]);
            name = Convert.ToString(row["NAME"]);
            caption = Convert.ToString(row["CAPTION"]);
            description = Convert.ToString(row["DESCRIPTION"]);
            value = row["VALUE"];
            constValueType = (DataAttributeTypes)Convert.ToInt32(row["CONSTVALUETYPE"]);
            constCategory = (GlobalConstCategories)Convert.ToInt32(row["CONSTCATEGORY"]);
            constType = (GlobalConstsTypes)Convert.ToInt32(row["CONSTTYPE"]);
        }

        public int ID { get; private set; }

        public bool IsNew { get; private set; }

        public bool IsChanged { get; private set; }

        public string Name
        {
            get { return name; }
            set { name = value; IsChanged = true; }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; IsChanged = true; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; IsChanged = true; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; IsChanged = true; }
        }

        public DataAttributeTypes ConstValueType
        {
            get { return constValueType; }
            set { constValueType = value; IsChanged = true; }
        }

        public GlobalConstCategories ConstCactegory
        {
            get { return constCategory; }
            set { constCategory = value; IsChanged = true; }
        }

        public GlobalConstsTypes ConstType
        {
            get { return constType; }
            set { constType = value; IsChanged = true; }
        }

        /// <summary>The values for the columns Name, Caption, Description, Value, ConstValueType, ConstCategory, ConstType, ID.</summary>
        public IDbDataParameter[] Parameters(Database db)
        {
            return new[]
            {
                db.CreateParameter("Name", name), db.CreateParameter("Caption", caption),
                db.CreateParameter("Description", description),
                db.CreateParameter("Value", value == null || value == DBNull.Value ? null : Convert.ToString(value)),
                db.CreateParameter("ConstValueType", (int)constValueType), db.CreateParameter("ConstCategory", (int)constCategory),
                db.CreateParameter("ConstType", (int)constType), db.CreateParameter("ID", ID)
            };
        }
    }
}
