/*
 * Copies variant fact rows: the rows a specification selects are loaded, and each is copied,
 * attached to the target variant, marked blocked or unblocked as asked, and saved in the current
 * session.
 */
using System.Linq;
using Garvefen.FM.Domain;
using Garvefen.FM.Domain.Reporitory;
using Garvefen.FM.Domain.Reporitory.NHibernate;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook
{
    public partial class VariantCopyService
    {
        /// <summary>
        /// Копирует в вариант target строки фактов T, отобранные спецификацией.
        /// </summary>
        /// <param name="lockCopiedData">Заблокировать скопированные данные</param>
        private void CopyEntityData<T>(D_Variant_Schuldbuch target, ILinqSpecification<T> specification, bool lockCopiedData)
            where T : DebtorBookFactBase
        {
            var repository = new NHibernateLinqRepository<T>();
            // ToList runs the query once and fixes the set of rows before the first copy is saved.
            foreach (T row in repository.FindAll(specification).ToList())
            {
                T copy = (T)row.Copy();
                copy.RefVariant = target;
                copy.IsBlocked = lockCopiedData;
                repository.Save(copy);
            }
        }
    }
}
