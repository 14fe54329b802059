using System;
using System.Collections.Generic;

namespace Garvefen.FM.Client.SQLServerUtils.OLAPExceptions
{
    /// <summary>
    /// Ошибка восстановления объекта многомерной базы с вложенными ошибками его частей.
    /// </summary>
    public class OLAPException : Exception
    {
        private readonly List<Exception> children = new List<Exception>();

        public OLAPException(string message)
            : base(message)
        {
        }

        public IList<Exception> Children
        {
            get { return children; }
        }

        public void AddChild(Exception child)
        {
            children.Add(child);
        }
    }
}
