namespace Garvefen.FM.Domain.Reporitory.NHibernate
{
    /// <summary>
    /// Единица работы текущей сессии.
    /// </summary>
    public class DbContext
    {
        /// <summary>Записывает в базу все изменения сессии.</summary>
        public void CommitChanges()
        {
            var session = NHibernateSession.Current;
            if (session.Transaction != null && session.Transaction.IsActive)
                session.Transaction.Commit();
            else
                session.Flush();
        }
    }
}
