using NHibernate;
using NHibernate.Cfg;

namespace Garvefen.FM.Domain.Reporitory.NHibernate
{
    /// <summary>
    /// Сессия NHibernate сервера: фабрика строится по конфигурации хоста (драйвер, диалект,
    /// строка соединения) с отображением сущностей долговой книги.
    /// </summary>
    public static class NHibernateSession
    {
        private static ISessionFactory sessionFactory;
        private static ISession current;

        public static void Init(Configuration configuration)
        {
            CloseAllSessions();
            configuration.AddMapping(DomainMapping.Create());
            sessionFactory = configuration.BuildSessionFactory();
        }

        /// <summary>Открытая сессия (открывается при первом обращении).</summary>
        public static ISession Current
        {
            get
            {
                if (current == null || !current.IsOpen)
                    current = sessionFactory.OpenSession();
                return current;
            }
        }

        public static void CloseAllSessions()
        {
            if (current != null && current.IsOpen)
                current.Close();
            current = null;
        }
    }
}
