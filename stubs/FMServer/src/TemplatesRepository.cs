// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Data;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// The templates service and its repository over the table Templates. A template locked for
    /// editing has the flag IsEditing and its editor's name; storing its document unlocks it.
    /// </summary>
    internal class TemplatesRepository : ITemplatesService, ITemplatesRepository
    {
        private const string InfoColumns = "ID, ParentID, Type, Name, Code, Description, DocumentType, DocumentFileName, Flags, Editor";
        private readonly Scheme scheme;

        public TemplatesRepository(Scheme scheme)
        {
            this.scheme = scheme;
        }

        public ITemplatesRepository Repository
        {
            get { return this; }
        }

        public DataTable GetTemplatesInfo(TemplateTypes templateType)
        {
            using (Database db = scheme.Warehouse.Open())
                return (DataTable)db.ExecQuery("select " + InfoColumns + " from Templates where Type = ? order by ID",
                    QueryResultTypes.DataTable, db.CreateParameter("Type", (int)templateType));
        }

        public byte[] GetDocument(int templateID)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                object document = db.ExecQuery("select Document from Templates where ID = ?",
                    QueryResultTypes.Scalar, db.CreateParameter("ID", templateID));
                return document as byte[];
            }
        }

        public int AddTemplate(TemplateTypes templateType, TemplateDocumentTypes documentType, string name, string documentFileName)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                int id = scheme.File.GeneratorFor("Templates").Next(db);
                db.ExecQuery("insert into Templates (ID, Type, Name, DocumentType, DocumentFileName, Flags) values (?, ?, ?, ?, ?, ?)",
                    QueryResultTypes.NonQuery, db.CreateParameter("ID", id), db.CreateParameter("Type", (int)templateType),
                    db.CreateParameter("Name", name), db.CreateParameter("DocumentType", (int)documentType),
                    db.CreateParameter("DocumentFileName", documentFileName), db.CreateParameter("Flags", (int)TemplateFlags.None));
                db.Commit();
                return id;
            }
        }

        public void SetDocument(byte[] document, int templateID)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                TemplateFlags flags = ReadFlags(db, templateID);
                if ((flags & TemplateFlags.IsEditing) != 0)
                    flags = (flags & ~TemplateFlags.IsEditing) | TemplateFlags.IsChanged;
                db.ExecQuery("update Templates set Document = ?, Flags = ?, Editor = null where ID = ?", QueryResultTypes.NonQuery,
                    db.CreateParameter("Document", document), db.CreateParameter("Flags", (int)(flags | TemplateFlags.HasDocument)),
                    db.CreateParameter("ID", templateID));
                db.Commit();
            }
        }

        public void LockTemplate(int templateID)
        {
            using (Database db = scheme.Warehouse.Open())
            {
                db.BeginTransaction();
                TemplateFlags flags = ReadFlags(db, templateID);
                db.ExecQuery("update Templates set Flags = ?, Editor = ? where ID = ?", QueryResultTypes.NonQuery,
                    db.CreateParameter("Flags", (int)(flags | TemplateFlags.IsEditing)),
                    db.CreateParameter("Editor", scheme.UsersManager.GetCurrentUserName()), db.CreateParameter("ID", templateID));
                db.Commit();
            }
        }

        /// <summary>
        /// Flags of the template; throws if there is none, or if another user edits it.
        /// </summary>
        private TemplateFlags ReadFlags(Database db, int templateID)
        {
            DataTable table = (DataTable)db.ExecQuery("select Flags, Editor from Templates where ID = ?",
                QueryResultTypes.DataTable, db.CreateParameter("ID", templateID));
            if (table.Rows.Count == 0)
                throw new ArgumentException(string.Format("Шаблон с ID = {0} не найден.", templateID));
            string editor = Convert.ToString(table.Rows[0]["Editor"]);
            if (editor != string.Empty && editor != scheme.UsersManager.GetCurrentUserName())
                throw new InvalidOperationException(string.Format("Шаблон редактирует пользователь {0}.", editor));
            return (TemplateFlags)Convert.ToInt32(table.Rows[0]["Flags"]);
        }
    }
}
