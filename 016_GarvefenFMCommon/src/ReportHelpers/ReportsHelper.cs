using System;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Common.ReportHelpers
{
    /// <summary>
    /// Основа помощников формирования отчетов.
    /// </summary>
    public abstract class ReportsHelper : IDisposable
    {
        protected ReportsHelper(IScheme scheme)
        {
            Scheme = scheme;
        }

        protected IScheme Scheme { get; private set; }

        public virtual void Dispose()
        {
        }
    }
}
