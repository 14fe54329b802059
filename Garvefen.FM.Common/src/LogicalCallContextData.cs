using System;
using System.Collections;
using System.Runtime.Remoting.Messaging;
using System.Security.Principal;
using System.Threading;

namespace Garvefen.FM.Common
{
    /// <summary>
    /// Данные логического контекста вызова, которые клиент передает серверу с каждым вызовом
    /// (сессия, пользователь): значения по именам и пользователь потока.
    /// </summary>
    [Serializable]
    public class LogicalCallContextData : ILogicalThreadAffinative
    {
        private const string ContextKey = "Garvefen.FM.LogicalCallContextData";
        private readonly Hashtable values = new Hashtable();

        /// <summary>Данные контекста текущего потока; создаются при первом обращении.</summary>
        public static LogicalCallContextData GetContext()
        {
            LogicalCallContextData data = CallContext.GetData(ContextKey) as LogicalCallContextData;
            if (data == null)
            {
                data = new LogicalCallContextData();
                CallContext.SetData(ContextKey, data);
            }
            return data;
        }

        /// <summary>Значение по имени или null.</summary>
        public object this[string name]
        {
            get { return values[name]; }
            set { values[name] = value; }
        }

        /// <summary>Пользователь, от имени которого идут вызовы.</summary>
        public IPrincipal Principal
        {
            get { return Thread.CurrentPrincipal; }
        }
    }
}
