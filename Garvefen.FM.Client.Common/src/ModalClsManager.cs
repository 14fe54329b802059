using System.Data;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Выбор записи классификатора в модальном окне рабочего места, с данными выбранной записи.
    /// </summary>
    public class ModalClsManager
    {
        private readonly IWorkplace workplace;

        public ModalClsManager(IWorkplace workplace)
        {
            this.workplace = workplace;
        }

        /// <summary>
        /// Выбор записи классификатора clsKey; newId - ее ID, selected - ее запись.
        /// </summary>
        public bool ShowClsModal(string clsKey, int currentId, int sourceId, int sourceYear, ref object newId, ref DataTable selected)
        {
            if (!workplace.ClsManager.ShowClsModal(clsKey, currentId, sourceId, sourceYear, ref newId))
                return false;
            IEntity entity = workplace.ActiveScheme.RootPackage.FindEntityByName(clsKey);
            using (IDatabase db = workplace.ActiveScheme.SchemeDWH.DB)
                selected = (DataTable)db.ExecQuery(string.Format("select * from {0} where ID = ?", entity.FullDBName),
                    QueryResultTypes.DataTable, db.CreateParameter("ID", newId));
            return true;
        }
    }
}
