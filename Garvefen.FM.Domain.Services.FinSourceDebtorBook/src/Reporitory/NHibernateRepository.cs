/*
 * Reads and saves entities of type T through NHibernateSession.Current, so each call uses
 * whichever session is current when it runs; Save inserts or updates through SaveOrUpdate and
 * returns the same instance.
 */
namespace Garvefen.FM.Domain.Reporitory.NHibernate
{
    /// <summary>
    /// Репозиторий сущностей T в текущей сессии.
    /// </summary>
    public class NHibernateRepository<T> where T : class
    {
        private readonly DbContext dbContext = new DbContext();

        public DbContext DbContext
        {
            get { return dbContext; }
        }

        public T Get(int id)
        {
            return NHibernateSession.Current.Get<T>(id);
        }

        public T Save(T entity)
        {
            NHibernateSession.Current.SaveOrUpdate(entity);
            return entity;
        }
    }
}
