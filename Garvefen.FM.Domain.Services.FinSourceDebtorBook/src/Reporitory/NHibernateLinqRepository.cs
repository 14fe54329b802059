/*
 * Adds LINQ access to the session-bound repository: FindAll returns an unexecuted query on the
 * current NHibernate session, the specification overload lets the specification narrow that query,
 * and FindOne calls Get.
 */
using System.Linq;

namespace Garvefen.FM.Domain.Reporitory.NHibernate
{
    /// <summary>
    /// Репозиторий с запросами LINQ.
    /// </summary>
    public class NHibernateLinqRepository<T> : NHibernateRepository<T> where T : class
    {
        public IQueryable<T> FindAll()
        {
            return NHibernateSession.Current.Query<T>();
        }

        public IQueryable<T> FindAll(ILinqSpecification<T> specification)
        {
            return specification.SatisfyingElementsFrom(FindAll());
        }

        public T FindOne(int id)
        {
            return Get(id);
        }
    }
}
