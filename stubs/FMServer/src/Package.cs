// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The root package: the entities of the scheme data file.
    /// </summary>
    internal partial class Package : IPackage
    {
        private readonly Scheme scheme;

        public Package(Scheme scheme)
        {
            this.scheme = scheme;
        }

        public DataTable GetSourcesDependedData(int sourceID)
        {
            DataTable result = new DataTable("DependedData");
            result.Columns.Add("ObjectKey", typeof(string));
            result.Columns.Add("FullDBName", typeof(string));
            result.Columns.Add("Caption", typeof(string));
            result.Columns.Add("RecordsCount", typeof(int));
            using (Database db = scheme.Warehouse.Open())
            {
                foreach (TableInfo entity in scheme.File.Entities)
                {
                    if (!entity.HasSourceID)
                        continue;
                    int count = Convert.ToInt32(db.ExecQuery("select count(*) from " + entity.Name + " where SourceID = ?",
                        QueryResultTypes.Scalar, db.CreateParameter("SourceID", sourceID)));
                    if (count > 0)
                        result.Rows.Add(entity.ObjectKey, entity.Name, entity.Caption, count);
                }
            }
            return result;
        }
    }
}
