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

        /// <summary>
        /// Формирует отчет по записи recordID в документе fileName (копии шаблона).
        /// </summary>
        public abstract void CreateReport(int recordID, string fileName);

        public virtual void Dispose()
        {
        }
    }
}
